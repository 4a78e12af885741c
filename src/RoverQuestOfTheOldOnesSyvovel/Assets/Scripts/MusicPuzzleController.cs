/*
 * Checks button presses against noteOrder: a correct ID moves to the next note, and a wrong one
 * plays an error sound and starts again from the first note. Finishing the order freezes the
 * player, plays the optional NPC, stops the water animation and completes the puzzle. A saved
 * completion runs CompletePuzzle at Start.
 */
using UnityEngine;

public class MusicPuzzleController : MonoBehaviour {
    public int[] noteOrder;
    int currentIndex;
    bool puzzleComplete;
    [SerializeField]
    GameObject water, ladder;
    [SerializeField]
    NPC noLeviNPC;
    [SerializeField]
    GameObject outerWater, reminderButton;
    [SerializeField]
    AudioClip wrongSound;
    [SerializeField]
    Door_2_5 targetDoor;

    private void Start()
    {
        if(ZPlayerPrefs.GetInt("MusicPuzzleComplete") == 1)
        {
            if (water != null)
            {
                water.gameObject.SetActive(false);
            }
            CompletePuzzle();
        }
    }
    public void UpdatePuzzle(int buttonID)
    {
        if (puzzleComplete)
            return;
        // With the order {2, 0, 1}, pressing 2, 0, 3 resets to index 0. The wrong press is not
        // then counted as a possible first note.
        if (buttonID == noteOrder[currentIndex])
        {
            currentIndex++;
        }
        else
        {
            GetComponent<AudioSource>().PlayOneShot(wrongSound);
            currentIndex = 0;
        }
        if(currentIndex >= noteOrder.Length)
        {
            Player2_5D.player.FreezePlayer();
            if(noLeviNPC != null)
            {
                noLeviNPC.InitiateDialouge(false, true);
            }
            if(water != null)
            {
                water.GetComponent<Animator>().SetTrigger("stop");
            }
            CompletePuzzle();
        }
    }
    void CompletePuzzle()
    {
        if (outerWater != null)
        {
            outerWater.gameObject.SetActive(false);
            // The completion is saved only when outerWater is assigned.
            ZPlayerPrefs.SetInt("MusicPuzzleComplete", 1);
        }
        puzzleComplete = true;
        if (ladder != null)
        {
            ladder.gameObject.SetActive(true);
        }
    }
}
