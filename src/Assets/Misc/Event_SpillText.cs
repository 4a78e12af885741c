using UnityEngine;

/// <summary>
/// Forces a Spiller to spill text.
/// </summary>

public class Event_SpillText : NPC_Event
{
    [SerializeField]
    string word;

    [SerializeField]
    TextSpiller3D spiller;

    [SerializeField]
    float spillTime = 2.25f;

    public override void DoEvent()
    {
        // The event ends right away and does not wait for the spill to finish.
        spiller.Spill(word, spillTime);
        EndEvent();
    }
}
