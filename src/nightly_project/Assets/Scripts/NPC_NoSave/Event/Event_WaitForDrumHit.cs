/*
 * Puts the player at a fixed local position facing left, then waits for the first Space press to
 * hit the drum and end the event.
 */
using UnityEngine;

public class Event_WaitForDrumHit : NPC_Event {

    private bool isWaiting;
    [SerializeField]
    private GameObject drum;

    public override void DoEvent()
    {
        isWaiting = true;
        Player2D.player.transform.localPosition = new Vector3(12.768f, 13.426f, 1f);
        Player2D.player.currentDir = Player2D.direction.LEFT;
    }


    void Update()
    {
        if(isWaiting && Input.GetKeyDown(KeyCode.Space))
        {
            drum.GetComponent<Event_Drum>().Hit();
            isWaiting = false;
            EndEvent();
        }
    }
}
