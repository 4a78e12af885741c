/*
 * Walks the player toward a fixed position each frame after the event fires, and ends the event on
 * arrival.
 */
using UnityEngine;

public class Event_ForceMove3D : NPC_Event
{
    [SerializeField] Vector3 targetPos;

    [SerializeField] float targetCamXRot;
    [SerializeField] float targetPlayerYRot;

    [SerializeField] float moveSpeed;
    [SerializeField] float rotSpeed;
    bool moving;

    public override void DoEvent()
    {
        moving = true;
    }

    void Update()
    {
        if (moving == true)
        {
            bool movedCheck = true;

            // MoveTowards never overshoots, so the player lands exactly on targetPos; with
            // moveSpeed 2 it covers 2 units per second.
            Player3D.player.transform.position = Vector3.MoveTowards(Player3D.player.transform.position, targetPos, Time.deltaTime * moveSpeed);
            // The event ends once the player is within 0.1 units, which can be a frame before the
            // exact arrival.
            if (Vector3.Distance(Player3D.player.transform.position, targetPos) > 0.1f)
            {
                movedCheck = false;
            }

            if (movedCheck == true)
            {
                moving = false;
                EndEvent();
            }
        }
    }
}
