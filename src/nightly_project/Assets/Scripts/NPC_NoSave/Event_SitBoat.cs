/*
 * Switches the Animator's InsideBoat flag on and ends the event.
 */
using UnityEngine;

public class Event_SitBoat : NPC_Event {
    [SerializeField]
    private Sprite sitSprite;
    public override void DoEvent()
    {
        GetComponent<Animator>().SetBool("InsideBoat", true);

        EndEvent();
    }
}
