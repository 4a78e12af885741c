/*
 * Adds amount, which may be negative, to the saved Buddy_Points integer, then ends.
 */
using UnityEngine;

public class Event_ModifyBuddyPoints : NPC_Event {

    [SerializeField]
    private int amount;    

	public override void DoEvent()
    {
        ZPlayerPrefs.SetInt("Buddy_Points", ZPlayerPrefs.GetInt("Buddy_Points") + amount);
        EndEvent();
    }
}
