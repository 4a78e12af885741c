/*
 * Checks a group of levers against their correct directions. The first time all of them match, it
 * freezes the player and starts the door NPC's dialogue; a saved "Cage3" flag marks the puzzle as
 * already solved.
 */
using UnityEngine;

public class LeverPuzzleController : MonoBehaviour
{
    [SerializeField] private LeverFlipper[] levers;
    [SerializeField] private NPC leverDoorNPC;
    private bool puzzleCompleted;

    // Start is called before the first frame update
    void Start()
    {
        if (ZPlayerPrefs.GetInt("Cage3") == 1)
        {
            puzzleCompleted = true;
        }
    }

    public bool PuzzleComplete()
    {
        // Latches: after one true result, or a saved solve, every later call returns false.
        if (puzzleCompleted) return false;
        foreach (LeverFlipper lever in levers)
        {
            if (!lever.isCorrectDirection())
            {
                return false;
            }
        }
        puzzleCompleted = true;
        return true;
    }

    public void CompletePuzzle()
    {
        Player2_5D.player.FreezePlayer();
        leverDoorNPC.InitiateDialouge(false, true);
    }
}
