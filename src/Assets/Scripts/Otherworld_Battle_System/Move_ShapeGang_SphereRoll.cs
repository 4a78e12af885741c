/*
 * Starts the sphere roll by handing this move to SphereRoll.
 */
using UnityEngine;

public class Move_ShapeGang_SphereRoll : EnemyEncounterMove
{
    [SerializeField] private SphereRoll sphereRoll;

    public override void BeginMove()
    {
        sphereRoll.Begin(this);
    }
}
