/*
 * Disables or enables the party UI according to the chosen type, then ends the event at once.
 */
using UnityEngine;

public class Event_ToggleUI : NPC_Event {

    private enum toggleType
    {
        Disable,
        Enable
    }

    [SerializeField]
    private toggleType type;

    public override void DoEvent()
    {
        if (type == toggleType.Disable)
            PartyManager.DisableUI();
        else
            PartyManager.EnableUI();
        EndEvent();
    }
}
