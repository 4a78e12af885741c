/*
 * Applies Good_Vibes to another enemy, or to itself when it is the only enemy, then waits for the
 * narrator before ending the move. PerformKelpingHand sets the shared narratorReading flag along
 * with performing. Update ends the move once narratorReading has been cleared elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;

public class Move_Kelper_KelpingHand : EnemyEncounterMove
{
    bool performing = false;

    [SerializeField]
    int healAmount = 5;

    public Move_Kelper_KelpingHand() { }

    void PerformKelpingHand()
    {
        EnemyEncounterActor target;
        if (EncounterController.currentEncounter.GetAllEnemyActors().Count == 1)
        {
            target = GetComponent<EnemyEncounterActor>();
        }
        else
        {
            List<EnemyEncounterActor> list = EncounterController.currentEncounter.GetAllEnemyActors();
            // Removing itself from the returned list leaves only other enemies to pick from;
            // integer Random.Range excludes the top, so every index it returns is in range.
            list.Remove(GetComponent<EnemyEncounterActor>());
            target = list[Random.Range(0, list.Count)];
        }

        if (target != null)
        {
            target.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Good_Vibes);
        }

        EncounterController.narratorReading = true;

        performing = true;
    }

    private void Update()
    {
        if (performing && !EncounterController.narratorReading) { performing = false;  EndMove(); }

        UpdateMove();
    }
}
