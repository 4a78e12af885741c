using UnityEngine;

/// <summary>
/// Script used to disable a given component
/// </summary>
public class Event_DisableComponent : NPC_Event
{
	// Possible states for the object
	public enum Setting
    {
        Enable,
        Disable
    }

	// Setting for the component
    public Setting setting;
    /// <summary>
    /// This is a Behaviour because only Behaviour has enabled. Enable is the default, being the
    /// first enum value.
    /// </summary>
    [SerializeField] private Behaviour componentToModify;
	
    public override void DoEvent()
    {
        if (setting == Setting.Enable)
        {
            componentToModify.enabled = true;
        }
        else
        {
            componentToModify.enabled = false;
        }

        EndEvent();
    }
}
