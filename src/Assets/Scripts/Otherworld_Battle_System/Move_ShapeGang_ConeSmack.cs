/*
 * Starts the cone smack by handing this move and its current friendly target to ConeSmack.
 */
using UnityEngine;

public class Move_ShapeGang_ConeSmack : EnemyEncounterMove
{
    [SerializeField] private ConeSmack coneSmack;

    public override void BeginMove()
    {
        coneSmack.Begin(this, currentFriendlyTarget);
    }
}
