/*
 * Starts the cube smash by passing this move to CubeSmash.
 */
using UnityEngine;

public class Move_ShapeGang_CubeSmash : EnemyEncounterMove
{
    [SerializeField] private CubeSmash cubeSmash;

    public override void BeginMove()
    {
        cubeSmash.Begin(this);
    }
}
