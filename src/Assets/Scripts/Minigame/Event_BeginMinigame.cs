/*
 * Switches the minigame controller to the game chosen in the inspector, then ends the event at
 * once.
 */
using UnityEngine;


public class Event_BeginMinigame : NPC_Event
{
    enum game
    {
        CATCH,
        SWINGS,
        SEESAW
    };

    [SerializeField]
    game GAME;

    public override void DoEvent()
    {
        // Each enum value maps to one controller swap method.
        switch (GAME)
        {
            case game.CATCH:
                MiniGameController.controller.SwapToCatch();
            break;
            case game.SWINGS:
                MiniGameController.controller.SwapToSwings();
                break;
            case game.SEESAW:
                MiniGameController.controller.SwapToSeesaw();
                break;
        }

        EndEvent();
    }
}
