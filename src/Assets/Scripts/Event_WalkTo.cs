/*
 * Walks a target object along the X or Z axis to a target coordinate at a fixed speed. DoEvent
 * clears the walker's idle triggers, picks a direction by comparing the current coordinate to
 * targetValue, fires a walk animation and starts movement. Update moves the walker each unpaused
 * frame until the coordinate reaches or passes the target. With skipWait the event ends at once
 * and the walk finishes on its own; otherwise the event ends on arrival.
 */
using UnityEngine;

public class Event_WalkTo : NPC_Event {

    private enum WalkAxis
    {
        X,
        Z
    }

    [SerializeField]
    private WalkAxis walkAxis;
    [SerializeField]
    private GameObject targetWalker;
    [SerializeField]
    private float targetValue;
    [SerializeField]
    private float walkSpeed = 2.5f;
    [SerializeField]
    private bool skipWait;
    [SerializeField]
    private bool useSpecificAnimations;
    [SerializeField]
    private string idleAnimation;
    [SerializeField]
    private string walkAnimation;

    private bool moving = false;
    /// <summary>
    /// True when the walker starts beyond the target and must move toward smaller coordinates; it
    /// is fixed for the whole walk when DoEvent runs.
    /// </summary>
    private bool above = false;

    public override void DoEvent()
    {
        // Trigger names are the walker's object name in lowercase plus a suffix; queued idle
        // triggers are cleared so none fires alongside the walk.
        targetWalker.GetComponent<Animator>().ResetTrigger(targetWalker.gameObject.name.ToLower() + "_idler");
        targetWalker.GetComponent<Animator>().ResetTrigger(targetWalker.gameObject.name.ToLower() + "_idlel");
        targetWalker.GetComponent<Animator>().ResetTrigger(targetWalker.gameObject.name.ToLower() + "_idlef");
        targetWalker.GetComponent<Animator>().ResetTrigger(targetWalker.gameObject.name.ToLower() + "_idleb");

        above = false;
        if (walkAxis == WalkAxis.X)
        {
            // The X test reads localPosition while the Z test reads world position, matching how
            // Update checks each axis.
            if (targetWalker.transform.localPosition.x > targetValue)
            {
                if (!useSpecificAnimations)
                    targetWalker.GetComponent<Animator>().SetTrigger(targetWalker.gameObject.name.ToLower() + "_walkl");
                // For example, at x 5 with targetValue 2 the walker is above, gets _walkl and
                // moves left until x is 2 or less.
                above = true;
            }
            else
                if (!useSpecificAnimations)
                    targetWalker.GetComponent<Animator>().SetTrigger(targetWalker.gameObject.name.ToLower() + "_walkr");
        }
        else
        {
            if (targetWalker.transform.position.z > targetValue)
            {
                if (!useSpecificAnimations)
                    targetWalker.GetComponent<Animator>().SetTrigger(targetWalker.gameObject.name.ToLower() + "_walkf");
                above = true;
            }
            else
                if (!useSpecificAnimations)
                    targetWalker.GetComponent<Animator>().SetTrigger(targetWalker.gameObject.name.ToLower() + "_walkb");
        }
        // Custom walk and idle trigger names replace the name-based walk triggers, though the idle
        // resets above still use the name.
        if (useSpecificAnimations)
            targetWalker.GetComponent<Animator>().SetTrigger(walkAnimation);

        moving = true;
        if (skipWait)
            EndEvent();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Movement halts while the 2D pause flag is set and resumes afterward.
        if (moving && !PauseController_2D.paused)
        {
            switch (walkAxis)
            {
                case WalkAxis.X:
                    if (above)
                    {
                        // Translate without a space argument moves along the walker's local axes,
                        // while the arrival check reads localPosition.
                        targetWalker.transform.Translate(Vector3.left * Time.deltaTime * walkSpeed);
                        if (targetWalker.transform.localPosition.x <= targetValue)
                        {
                            // The arrival check allows overshoot, so the walker stops at or
                            // slightly past targetValue rather than exactly on it.
                            if (useSpecificAnimations)
                                targetWalker.GetComponent<Animator>().SetTrigger(idleAnimation);
                            moving = false;
                            if (!skipWait)
                                EndEvent();
                        }
                    }
                    else
                    {
                        targetWalker.transform.Translate(Vector3.right * Time.deltaTime * walkSpeed);
                        if (targetWalker.transform.localPosition.x >= targetValue)
                        {
                            if (useSpecificAnimations)
                                targetWalker.GetComponent<Animator>().SetTrigger(idleAnimation);
                            moving = false;
                            if (!skipWait)
                                EndEvent();
                        }
                    }
                    break;
                case WalkAxis.Z:
                    if (above)
                    {
                        // Z movement is in world space, so moving back lowers world z whatever the
                        // walker's rotation.
                        targetWalker.transform.Translate(Vector3.back * Time.deltaTime * walkSpeed, Space.World);
                        if (targetWalker.transform.position.z <= targetValue)
                        {
                            if (useSpecificAnimations)
                                targetWalker.GetComponent<Animator>().SetTrigger(idleAnimation);
                            moving = false;
                            if (!skipWait)
                                EndEvent();
                        }
                    }
                    else
                    {
                        targetWalker.transform.Translate(Vector3.forward * Time.deltaTime * walkSpeed, Space.World);
                        if (targetWalker.transform.position.z >= targetValue)
                        {
                            if (useSpecificAnimations)
                                targetWalker.GetComponent<Animator>().SetTrigger(idleAnimation);
                            moving = false;
                            if (!skipWait)
                                EndEvent();
                        }
                    }
                    break;
            }
        }
	}
}
