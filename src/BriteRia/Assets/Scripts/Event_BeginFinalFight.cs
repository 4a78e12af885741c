/*
 * Allows the final battle to start and forces it to begin, then ends the event.
 */
using UnityEngine;

public class Event_BeginFinalFight : NPC_Event {

    public override void DoEvent()
    {
        ThemBattleController.canStart = true;
        ThemBattleController.battleController.ForceStart();
        EndEvent();
    }
}
