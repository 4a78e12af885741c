/*
 * Places the two party followers, children 1 and 2 of the party manager, at fixed local positions,
 * faces them, refreshes their animation and clears waitingForTransition.
 */
using UnityEngine;

public class Event_SetPartyMemberPositions : NPC_Event {

    [SerializeField]
    private Vector3 partyMemberAPosition;
    [SerializeField]
    private PartyFollowData.Direction memberADir;

    [SerializeField]
    private Vector3 partyMemberBPosition;
    [SerializeField]
    private PartyFollowData.Direction memberBDir;

    public override void DoEvent()
    {
        // localPosition is relative to the party manager's transform, not world space.
        PartyManager.manager.transform.GetChild(1).localPosition = partyMemberAPosition;
        PartyManager.manager.transform.GetChild(1).GetComponent<PartyFollower>().SetCurrentDirection(memberADir);
        // The animation is updated after the direction is set, so it reflects the new facing.
        PartyManager.manager.transform.GetChild(1).GetComponent<PartyFollower>().UpdateAnimation();
        PartyManager.manager.transform.GetChild(1).GetComponent<PartyFollower>().waitingForTransition = false;

        PartyManager.manager.transform.GetChild(2).localPosition = partyMemberBPosition;
        PartyManager.manager.transform.GetChild(2).GetComponent<PartyFollower>().SetCurrentDirection(memberBDir);
        PartyManager.manager.transform.GetChild(2).GetComponent<PartyFollower>().UpdateAnimation();
        PartyManager.manager.transform.GetChild(2).GetComponent<PartyFollower>().waitingForTransition = false;

        EndEvent();
    }
}
