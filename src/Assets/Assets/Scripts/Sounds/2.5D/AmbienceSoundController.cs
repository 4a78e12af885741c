/*
 * Fades a looping AudioSource in from silence on each enable at 1.75 volume per second, then holds
 * it at SoundVolumeManager.AmbienceVolume; a target of 0.7 takes 0.4 seconds. The static Paused
 * flag mutes every instance, and the fade restarts from zero once it clears.
 */
using UnityEngine;

public class AmbienceSoundController : MonoBehaviour
{
    public static bool Paused = false;

    private void OnEnable()
    {
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().volume = 0;
    }

    private void Update()
    {
        if(GetComponent<AudioSource>().volume < SoundVolumeManager.AmbienceVolume)
        {
            GetComponent<AudioSource>().volume += 1.75f * Time.deltaTime;
        }
        else
        {
            GetComponent<AudioSource>().volume = SoundVolumeManager.AmbienceVolume;
        }

        if(Paused)
        {
            GetComponent<AudioSource>().volume = 0;
        }
    }
}
