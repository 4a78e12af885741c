/*
 * Ticking update sets blackAndWhite to true on each EnvironmentSpriteGrabber returned by
 * FindObjectsOfType whose object is active in the hierarchy; the flag clears itself, so this runs
 * once per tick.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EnvironmentGrabberAdder : MonoBehaviour
{

    [SerializeField] private Sprite targetSprite;
    [SerializeField] private bool update;
    [SerializeField] private bool remove;

    private void Update()
    {
        if (update)
        {
            update = false;
            EnvironmentSpriteGrabber[] roofs = GameObject.FindObjectsOfType<EnvironmentSpriteGrabber>();

            foreach (EnvironmentSpriteGrabber roof in roofs)
            {
                if (roof.gameObject.activeInHierarchy)
                    roof.blackAndWhite = true;
            }
        }
    }
}
