/*
 * Gives the party the chosen equipment, then ends the event at once.
 */
using UnityEngine;

public class Even_AddEquipment : NPC_Event {

    public EquipmentManager.EquipmentList itemName;

    public override void DoEvent()
    {
        PartyManager.AddEquipment(itemName);
        EndEvent();
    }
}
