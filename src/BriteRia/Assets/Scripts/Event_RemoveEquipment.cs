/*
 * Removes the chosen equipment item from the party through PartyManager.RemoveEquipment, then ends
 * the event.
 */
using UnityEngine;

public class Event_RemoveEquipment : NPC_Event {

    [SerializeField]private EquipmentManager.EquipmentList itemName;

    public override void DoEvent()
    {
        PartyManager.RemoveEquipment(itemName, true, false);
        EndEvent();
    }
}
