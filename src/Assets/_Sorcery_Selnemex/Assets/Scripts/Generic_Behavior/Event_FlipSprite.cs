using UnityEngine;

/// <summary>
/// Script used to flip the sprite of the object
/// </summary>
public class Event_FlipSprite : NPC_Event
{
    private enum LookDirection
    {
        LEFT,
        RIGHT
    }

	// Direction to look
    [SerializeField] private LookDirection axis;    // Direction to flip the sprite

    /// <summary>
    /// LEFT sets flipX to true, so the unflipped sprite must face right to look correct.
    /// </summary>
    public override void DoEvent()
    {
        switch (axis)
        {
            case LookDirection.LEFT:
                GetComponent<SpriteRenderer>().flipX = true;
                break;

            case LookDirection.RIGHT:
                GetComponent<SpriteRenderer>().flipX = false;
                break;
        }

        EndEvent();
    }
}
