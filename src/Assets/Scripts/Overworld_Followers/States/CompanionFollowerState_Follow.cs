/*
 * 'CompanionFollowerState_Follow' is the companion following state that handles walking at the player.
 */

using UnityEngine;
using UnityEngine.AI;

public class CompanionFollowerState_Follow : CompanionFollowerState
{
    public override void Process(CompanionFollower companion)
    {
        companion.WalkTo(Player2_5D.player.transform.position);
    }

    /// <summary>
    /// True when a navmesh point lies within 1 unit of the player. A player standing off the
    /// navmesh counts as unreachable.
    /// </summary>
    private bool CanReachPlayer()
    {
        NavMeshHit hit;
        // Check for a point on the navmesh near the player
        if (NavMesh.SamplePosition(Player2_5D.player.transform.position, out hit, 1f, NavMesh.AllAreas))
        {
            return true;
        }

        return false;
    }

    public override CompanionFollowerState GetNextState(GameObject companion)
    {
        if (EncounterController.BattleInitiated)
        {
            return CompanionFollowerFSM.encounterSitState;
        }

        // Stops walking when it is close enough, and also when the player cannot be reached, so it
        // does not keep pathing toward a spot off the navmesh.
        if (Vector3.Distance(companion.transform.position, Player2_5D.player.transform.position) < CompanionFollower.STOP_DISTANCE || !CanReachPlayer())
        {
            return CompanionFollowerFSM.idleState;
        }
        return CompanionFollowerFSM.followState;
    }
}
