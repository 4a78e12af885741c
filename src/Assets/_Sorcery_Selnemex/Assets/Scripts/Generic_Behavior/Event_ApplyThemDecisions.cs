using UnityEngine;

/// <summary>
/// Script that added the player's theme decisions to their buddy points
/// </summary>
public class Event_ApplyThemDecisions : NPC_Event
{
	public override void DoEvent()
	{
		// Each run adds the tracked total again; it never replaces the stored points.
		ZPlayerPrefs.SetInt("Buddy_Points", ZPlayerPrefs.GetInt("Buddy_Points") + Event_TrackThemDecisions.totalAmount);
		EndEvent();
	}
}
