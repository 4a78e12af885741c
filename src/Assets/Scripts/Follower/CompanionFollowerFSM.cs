/*
 * Holds one shared instance of each companion state in static fields, so every companion uses the
 * same state objects. CompanionFollower starts in followState.
 */
using UnityEngine;

public class CompanionFollowerFSM
{
    public static CompanionFollowerState_Follow followState = new CompanionFollowerState_Follow();
    public static CompanionFollowerState_Chase chaseState = new CompanionFollowerState_Chase();
    public static CompanionFollowerState_Wander wanderState = new CompanionFollowerState_Wander();
    public static CompanionFollowerState_Sit sitState = new CompanionFollowerState_Sit();
    public static CompanionFollowerState_Stop idleState = new CompanionFollowerState_Stop();
    public static CompanionFollowerState_EncounterSit encounterSitState = new CompanionFollowerState_EncounterSit();
    public static CompanionFollowerState_GoToEncounter goToEncounterState = new CompanionFollowerState_GoToEncounter();
}
