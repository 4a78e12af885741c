/*
 * After a one-second wait, moves the scene's matching party-member children into two slot
 * transforms, chosen by the saved party member IDs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartyMemberSpill : MonoBehaviour
{
    [SerializeField]
    Transform partyMemberA;
    [SerializeField]
    Transform partyMemberB;

    // Start is called before the first frame update
    void Start()
    {
        // Resets the compliment count right away, before the delayed work.
        PartyManager.manager.SetCompliments(0);
        StartCoroutine(LateStart(1f));
    }

    IEnumerator LateStart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        int memberA = ZPlayerPrefs.GetInt("PartyMember1");
        // The instance is used only for its name and is destroyed right after.
        GameObject mA = PartyMemberDictionary.GetPartyMemberInstance((FriendlyEncounterActorInfo.CharacterID)memberA).gameObject;
        string memberAName = mA.name;
        Destroy(mA);

        int memberB = ZPlayerPrefs.GetInt("PartyMember2");
        GameObject mB = PartyMemberDictionary.GetPartyMemberInstance((FriendlyEncounterActorInfo.CharacterID)memberB).gameObject;
        string memberBName = mB.name;
        Destroy(mB);

        // Matching ignores case. Reparenting removes the child from this transform, so the loop
        // breaks right after the first match. If no child matches, nothing moves.
        foreach (Transform trans in transform)
        {
            if (trans.gameObject.name.ToLower() == memberAName.ToLower())
            {
                trans.transform.parent = partyMemberA;
                trans.transform.localPosition = Vector3.zero;
                break;
            }
        }

        foreach (Transform trans in transform)
        {
            if (trans.gameObject.name.ToLower() == memberBName.ToLower())
            {
                trans.transform.parent = partyMemberB;
                trans.transform.localPosition = Vector3.zero;
                break;
            }
        }

    }
}
