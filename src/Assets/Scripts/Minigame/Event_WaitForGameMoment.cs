/*
 * DoEvent unfreezes the player and registers itself as CURRENT.
 */
using UnityEngine;

public class Event_WaitForGameMoment : NPC_Event
{
    public static Event_WaitForGameMoment CURRENT;

    public override void DoEvent()
    {
        Player3D.UnFreeze();

        CURRENT = this;
    }

    /// <summary>
    /// Continue ends the registered event and clears CURRENT, so repeat calls do nothing.
    /// </summary>
    public static void Continue()
    {
        if(CURRENT != null)
            CURRENT.EndEvent();

        CURRENT = null;
    }
}
