/*
 * After DoEvent, checks every frame and ends only once the given message box's first child is
 * inactive and the 2D player is not frozen.
 */
using UnityEngine;

public class Event_WaitForNPC : NPC_Event {

    [SerializeField]
    private MessageBox msgBoxToWaitFor;
    private bool waiting = false;

    public override void DoEvent()
    {
        waiting = true;
    }
	
	void Update()
    {
        if (waiting && !msgBoxToWaitFor.transform.GetChild(0).gameObject.activeInHierarchy && !Player2D.player.Frozen())
        {
            waiting = false;
            EndEvent();
        }
    }

}
