/*
 * Forces the current encounter to a given turn, starts either the party's defense or attack phase,
 * then sets the attacking team.
 */
using UnityEngine;

public class Event_SetBattleTurnNumber : NPC_Event {

    [SerializeField]
    private int newTurnNumber;
    [SerializeField]
    private EncounterController.ENCOUNTER_MODE mode;

    [SerializeField]
    private EncounterController.ATTACKING_TEAM attackTeam;

    public override void DoEvent()
    {
        EncounterController.currentEncounter.SetTurnNumber(newTurnNumber);
        // Any mode other than DEFENSE starts the party attack.
        if (mode == EncounterController.ENCOUNTER_MODE.DEFENSE)
            EncounterController.currentEncounter.InitiatePartyDefense();
        else
            EncounterController.currentEncounter.InitiatePartyAttack();

        EncounterController.currentEncounter.currentTeam = attackTeam;

        EndEvent();
    }
}
