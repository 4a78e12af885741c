/*
 * Ends the event at once, then keeps waiting for targetKey, accepting it only once the message box
 * text is at least as long as the current dialogue message's text.
 */
using UnityEngine;

public class Event_WaitForKey : NPC_Event {

    [SerializeField]
    private KeyCode targetKey;

    private bool waiting = false;

    public override void DoEvent()
    {
        waiting = true;
        EndEvent();
    }

    void Update()
    {
        if (waiting &&
            GetComponent<NPC>().MessageBoxObject.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text.Length >= GetComponent<NPC>().GetDialogue()[GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage].text.Length &&
            Input.GetKeyDown(targetKey))
        {
            waiting = false;
            EndEvent();
        }
    }
}
