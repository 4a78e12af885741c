/*
 * Half a second after this object is enabled, sets the followers on PartyManager's children 1 and
 * 2. Depending on forcePartyFollow, they either follow the party or stop following and wait for a
 * transition.
 */
using UnityEngine;

public class MayorHallPartyDisable : MonoBehaviour {
    [SerializeField] bool forcePartyFollow;

    void OnEnable() {
        // Invoke counts scaled time, so the delay does not advance while Time.timeScale is 0.
        Invoke("PerformFreeze", 0.5f);
    }

    void PerformFreeze() {
        PartyFollower firstFollower = PartyManager.manager.transform.GetChild(1).GetComponent<PartyFollower>();
        PartyFollower secondFollower = PartyManager.manager.transform.GetChild(2).GetComponent<PartyFollower>();
        if (forcePartyFollow) {
            firstFollower.followingParty = true;
            secondFollower.followingParty = true;
        } else {
            firstFollower.waitingForTransition = true;
            firstFollower.followingParty = false;
            secondFollower.waitingForTransition = true;
            secondFollower.followingParty = false;
        }
    }
}
