/*
 * Shifts the NPC's message box by jumpCount messages, after optionally deleting the removeCount
 * dialogue entries that end at the current message, then ends the event.
 */
using UnityEngine;

public class Event_JumpToDialogueLine : NPC_Event {

    [SerializeField]
    public int jumpCount;
    [SerializeField]
    public bool removeLines;
    [SerializeField]
    public int removeCount;    

	public override void DoEvent()
    {
        if (removeLines)
        {
            // Example: currentMessage 5 and removeCount 2 give index 4; removing at 4 twice
            // deletes entries 4 and 5, because later entries shift down after each removal.
            var index = this.GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage - removeCount + 1;
            for (int i = 0; i < removeCount; i++)
            {
                this.GetComponent<NPC>().GetDialogue().RemoveAt(index);
            }          

        }

        this.GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage += jumpCount;
        EndEvent();
    }
}
