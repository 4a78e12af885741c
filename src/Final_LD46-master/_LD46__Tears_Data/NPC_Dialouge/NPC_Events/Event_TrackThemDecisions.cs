/*
 * Adds amount to a static total shared by every instance; the total is not saved to prefs.
 */
using UnityEngine;

public class Event_TrackThemDecisions : NPC_Event {

    public static int totalAmount = 0;

    [SerializeField]
    private int amount;

    public override void DoEvent()
    {
        totalAmount += amount;
        EndEvent();
    }
}
