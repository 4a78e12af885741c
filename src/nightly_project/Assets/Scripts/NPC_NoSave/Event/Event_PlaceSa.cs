/*
 * Adds nothing to the base event, which ends at once.
 */
using UnityEngine;

public class Event_PlaceSa : NPC_Event {

public override void DoEvent () {
        base.DoEvent();
    }
}
