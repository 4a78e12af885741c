/*
 * 'CompanionFollowerState_EncounterSit' is the companion following state that handles
 *    when a random encounter sequence has started.
 */

using UnityEngine;
using UnityEngine.AI;

public class CompanionFollowerState_EncounterSit : CompanionFollowerState
{
    public override void Process(CompanionFollower companion)
    {
        // On each call while a battle is on, this stops the companion, teleports its NavMeshAgent
        // to the encounter's DogSpot without pathing, and triggers the front-facing sit, so it is
        // held at that spot.
        if (EncounterController.BattleInitiated)
        {
            companion.Stop();
            var goalPos = EncounterController.currentEncounter.DogSpot.position;
            companion.GetComponent<NavMeshAgent>().Warp(goalPos);
            companion.GetComponent<Animator>().SetTrigger("companion_sit_f");
        }
    }

    public override CompanionFollowerState GetNextState(GameObject companion)
    {
        // Once the battle flag clears, the companion resumes following the player.
        if(!EncounterController.BattleInitiated)
        {
            return CompanionFollowerFSM.followState;
        }
        return CompanionFollowerFSM.encounterSitState;
    }
}
