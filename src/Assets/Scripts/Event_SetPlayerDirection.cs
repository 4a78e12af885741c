/*
 * Faces whichever player controllers exist, 2D or 2.5D, each from its own direction field; both
 * are set if both are present.
 */
using UnityEngine;

public class Event_SetPlayerDirection : NPC_Event {
    [SerializeField]
    private Player2_5D.direction dir;

    [SerializeField]
    private Player2D.direction dir2D;

    public override void DoEvent()
    {
        if (Player2D.player != null)
            Player2D.player.SetDirection(dir2D);
        if (Player2_5D.player != null)
            Player2_5D.player.SetDirection(dir);
        EndEvent();
    }
}
