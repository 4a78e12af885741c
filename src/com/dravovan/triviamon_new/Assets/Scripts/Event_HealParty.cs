/*
 * Restores every child of PartyManager that has a PartyMember to full health. Children without one
 * are skipped.
 */
using UnityEngine;

public class Event_HealParty : NPC_Event
{
    public override void DoEvent()
    {
        foreach (Transform child in PartyManager.manager.transform)
        {
            if (child.GetComponent<PartyMember>() != null)
            {
                child.GetComponent<PartyMember>().SetHealth(child.GetComponent<PartyMember>().GetMaxHealth());
            }
        }

        EndEvent();
    }
}
