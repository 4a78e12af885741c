/*
 * On enable, the box collider is a trigger for 0.25 s so an overlapping player is not shoved by a
 * solid collider. After that it becomes solid, unless the player was overlapping, in which case it
 * stays a trigger until the player leaves.
 */
using UnityEngine;

public class ThemAntiLauncher : MonoBehaviour
{
    bool collidingPlayer;
    private void OnEnable()
    {
        collidingPlayer = false;
        GetComponent<BoxCollider>().isTrigger = true;
        // Invoke looks the method up by name, so renaming CheckColliding silently breaks it.
        Invoke("CheckColliding", 0.25f);
    }

    void CheckColliding()
    {
        if (collidingPlayer == false)
        {
            GetComponent<BoxCollider>().isTrigger = false;
        }
    }

    /// <summary>
    /// Trigger callbacks fire only while isTrigger is on, so overlap is detected only during the
    /// trigger phase.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject == Player3D.player.gameObject)
        {
            collidingPlayer = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == Player3D.player.gameObject)
        {
            // Once the player leaves, the collider turns solid.
            GetComponent<BoxCollider>().isTrigger = false;
        }
    }
}
