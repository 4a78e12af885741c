/*
 * Holds the event open until the target object is inactive in the hierarchy, or active when
 * waitForEnable is set, checking once per frame.
 */
using UnityEngine;

public class Event_WaitForObjectDisable : NPC_Event {

    [SerializeField]
    private GameObject targetObject;

    private bool waiting = false;

    [SerializeField]
    private bool waitForEnable;

    public override void DoEvent()
    {
        waiting = true;
    }

	void Update () 
    {
        if (waiting)
        {
            if (!waitForEnable)
            {
                // activeInHierarchy also turns false when a parent is disabled, so that ends the
                // wait too.
                if (!targetObject.activeInHierarchy)
                {
                    waiting = false;
                    EndEvent();
                }
            }

            else
            {
                if (targetObject.activeInHierarchy)
                {
                    waiting = false;
                    EndEvent();
                }
            }
        }
	}
}
