/*
 * Returns control of the 2D player after the boat. It re-enables the player's animator, second
 * child and Player2D script, places the player at newPos in local space, and clears this object's
 * InsideBoat flag.
 */
using UnityEngine;

public class Event_LeaveBoat : NPC_Event {


    [SerializeField]
    private Vector3 newPos;
    [SerializeField]
    private Transform newTransform;

    public override void DoEvent()
    {
        Player2D.player.GetComponent<Animator>().enabled = true;
        Player2D.player.transform.localPosition = newPos;
        Player2D.player.transform.GetChild(1).gameObject.SetActive(true);
        Player2D.player.GetComponent<Player2D>().enabled = true;
        GetComponent<Animator>().SetBool("InsideBoat", false);
        EndEvent();
    }
}
