/*
 * 'CompanionFollowerState_Sit' is the companion following state that handles sitting.
 */

using UnityEngine;
using UnityEngine.AI;

public class CompanionFollowerState_Sit : CompanionFollowerState
{
    /// <summary>
    /// Seconds the player must stay far and reachable before the companion stands. It starts at 1
    /// and is reset to 0.35 by GetNextState.
    /// </summary>
    private float standTimer=1f;

    public override void Process(CompanionFollower companion)
    {
        companion.Stop();
        // The companion faces the player along whichever horizontal axis has the larger gap, and
        // ties go to the z axis. For example, with the companion at (0,0,0) and the player at
        // (3,0,-1), xDiff 3 beats zDiff 1 and the player's x is greater, so sit_r plays.
        float xDiff = Mathf.Abs(companion.transform.position.x - Player2_5D.player.transform.position.x);
        float zDiff = Mathf.Abs(companion.transform.position.z - Player2_5D.player.transform.position.z);
        if (xDiff > zDiff)
        {
            if (Player2_5D.player.transform.position.x > companion.transform.position.x)
            {
                companion.GetComponent<Animator>().SetTrigger("companion_sit_r");
            }
            else
            {
                companion.GetComponent<Animator>().SetTrigger("companion_sit_l");
            }
        }
        else
        {
            if (Player2_5D.player.transform.position.z > companion.transform.position.z)
            {
                companion.GetComponent<Animator>().SetTrigger("companion_sit_b");
            }
            else
            {
                companion.GetComponent<Animator>().SetTrigger("companion_sit_f");
            }
        }
    }

    /// <summary>
    /// The player counts as reachable when NavMesh.SamplePosition finds a navmesh point within 1
    /// unit of them.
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
        if(EncounterController.BattleInitiated)
        {
            return CompanionFollowerFSM.encounterSitState;
        }

        // This uses full 3D distance. Any call where the player is nearer than SIT_DISTANCE or off
        // the navmesh resets the countdown. At 60 fps, the 0.35 second wait therefore means about
        // 21 consecutive frames of the player being far and reachable.
        if (Vector3.Distance(companion.transform.position, Player2_5D.player.transform.position) >= CompanionFollower.SIT_DISTANCE && CanReachPlayer())
        {
            standTimer -= Time.deltaTime;
            if (standTimer <= 0)
            {
                return CompanionFollowerFSM.followState;
            }
            return CompanionFollowerFSM.sitState;
        }
        standTimer = 0.35f;
        return CompanionFollowerFSM.sitState;
    }
}
