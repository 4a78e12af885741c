/*
 * Flipping this lever calls Reset on each lever in resetLevers, and the playSound flag is not
 * used.
 */
using UnityEngine;

public class DockResetLever : LeverFlipper
{
    [SerializeField]
    LeverFlipper[] resetLevers;
    public override void PerformLeverEvent(bool playSound = true)
    {
        foreach(LeverFlipper l in resetLevers)
        {
            l.Reset();
        }
    }
}
