using UnityEngine;

/// <summary>
/// Script based on showing or hiding the sprite of the given gameobject. MOSTLY 2D use
/// </summary>
public class Event_HideSprite : NPC_Event
{
    // Setting of the object
    public enum Setting
    {
        Hide,
        Unhide
    }

    // SpriteRenderer of the object
    [SerializeField] private SpriteRenderer spriteToHide;

    // What the object should do
    public Setting setting;
	
	// Either hide or show the sprite
    public override void DoEvent()
    {
        // Only the renderer is toggled, and the object's colliders and scripts stay active. Any
        // setting but Hide shows it.
        if (setting == Setting.Hide)
        {
            spriteToHide.enabled = false;
        }
        else
        {
            spriteToHide.enabled = true;
        }

        EndEvent();
    }
}
