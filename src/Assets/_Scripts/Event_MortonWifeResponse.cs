/*
 * Sets this NPC's keepPlayerFrozen to false, or to true when an active party member has ID MORTON.
 * That member is then given mortonResponse and starts that dialogue. Every PartyManager child must
 * carry a PartyFollower.
 */
using System.Collections.Generic;
using UnityEngine;

public class Event_MortonWifeResponse : NPC_Event
{
    [SerializeField] List<NPCMessage> mortonResponse;
    public override void DoEvent()
    {
        GetComponent<NPC>().keepPlayerFrozen = false;
        foreach (Transform child in PartyManager.manager.transform)
        {
            if (child.GetComponent<PartyFollower>().ID == FriendlyEncounterActorInfo.CharacterID.MORTON && child.gameObject.activeInHierarchy)
            {
                GetComponent<NPC>().keepPlayerFrozen = true;
                GameObject Morton = child.gameObject;
                Morton.GetComponent<NPC>().ReplaceDialouge(mortonResponse);
                Morton.GetComponent<NPC>().InitiateDialouge(true, true);

            }
        }
        EndEvent();
    }
}
