/*
 * Drives targetObject's Animator: it fires triggerName as a trigger, or, with isBool set, sets the
 * bool of that name to true. This event never sets the bool back to false.
 */
using UnityEngine;

public class Event_SetAnimation : NPC_Event {


    [SerializeField]
    private GameObject targetObject;
    [SerializeField]
    private string triggerName;
    [SerializeField]
    private bool isBool;

   

    public override void DoEvent()
    {
        if (!isBool)
        {
            targetObject.GetComponent<Animator>().SetTrigger(triggerName);
        }else
        {
            targetObject.GetComponent<Animator>().SetBool(triggerName, true);
        }
        
        EndEvent();
    }
}
