/*
 * Plays the party menu's move, confirm and back clips as one-shots on this object's AudioSource,
 * reached through a static field set in Awake.
 */
using UnityEngine;

public class PartyMenuSoundManager : MonoBehaviour
{
    public static PartyMenuSoundManager manager;

    [SerializeField]
    AudioClip moveSound;
    [SerializeField]
    AudioClip confirmSound;
    [SerializeField]
    AudioClip backSound;

    void Awake()
    {
        // UI volume is applied once, at Awake.
        GetComponent<AudioSource>().volume = SoundVolumeManager.UIVolume;

        manager = this;
    }

    public void PlayMoveSound()
    {
        GetComponent<AudioSource>().PlayOneShot(moveSound);
    }

    public void PlayConfirmSound()
    {
        GetComponent<AudioSource>().PlayOneShot(confirmSound);
    }

    public void PlayBackSound()
    {
        GetComponent<AudioSource>().PlayOneShot(backSound);
    }
}
