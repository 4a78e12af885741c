using UnityEngine;

public class Event_SetDarkness : NPC_Event {

    [SerializeField]
    private float darknesss;

    public override void DoEvent()
    {
        // Applied instantly with no fade; the event ends the same frame.
        DarknessController.darknessController.SetInstantDarkness(darknesss);
        EndEvent();
    }
}
