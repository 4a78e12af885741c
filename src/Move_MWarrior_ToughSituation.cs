using UnityEngine;

// Move to give the warrior some defense, provided by a ModifierController
public class Move_MWarrior_ToughSituation : EnemyEncounterMove
{
    // Apply the modifier
    void PerformToughSituation()
    {
        // Applies Emotional_Barrier with value 2 to this actor's own ModifierController.
        GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Emotional_Barrier, 2, false);
    }
    // End it when animation finishes!
    void EndToughSituation()
    {
        EndMove();
    }
}
