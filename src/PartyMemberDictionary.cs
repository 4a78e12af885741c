/*
 * Keeps a static reference to this instance, set in Awake, so static lookups can search its
 * serialized lists by character ID. One lookup returns an original member's object, or null if
 * none matches. The other clones the first matching follower prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyMemberDictionary : MonoBehaviour
{
    [SerializeField]
    private List<PartyFollower> partyFollowers;
    [SerializeField]
    private List<Event_JoinParty> originalMembers;
    private static PartyMemberDictionary dictionary;
    void Awake()
    {
        dictionary = this;
    }
    public static GameObject GetOriginalPartyMember(FriendlyEncounterActorInfo.CharacterID id)
    {
        foreach(Event_JoinParty member in dictionary.originalMembers)
        {
            if(member.id == id)
            {
                return member.gameObject;
            }
        }

        return null;
    }

    public static GameObject GetPartyMemberInstance(FriendlyEncounterActorInfo.CharacterID id)
    {
        PartyFollower p = null;
        foreach(PartyFollower pf in dictionary.partyFollowers)
        {
            if(pf.ID == id)
            {
                p = pf;
                break;
            }
        }
        // The clone is given the prefab's name, dropping the "(Clone)" suffix that Unity adds.
        GameObject go = Instantiate(p.gameObject);
        go.name = p.gameObject.name;
        return go;
    }
}
