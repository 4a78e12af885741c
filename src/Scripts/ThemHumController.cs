/*
 * Once targetNPC's dialogue index reaches 19, eases this audio toward louder and higher settings
 * in step with progress through the remaining lines.
 */
using UnityEngine;

public class ThemHumController : MonoBehaviour
{
    [SerializeField]
    NPC targetNPC;

    void Update()
    {
        if (targetNPC.GetCurrentIndex() >= 19)
        {
            // With 29 lines and index 24, progress is 5/10, giving targets of 0.06 volume and 1.5
            // pitch; each value moves at most 0.25 per second.
            GetComponent<AudioSource>().volume = Mathf.MoveTowards(GetComponent<AudioSource>().volume, Mathf.Lerp(0f, 0.12f, (targetNPC.GetCurrentIndex() - 19f) / ((float)targetNPC.GetDialogue().Count - 19f)), Time.deltaTime * 0.25f);
            GetComponent<AudioSource>().pitch = Mathf.MoveTowards(GetComponent<AudioSource>().pitch, Mathf.Lerp(1f, 2f, (targetNPC.GetCurrentIndex() - 19f) / ((float)targetNPC.GetDialogue().Count - 19f)), Time.deltaTime * 0.25f);
        }
    }
}
