/*
 * Removes one item from the player inventory, by name when itemName is non-empty and otherwise by
 * order ID.
 */
using UnityEngine;

public class Event_RemoveInventoryItem : NPC_Event
{
    [SerializeField]
    private Player2DInventory inventory;
    [SerializeField]
    private int itemToRemoveID;
    [SerializeField]
    private bool thisIsItem;
    [SerializeField]
    private string itemName;

    public override void DoEvent()
    {

        // With thisIsItem set, the ID comes from this object's own inventory item component, so
        // the item removes itself. This expects the object to sit two levels under a
        // Player2DInventory.
        if (thisIsItem)
        {
            inventory = transform.parent.parent.GetComponent<Player2DInventory>();
            itemToRemoveID = GetComponent<Player2DInventoryItem>().inventoryOrderID;
        }

        // The ID is used only when itemName is empty.
        if(itemName.Length == 0)
        {
            Player2DInventory.Inventory.RemoveInventoryItem(itemToRemoveID);
        }else
        {
            Player2DInventory.Inventory.RemoveInventoryItem(itemName);
        }


        
        EndEvent();
    }


}
