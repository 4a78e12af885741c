using UnityEngine;

/// <summary>
/// Script used for destroying an object with a certain delay
/// </summary>
public class Event_DestroyObject : NPC_Event
{
    [SerializeField] private GameObject objectToDestroy;    // Object to destroy
    [SerializeField] private float delay;   // Delay before destroying

	// Simply destroy the object
    public override void DoEvent()
    {
        // EndEvent runs at once, and the object goes after delay seconds. Zero means later this
        // frame.
        Destroy(objectToDestroy, delay);
        EndEvent();
    }
}
