/*
 * Tells the player how many more tonics are still to be handed out, using the TootCount value that
 * other NPCs' tonic events advance. Once none remain, it switches to the finished lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class TootController_2D : NPC_Event
{
    [SerializeField]
    public List<NPCMessage>  notFinished;

    [SerializeField]
    public List<NPCMessage> finishedMessage;
    private string amountTemplate;

	// Use this for initialization
	void Start ()
    {
        LocalizationManager.Localize(ref notFinished, 3, this.gameObject.name, "Not Finished");
        LocalizationManager.Localize(ref finishedMessage, 3, this.gameObject.name, "Finished");
        // Saved before any substitution so each event fills [AMOUNT] in a fresh copy. For example,
        // a TootCount of 1 gives needed 2 and puts "2" in the text, while a count of 3 or more
        // selects finishedMessage.
        amountTemplate = notFinished[0].text;
    }

    public override void DoEvent()
    {
        CheckInventory();
        this.GetComponent<NPC>().ParsePlayerPrefs();
        EndEvent();
    }

    private void CheckInventory()
    {
        int needed = 3 - ZPlayerPrefs.GetInt("TootCount");

        if(needed > 0)
        {
            notFinished[0].text = amountTemplate.Replace("[AMOUNT]", needed.ToString());
            this.GetComponent<NPC>().AddDialouge(notFinished);
        }

        else
        {
            this.GetComponent<NPC>().AddDialouge(finishedMessage);
        }
    }
}
