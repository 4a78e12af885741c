/*
 * Locks or unlocks the player inventory and the pause menu together, depending on type, then ends
 * the event at once.
 */
using UnityEngine;

public class Event_LockInventory : NPC_Event
{
    private enum TYPE
    {
        LOCK,
        UNLOCK
    }
    [SerializeField]
    private TYPE type;
    public override void DoEvent()
    {
        if(type == TYPE.LOCK)
        {
            Player2DInventory.Inventory.locked = true;
            PauseController_2D.LockPause();

        }else
        {
            Player2DInventory.Inventory.locked = false;
            PauseController_2D.UnlockPause();
        }

        EndEvent();
    }
}
