/*
 * Checks the levers whenever a child lever reports a flip. If levi is active and 10 or more levers
 * point Right, it enables leviAreaCollider once, saves LeviEscaped = 2 and plays an NPC dialogue.
 * Separately, it marks the puzzle complete when every lever reports the correct direction, saves
 * that and plays the completion dialogue.
 */
using UnityEngine;

public class SqueakyPuzzleController : MonoBehaviour {
    int correctCount;

    [SerializeField]
    NPC removeLeviNPC;
    [SerializeField]
    NPC completePuzzleNPC;
    /// <summary>
    /// This lets the right-count event fire at most once per load of this object.
    /// </summary>
    bool initiatedNPC;
    bool completed;

    [SerializeField]
    GameObject levi, leviAreaCollider;

	// Use this for initialization
	void Start () {
        // The saved flag only skips the completion check and does not affect the levi check.
        if(ZPlayerPrefs.GetInt("SqueakyPuzzle") == 1)
        {
            completed = true;
        }
	}

    public void UpdateLever(SqueakyLeverFlipper lever)
    {
        if (levi != null)
        {
            if (!initiatedNPC && levi.gameObject.activeInHierarchy)
            {
                int rightCount = 0;
                // Every child must have a SqueakyLeverFlipper, because GetComponent returns null
                // for any child without one.
                foreach (Transform t in transform)
                {
                    if (t.GetComponent<SqueakyLeverFlipper>().GetDirection() == LeverFlipper.LeverDirection.Right)
                    {
                        rightCount++;
                    }
                }
                if (rightCount >= 10)
                {
                    leviAreaCollider.gameObject.SetActive(true);
                    initiatedNPC = true;
                    ZPlayerPrefs.SetInt("LeviEscaped", 2);
                    removeLeviNPC.InitiateDialouge(false, true);
                }
            }
        }
        if (!completed)
        {
            bool puzzleCompleted = true;
            foreach (Transform t in transform)
            {
                if (!t.GetComponent<SqueakyLeverFlipper>().isCorrectDirection())
                {
                    puzzleCompleted = false;
                }
            }
            if (puzzleCompleted)
            {
                ZPlayerPrefs.SetInt("SqueakyPuzzle", 1);
                completePuzzleNPC.InitiateDialouge(false, true);
                completed = true;
            }
        }
    }
}
