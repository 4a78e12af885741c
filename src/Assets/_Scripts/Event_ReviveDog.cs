/*
 * Revives the assigned CompanionStabController, then calls EndEvent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Event_ReviveDog : NPC_Event
{
    [SerializeField] CompanionStabController controller;
    public override void DoEvent()
    {
        controller.Revive();
        EndEvent();
    }
}
