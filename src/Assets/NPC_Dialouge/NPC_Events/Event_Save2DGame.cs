/*
 * Saves the game through GameController_2D and ends once that call returns.
 */
using UnityEngine;

public class Event_Save2DGame : NPC_Event {

    
	public override void DoEvent()
    {
        GameController_2D.SaveGame();

        EndEvent();
    }
}
