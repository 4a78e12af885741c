/*
 * Turns on the battle camera's upward pan and starts the cylinder launch; EndMove turns the pan
 * back off before the base end runs.
 */
using UnityEngine;

public class Move_ShapeGang_CylinderFire : EnemyEncounterMove
{
    [SerializeField] private CylinderProjectileLaunch cylinderLaunch;

    public override void BeginMove()
    {
        EncounterController.currentEncounter.battleCam.panningUp = true;
        cylinderLaunch.Begin(this);
    }

    public override void EndMove()
    {
        EncounterController.currentEncounter.battleCam.panningUp = false;
        base.EndMove();
    }
}
