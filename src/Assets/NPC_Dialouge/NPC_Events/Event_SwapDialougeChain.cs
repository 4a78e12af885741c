/*
 * Tells this object's NPCDialougeCustomizer to switch to the chain with targetChainID, then ends.
 */
using UnityEngine;

public class Event_SwapDialougeChain : NPC_Event
{

    [SerializeField]
    private int targetChainID;
    public override void DoEvent()
    {
        GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(targetChainID);
        EndEvent();
    }
}
