/*
 * Plays a one-shot clip, optionally at a lower volume the farther the player is, relative to the
 * distance measured at Start.
 */
using UnityEngine;

public class SoundPlay : MonoBehaviour {
    [SerializeField] private AudioClip clip;
    private float startDist;
    [SerializeField] private bool usePlayerDistance = false;
    // Use this for initialization
    void Start () {
		if(usePlayerDistance)
        {
            startDist = Vector3.Distance(transform.position, Player2D.player.transform.position);
        }
	}

    public void PlaySound()
    {
        if (usePlayerDistance)
        {
            float newDist = Vector3.Distance(transform.position, Player2D.player.transform.position);
            // Lerp clamps its fraction to 0..1, so volume is full at zero distance and zero at or
            // beyond the starting distance. With a general volume of 1 and a start distance of 10,
            // a distance of 5 gives 0.5.
            GetComponent<AudioSource>().volume = SoundVolumeManager.GENERAL_VOLUME - Mathf.Lerp(0f, SoundVolumeManager.GENERAL_VOLUME, newDist / startDist);
        }
        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().PlayOneShot(clip);
    }
}
