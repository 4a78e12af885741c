/*
 * Stores two fixed positions as x/y/z strings under PartyMember1_Pos and PartyMember2_Pos, then
 * ends.
 */
using UnityEngine;

public class Event_SavePartyPositions : NPC_Event {

    [SerializeField]
    private Vector3 partyMemberA;
    [SerializeField]
    private Vector3 partyMemberB;

    public override void DoEvent()
    {
        // For example, (1.5, 0, -2) is saved as 1.5/0/-2, with numbers formatted by the current
        // culture.
        ZPlayerPrefs.SetString("PartyMember1_Pos", partyMemberA.x.ToString() + "/" + partyMemberA.y.ToString() + "/" + partyMemberA.z.ToString());
        ZPlayerPrefs.SetString("PartyMember2_Pos", partyMemberB.x.ToString() + "/" + partyMemberB.y.ToString() + "/" + partyMemberB.z.ToString());

        EndEvent();
    }
}
