/*
 * 'CompanionFollowerState_Chase' is the companion following state that handles running at the player.
 */

using UnityEngine;

public class CompanionFollowerState_Chase : CompanionFollowerState
{
    public override void Process(CompanionFollower companion)
    {
        // Re-targets the player's current position on every call, so the run path follows a moving
        // player.
        companion.RunTo(Player2_5D.player.transform.position);
    }

    public override CompanionFollowerState GetNextState(GameObject companion)
    {
        if(EncounterController.BattleInitiated)
        {
            return CompanionFollowerFSM.encounterSitState;
        }

        // Heights are zeroed so only horizontal distance decides. Once within WANDER_DISTANCE the
        // companion switches to wandering; otherwise it keeps chasing.
        Vector3 comPos = companion.transform.position;
        comPos.y = 0;
        Vector3 playerPos = Player2_5D.player.transform.position;
        playerPos.y = 0;
        if (Vector3.Distance(comPos, playerPos) < CompanionFollower.WANDER_DISTANCE)
        {
            return CompanionFollowerFSM.wanderState;
        }
        return CompanionFollowerFSM.chaseState;
    }
}
