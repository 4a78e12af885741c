/*
 * Branches NPC dialogue on whether the eyepatch is equipped; when it is, the NPC is locked, the
 * eyepatch lines are inserted and BarryController.canPass is set, then the event ends at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class Event_BarryCheck : NPC_Event {

    [SerializeField]
    private List<NPCMessage> hasEyePatch;
    [SerializeField]
    private List<NPCMessage> noEyePatch;

    public override void DoEvent()
    {
        if (EyepatchController.EQUIPPED)
        {
            GetComponent<NPC>().locked = true;
            GetComponent<NPC>().InsertDialouge(hasEyePatch);
            GetComponent<BarryController>().canPass = true;
        }
        else
            GetComponent<NPC>().InsertDialouge(noEyePatch);
        EndEvent();
    }
}
