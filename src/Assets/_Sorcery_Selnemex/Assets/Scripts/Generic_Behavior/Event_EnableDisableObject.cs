using UnityEngine;

/// <summary>
/// Script used to enable or disable an object
/// </summary>
public class Event_EnableDisableObject : NPC_Event
{
    public enum Setting
    {
        Enable,
        Disable,
        DisableAfter
    }

	// Setting of the object
    public Setting setting;
    [SerializeField] private GameObject objectToModify;
    [SerializeField] private float delay;   // Delay before enabling/disabling
    /// <summary>
    /// While active this counts down each frame, and every DoEvent reloads it from delay.
    /// </summary>
    private float curDelay;
    private bool active;    // Whether this script is running

    public void Set(GameObject g)
    {
        objectToModify = g;
    }

	void Update()
    {
        // If we are executing
        if (active)
        {
            // If there's delay, deduct delay
            if (curDelay > 0)
            {
                curDelay -= Time.deltaTime;
            }

            // Else, we are ready to do our setting
            else
            {
                if (setting == Setting.Disable)
                {
                    objectToModify.SetActive(false);
                }

                else if (setting == Setting.DisableAfter)
                {
                    // DisableAfter flags the NPC on this object instead of toggling
                    // objectToModify.
                    GetComponent<NPC>().disableAfter = true;
                }

                else
                {
                    objectToModify.SetActive(true);
                }

                active = false;
            }
        }
    }

    public override void DoEvent()
    {
        // With no object set nothing is scheduled, and that includes DisableAfter.
        if (objectToModify != null)
        {
            curDelay = delay;
            // EndEvent runs now, but the change waits for Update. Even a zero delay applies it on
            // a later frame.
            active = true;
        }

        EndEvent();
    }
}
