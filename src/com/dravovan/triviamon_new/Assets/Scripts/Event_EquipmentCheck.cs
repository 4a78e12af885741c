/*
 * Queues one of two authored dialogue lists on the NPC, chosen by whether the party's equipment
 * includes the configured item.
 */
using System.Collections.Generic;
using UnityEngine;

public class Event_EquipmentCheck : NPC_Event
{
    [SerializeField]
    private EquipmentManager.EquipmentList item;
    [SerializeField]
    private List<NPCMessage> hasItemDialouge, missingItemDialouge;

    public override void DoEvent()
    {
        if (PartyManager.ContainsEquipment(item))
        {
            GetComponent<NPC>().AddDialouge(hasItemDialouge);
        }
        else
        {
            GetComponent<NPC>().AddDialouge(missingItemDialouge);
        }
        EndEvent();
    }
}
