/*
 * Sets the shared darkness level to targetDarkness on enable or when something enters the trigger,
 * either gradually or at once.
 */
using UnityEngine;

// Sets darkness to target amount when player enters certain areas
public class DarkRegionController : MonoBehaviour
{
    [SerializeField][Range(0,1)]
    private float targetDarkness;
    [SerializeField]
    private bool changeOnEnable;
    [SerializeField]
    private bool instant;

    private void OnEnable()
    {
        if (changeOnEnable)
        {
            if (!instant)
                DarknessController.darknessController.SetDarkness(targetDarkness);
            else
                DarknessController.darknessController.SetInstantDarkness(targetDarkness);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The 2D handler compares against the player object and the 3D one below checks the Player
        // tag; in both, the gradual change applies only to the player.
        if (other.gameObject == Player2D.player.gameObject)
        {
            DarknessController.darknessController.SetDarkness(targetDarkness);
        }

        // The instant change runs for any collider that enters, not only the player.
        if (instant)
            DarknessController.darknessController.SetInstantDarkness(targetDarkness);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            DarknessController.darknessController.SetDarkness(targetDarkness);
        }

        if (instant)
            DarknessController.darknessController.SetInstantDarkness(targetDarkness);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
    }
}
