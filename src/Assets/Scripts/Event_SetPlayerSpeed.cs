/*
 * Sets the 2D player's speed when present, ignoring resetSpeed; otherwise the 2.5D player is reset
 * or given the configured speed.
 */
using UnityEngine;

public class Event_SetPlayerSpeed : NPC_Event {

    [SerializeField]
    private bool resetSpeed;
    [SerializeField]
    private float speed = 2.0f;

    public override void DoEvent()
    {
        if (Player2D.player != null)
            Player2D.player.SetSpeed(speed);
        else
        {
            if (resetSpeed) Player2_5D.player.ResetSpeed();
            else Player2_5D.player.SetSpeed(speed);
        }
        EndEvent();
    }
}
