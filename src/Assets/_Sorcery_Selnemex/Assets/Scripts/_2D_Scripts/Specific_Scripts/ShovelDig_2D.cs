using UnityEngine;

/// <summary>
/// Used to dig holes for events
/// </summary>
public class ShovelDig_2D : NPC_Event {

    public override void DoEvent()
    {
        AttemptDig();
        // EndEvent follows at once, and the digging itself is left entirely to DigController.
        EndEvent();
    }

    /// <summary>
    /// Use the DigController to dig holes in the ground
    /// </summary>
    private void AttemptDig()
    {
        DigController.controller.Dig();
    }
}
