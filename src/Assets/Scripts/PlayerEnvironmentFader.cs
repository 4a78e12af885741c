/*
 * Forwards the SpriteRenderer of each Environment-tagged object this collider touches to the
 * shared EnvironmentFader, adding it on contact and removing it when contact ends; objects without
 * a SpriteRenderer are skipped.
 */
using UnityEngine;

public class PlayerEnvironmentFader : MonoBehaviour
{
    [SerializeField] EnvironmentFader environmentFader;
    private void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.tag == "Environment" && other.gameObject.GetComponent<SpriteRenderer>() != null)
        {
            environmentFader.AddPlayerFadeable(other.gameObject.GetComponent<SpriteRenderer>());
        }
    }

    private void OnCollisionExit(Collision other)
    {
        if (other.gameObject.tag == "Environment" && other.gameObject.GetComponent<SpriteRenderer>() != null)
        {
            environmentFader.RemovePlayerFadeable(other.gameObject.GetComponent<SpriteRenderer>());

        }
    }
}
