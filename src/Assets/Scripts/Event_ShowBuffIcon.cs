/*
 * Shows the modifier's icon on the source controller, or hides its visual when show is false, then
 * ends.
 */
using UnityEngine;

public class Event_ShowBuffIcon : NPC_Event {

    public bool show;
    public ModifierController src;
    public Modifier mod;

    public override void DoEvent()
    {
        if (show)
            src.ShowIcon(mod, 0.0f, false);
        else
            src.HideVisual();
        EndEvent();
    }
}
