/*
 * Disables player interaction and waits until the 2D player has been moving for waitTime seconds.
 * It then restores interaction, unlocks the inventory and pausing, and ends.
 */
using UnityEngine;

public class Event_WaitForMove : NPC_Event {

    [SerializeField]
    private float waitTime = .3f;
    private bool waitingForMove = false;

    public override void DoEvent()
    {
        waitingForMove = true;
        Player2D.player.interactEnabled = false;
        
    }

    void Update()
    {
        if (waitingForMove && Player2D.player.isMoving)
        {
            // Time counts down only on frames where the player is moving. waitTime is used up and
            // never reset, so a second run ends on the first moving frame.
            waitTime -= Time.deltaTime;
            if (waitTime <= 0)
            {
                waitingForMove = false;
                Player2D.player.interactEnabled = true;
                Player2DInventory.Inventory.locked = false;
                PauseController_2D.UnlockPause();
                EndEvent();
            }
        }
        
    }

}
