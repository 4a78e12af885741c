/*
 * 'CompanionFollowerState_GoToEncounter' is the companion following state that handles running at the dog spot for current random encounters.
 */

using UnityEngine;

public class CompanionFollowerState_GoToEncounter : CompanionFollowerState
{
    public override void Process(CompanionFollower companion)
    {
        companion.RunTo(EncounterController.currentEncounter.DogSpot.position);
    }

    /// <summary>
    /// This state never checks BattleInitiated. It leaves only by arriving within 0.25 units of
    /// DogSpot on the XZ plane.
    /// </summary>
    public override CompanionFollowerState GetNextState(GameObject companion)
    {
        Vector3 comPos = companion.transform.position;
        comPos.y = 0;
        Vector3 dogSpot = EncounterController.currentEncounter.DogSpot.position;
        dogSpot.y = 0;
        if (Vector3.Distance(comPos, dogSpot) <= 0.25f)
        {
            return CompanionFollowerFSM.encounterSitState;
        }

        return CompanionFollowerFSM.goToEncounterState;
    }
}
