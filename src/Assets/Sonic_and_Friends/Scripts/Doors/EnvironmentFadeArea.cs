/*
 * Trigger volume that registers itself and its alpha with an EnvironmentFader while the player is
 * inside. It also keeps a list of SpriteRenderers from Environment- or Door-tagged objects
 * overlapping it, which the fader can read through GetAreaSprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentFadeArea : MonoBehaviour
{
    [SerializeField] private EnvironmentFader environmentFader;
    [SerializeField] private List<SpriteRenderer> areaSprites;
    [SerializeField] private float alpha;

    /// <summary>
    /// When set, entering objects are not added, so only the Inspector list is used; exits still
    /// remove matching renderers.
    /// </summary>
    [SerializeField] private bool specificOnly;

    private void Start()
    {
        if(areaSprites == null)
        {
            areaSprites = new List<SpriteRenderer>();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            environmentFader.AddFadeArea(this, alpha);
        }
        if (!specificOnly)
        {
            if (other.gameObject.tag == "Environment" || other.gameObject.tag == "Door")
            {
                // An object entering twice is listed twice, and Remove on exit drops only one
                // entry.
                areaSprites.Add(other.gameObject.GetComponent<SpriteRenderer>());
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            environmentFader.RemoveFadeArea(this);
        }

        if (other.gameObject.tag == "Environment" || other.gameObject.tag == "Door")
        {
            areaSprites.Remove(other.gameObject.GetComponent<SpriteRenderer>());
        }
    }

    public List<SpriteRenderer> GetAreaSprites()
    {
        return areaSprites;
    }
}
