/*
 * After DoEvent, Update logs the target each frame and checks the controller's letter count. Once
 * the count reaches the target, it stops waiting and ends the event.
 */
using UnityEngine;

public class Event_WaitForLetterCount : NPC_Event
{
    [SerializeField]
    public int targetLetterCount;

    bool waiting = false;

    public override void DoEvent()
    {
        waiting = true;
    }

    private void Update()
    {
        if (waiting)
        {
            print("WAITING FOR: " + targetLetterCount);
            // The comparison uses at least, so a count that jumps past the target still ends the
            // wait.
            if (MiniGameController.controller.GetLetterCount() >= targetLetterCount)
            {
                waiting = false;
                EndEvent();
            }
        }
    }
}
