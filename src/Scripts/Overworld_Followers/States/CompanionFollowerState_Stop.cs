/*
 * 'CompanionFollowerState_Stop' is the companion following state that handles idle standing.
 */

using UnityEngine;
using UnityEngine.AI;

public class CompanionFollowerState_Stop : CompanionFollowerState
{
    /// <summary>
    /// Seconds of idling left. ResetIdleData draws it, and Process counts it down by the frame
    /// time.
    /// </summary>
    float idleTime;

    public CompanionFollowerState_Stop() : base()
    {
        ResetIdleData();
    }

    private void ResetIdleData()
    {
        // Unity's float Random.Range includes both ends, so this gives 0.75 to 2.5 seconds. It is
        // redrawn at construction and on every exit from this state.
        idleTime = Random.Range(0.75f, 2.5f);
    }

    public override void Process(CompanionFollower companion)
    {
        // Halts movement and plays the standing animation that matches the direction the companion
        // reports. A direction outside the four cases triggers nothing.
        companion.Stop();
        switch (companion.GetDirection())
        {
            case CompanionFollower.CompanionDirection.Back:
                companion.GetComponent<Animator>().SetTrigger("companion_stand_b");
                break;
            case CompanionFollower.CompanionDirection.Forward:
                companion.GetComponent<Animator>().SetTrigger("companion_stand_f");
                break;
            case CompanionFollower.CompanionDirection.Right:
                companion.GetComponent<Animator>().SetTrigger("companion_stand_r");
                break;
            case CompanionFollower.CompanionDirection.Left:
                companion.GetComponent<Animator>().SetTrigger("companion_stand_l");
                break;
        }
        
        idleTime -= Time.deltaTime;
    }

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

    /// <summary>
    /// Checks run in order. A battle goes to encounter sit. A player nearer than SIT_DISTANCE, or
    /// with no navmesh point within 1 unit, sends the companion to sit. A player farther than
    /// STOP_DISTANCE sends it to follow. At any distance from SIT_DISTANCE up to STOP_DISTANCE
    /// inclusive, it stays idle.
    /// </summary>
    public override CompanionFollowerState GetNextState(GameObject companion)
    {
        if (EncounterController.BattleInitiated)
        {
            ResetIdleData();
            return CompanionFollowerFSM.encounterSitState;
        }

        if (Vector3.Distance(companion.transform.position, Player2_5D.player.transform.position) < CompanionFollower.SIT_DISTANCE || !CanReachPlayer())
        {
            ResetIdleData();
            return CompanionFollowerFSM.sitState;
        }
        else if (Vector3.Distance(companion.transform.position, Player2_5D.player.transform.position) > CompanionFollower.STOP_DISTANCE && CanReachPlayer())
        {
            ResetIdleData();
            return CompanionFollowerFSM.followState;
        }

        return CompanionFollowerFSM.idleState;
    }
}
