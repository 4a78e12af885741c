/*
 * Walks the party members in PartyManager children 1 and 2 off to the right and removes them.
 * DoEvent picks each slot whose ID isn't NONE, disables its PartyFollower so it stops following,
 * and sets a target x 7.5 units right of tortley. Update then moves each picked member right at
 * 2.75 units per second and destroys it past that x. It calls EndEvent once both are gone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Event_MembersFollowTortley : NPC_Event
{
    PartyFollower followerA;
    PartyFollower followerB;
    bool leaving;
    float targetX = 0;
    [SerializeField] Transform tortley;
    public override void DoEvent()
    {
        // Child 0 is not touched. Children 1 and 2 must exist and carry a PartyFollower.
        if (PartyManager.manager.transform.GetChild(1).GetComponent<PartyFollower>().ID != FriendlyEncounterActorInfo.CharacterID.NONE)
        {
            followerA = PartyManager.manager.transform.GetChild(1).GetComponent<PartyFollower>();
            followerA.enabled = false;
            followerA.GetComponent<Animator>().SetTrigger(followerA.gameObject.name.ToLower()+"_walkr");
        }
        if (PartyManager.manager.transform.GetChild(2).GetComponent<PartyFollower>().ID != FriendlyEncounterActorInfo.CharacterID.NONE)
        {
            followerB = PartyManager.manager.transform.GetChild(2).GetComponent<PartyFollower>();
            followerB.enabled = false;
            followerB.GetComponent<Animator>().SetTrigger(followerB.gameObject.name.ToLower() + "_walkr");
        }
        // For example, tortley at x 2 gives a target of 9.5, so a member starting at x 0 needs
        // about 3.5 seconds.
        targetX = tortley.position.x + 7.5f;
        leaving = true;
    }
    private void Update()
    {
        if (leaving)
        {
            if (followerA != null)
            {
                followerA.gameObject.transform.Translate(Vector3.right * Time.deltaTime * 2.75f);
                followerA.GetComponent<Animator>().SetTrigger(followerA.gameObject.name.ToLower() + "_walkr");

                if (followerA.gameObject.transform.position.x > targetX)
                {
                    Destroy(followerA.gameObject);
                    followerA = null;
                }
            }
            if (followerB != null)
            {
                followerB.gameObject.transform.Translate(Vector3.right * Time.deltaTime * 2.75f);
                followerB.GetComponent<Animator>().SetTrigger(followerB.gameObject.name.ToLower() + "_walkr");

                if (followerB.gameObject.transform.position.x > targetX)
                {
                    Destroy(followerB.gameObject);
                    followerB = null;
                }
            }
         
            // With neither slot filled, both stay null and the event ends on the first Update
            // after DoEvent.
            if (followerA == null && followerB == null)
            {
                leaving = false;
                EndEvent();
            }
        }
    }
}
