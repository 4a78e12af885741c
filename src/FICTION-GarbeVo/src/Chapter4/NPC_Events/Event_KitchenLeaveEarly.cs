/*
 * When triggered, moves c to dialogue 2, whitens its first child's sprite, starts the door
 * transition and ends the event.
 */
using UnityEngine;

public class Event_KitchenLeaveEarly : NPC_Event
{
    [SerializeField]
    private Door leaveDoor;

    [SerializeField]
    private NPCDialougeCustomizer c;

    public override void DoEvent() {
        c.UpdateCurrentDialouge(2);
        c.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
        leaveDoor.Transition();
        EndEvent();

    }
}
