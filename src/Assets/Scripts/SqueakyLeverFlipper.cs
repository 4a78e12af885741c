/*
 * On a flip this can play a squeak. Then, with isLevi set, it plays the next dialogue in a chain
 * on this object's NPC. Otherwise it reports the flip to the SqueakyPuzzleController on its
 * parent.
 */
using UnityEngine;

public class SqueakyLeverFlipper : LeverFlipper
{
    [SerializeField]
    NPC performNPC;
    [SerializeField]
    AudioClip squeakClip;
    [SerializeField]
    bool isSqueaky;
    [SerializeField]
    bool isLevi;
    [SerializeField]
    NpcDialougeChain[] leviDialouge;

    int fCount;
    public override void PerformLeverEvent(bool playSound = true)
    {
        if (isSqueaky)
        {
            print("SQUEAK");
            if(squeakClip != null)
            {
                GetComponent<AudioSource>().PlayOneShot(squeakClip);
            }
        }
        if (isLevi)
        {
            Player2_5D.player.FreezePlayer();
            GetComponent<NPC>().ReplaceDialouge(leviDialouge[fCount].dialogue);
            GetComponent<NPC>().InitiateDialouge(false, true);
            // fCount stops at the last index, so once the chain runs out the final dialogue
            // repeats. leviDialouge needs at least one entry.
            if(fCount < leviDialouge.Length - 1)
            {
                fCount++;
            }
        }
        else
        {
            transform.parent.GetComponent<SqueakyPuzzleController>().UpdateLever(this);
        }
    }
}
