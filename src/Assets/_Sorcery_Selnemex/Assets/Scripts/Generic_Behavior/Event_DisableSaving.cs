using UnityEngine;

/// <summary>
/// Script used to disable or enable saving in the game
/// </summary>
public class Event_DisableSaving : NPC_Event
{
    private enum MODE
    {
        ENABLE,
        DISABLE
    }

    // MODE setting
    [SerializeField] private MODE mode;

    public override void DoEvent()
    {
        // If not enabling saving, disable and save the game
        if (mode == MODE.DISABLE)
        {
            // Each path saves while canSave is true: here before clearing it, below after setting
            // it.
            GameController_2D.SaveGame(true, true, false);
            GameController_2D.canSave = false;
        }

        // Also, save the game for safety, as it's entering this mode
        else if (mode == MODE.ENABLE)
        {
            GameController_2D.canSave = true;
            GameController_2D.SaveGame(true, true, false);
        }

        EndEvent();
    }
}
