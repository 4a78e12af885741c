/*
 * Reports the hand's contacts to the BuddyHandController3D singleton, matched by exact object
 * name: a "ROOM_TRIGGER" trigger becomes the current room, and a collision with "Player" resets
 * the chase.
 */
using UnityEngine;

public class BuddyHandCollider : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "ROOM_TRIGGER")
        {
            BuddyHandController3D.buddyHand.currentRoomTrigger = other.gameObject;
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.name == "Player")
        {
            BuddyHandController3D.buddyHand.ResetChase();
        }
    }
}
