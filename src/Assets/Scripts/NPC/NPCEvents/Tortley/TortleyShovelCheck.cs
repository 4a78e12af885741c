/*
 * When the event fires and the inventory has no item named Shovel, inserts shovelMessages into the
 * NPC's dialogue, then ends the event; Update does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class TortleyShovelCheck : NPC_Event
{
    [SerializeField]
    private List<NPCMessage> shovelMessages;
	
    public override void DoEvent()
    {
        if (!Player2DInventory.Inventory.containsItem("Shovel"))
        {
            this.GetComponent<NPC>().InsertDialouge(shovelMessages);
        }

        EndEvent();
    }

	// Update is called once per frame
	void Update ()
    {
		
	}
}
