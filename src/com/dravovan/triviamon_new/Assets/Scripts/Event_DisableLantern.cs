/*
 * Marks the lantern as gone in both ZPlayerPrefs and Player2_5D's static flag, then ends.
 */
using UnityEngine;

public class Event_DisableLantern : NPC_Event
{
    public override void DoEvent()
    {
        ZPlayerPrefs.SetInt("LanternGone", 1);
        Player2_5D.LanternGone = true;
        EndEvent();
    }    
}
