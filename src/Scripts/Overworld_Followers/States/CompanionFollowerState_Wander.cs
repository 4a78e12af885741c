/*
 * 'CompanionFollowerState_Wander' is the companion following state that handles wandering.
 */

using UnityEngine;

public class CompanionFollowerState_Wander : CompanionFollowerState
{
    /// <summary>
    /// The current wander goal. Vector3.zero means no goal yet, and Process picks a new one when it
    /// sees that value.
    /// </summary>
    Vector3 wanderPosition = Vector3.zero;

    /// <summary>
    /// The range, in world units, of the random offset from the companion's position to a new goal.
    /// </summary>
    const float wanderDistanceMin = 1.25f;
    const float wanderDistanceMax = 5;

    public CompanionFollowerState_Wander()
    {
        ResetWanderData();
    }
    public override void Process(CompanionFollower companion)
    {
        // The goal is chosen lazily on the first call after a reset, and the direction priority is
        // updated toward it once. Later calls just keep walking there.
        if (wanderPosition == Vector3.zero)
        {
            wanderPosition = GrabNewWanderGoal(companion.transform.position);
            companion.UpdateDirectionPriority(wanderPosition);
        }

        companion.WalkTo(wanderPosition);
    }

    Vector3 GrabNewWanderGoal(Vector3 origin)
    {
        // Picks a magnitude of 1.25 to 5 with a random sign for both x and z, then zeroes one of
        // them, so the goal lies on a straight axis line from the origin at the same height. For
        // example, x -3.2 and z 2.0 with x dropped gives origin + (0, 0, 2.0). The integer
        // Random.Range(0, 2) gives 0 or 1, each half the time.
        float xDiff = UnityEngine.Random.Range(wanderDistanceMin, wanderDistanceMax);
        if(UnityEngine.Random.Range(0,2)==0)
        {
            xDiff *= -1;
        }
        float yDiff = UnityEngine.Random.Range(wanderDistanceMin, wanderDistanceMax);
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            yDiff *= -1;
        }

        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            xDiff = 0;
        }
        else
        {
            yDiff = 0;
        }
        return origin + new Vector3(xDiff, 0, yDiff);
    }

    void ResetWanderData()
    {
        wanderPosition = Vector3.zero;
    }

    public override CompanionFollowerState GetNextState(GameObject companion)
    {
        // Battle, closeness below SIT_DISTANCE, and distance above CHASE_DISTANCE are checked
        // first. Each of them clears the goal, so the next wander starts fresh.
        if (EncounterController.BattleInitiated)
        {
            ResetWanderData();
            return CompanionFollowerFSM.encounterSitState;
        }
        if (Vector3.Distance(companion.transform.position, Player2_5D.player.transform.position) < CompanionFollower.SIT_DISTANCE)
        {
            ResetWanderData();
            return CompanionFollowerFSM.sitState;
        }
        if (Vector3.Distance(companion.transform.position, Player2_5D.player.transform.position) > CompanionFollower.CHASE_DISTANCE)
        {
            ResetWanderData();
            return CompanionFollowerFSM.chaseState;
        }

        Vector3 comPos = companion.transform.position;
        comPos.y = 0;
        Vector3 wanderPos = wanderPosition;
        wanderPos.y = 0;
        // Arrival means being within 0.75 horizontally. The goal is cleared, and then
        // Random.Range(0, 4) gives 0 to 3, so three times in four the companion goes idle.
        // Otherwise it wanders again toward a newly picked goal.
        if (Vector3.Distance(comPos, wanderPos) <= 0.75f)
        {
            ResetWanderData();
            if(UnityEngine.Random.Range(0,4)>=1)
            {
                return CompanionFollowerFSM.idleState;
            }
        }
        return CompanionFollowerFSM.wanderState;
    }
}
