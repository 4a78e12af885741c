using UnityEngine;

/// <summary>
/// Script used to capture a memory
/// </summary>
public class Event_CaptureMemory : NPC_Event
{
    [SerializeField] MemoryManager.MemoryID id; // What memory to capture
    private bool captured;  // If we have captured the memory

    public override void DoEvent()
    {
        Capture();
        EndEvent();
    }

    /// <summary>
    /// Use the memory manager to capture the memory
    /// </summary>
    private void Capture()
    {
        // The flag limits this component instance to one capture, however many times the event
        // runs.
        if (!captured)
            MemoryManager.CaptureMemory(id);
        captured = true;
    }
}
