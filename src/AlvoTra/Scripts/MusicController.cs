/*
 * Plays one background clip through this object's AudioSource and switches clips with a fade.
 * ChangeMusic only records the request in static fields. Update then carries it out frame by
 * frame: it lowers the volume to zero, swaps and restarts the clip, and raises the volume until it
 * reaches the target. Between changes, Update keeps the volume matched to the music volume
 * setting.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so if several instances exist, the last one to wake is the one other scripts
    /// reach.
    /// </summary>
    public static MusicController controller;

    [SerializeField] private AudioClip startClip;

    /// <summary>
    /// The request state is static so ChangeMusic can be called without an instance, but only the
    /// instance's Update acts on it.
    /// </summary>
    private static bool isChanging;
    private static bool isDecreasingVolume;
    private static AudioClip targetSong;
    private static bool isInstant;
    private static float targetVolume;
    private static float changeSpeed;

    public bool canChange = true;
    [SerializeField] private float startVolume = 0.35f;
    public bool disableVolume = false;

    // Use this for initialization
    private void Awake() {
        controller = this;
        isChanging = true;
    }

    private void Start() {
        if (startClip != null) {
            ChangeMusic(startClip, false, startVolume);
        }
    }

    private void Update() {
        if (!canChange) {
            return;
        }
        // Skipped while a fade runs so the setting does not overwrite the fade in progress.
        if (!isChanging && !disableVolume) {
            GetComponent<AudioSource>().volume = SoundVolumeManager.MusicVolume;
        }

        if (isChanging) {
            if (isDecreasingVolume) {
                if (isInstant) {
                    GetComponent<AudioSource>().volume = 0f;
                } else {
                    // At the default speed of 0.15 per second, a volume of 0.35 takes about 2.3
                    // seconds to reach zero; at 0.75 it takes about half a second.
                    GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume - Time.deltaTime * changeSpeed;
                }
                // Once silent, the clip is rewound and stopped. With a null target, as after an
                // isSilence request, nothing new plays and the rise phase runs on a stopped
                // source.
                if (GetComponent<AudioSource>().volume <= 0f) {
                    GetComponent<AudioSource>().time = 0f;
                    isDecreasingVolume = false;
                    GetComponent<AudioSource>().Stop();
                    if (!(targetSong == null)) {
                        GetComponent<AudioSource>().clip = targetSong;
                        GetComponent<AudioSource>().Play();
                    }
                }
            } else {
                if (isInstant) {
                    GetComponent<AudioSource>().time = 0f;
                    GetComponent<AudioSource>().volume = targetVolume;
                } else {
                    GetComponent<AudioSource>().volume += Time.deltaTime * changeSpeed;
                }
                // Reaching the target ends the change, and volume goes back to following the
                // setting.
                if (GetComponent<AudioSource>().volume >= targetVolume) {
                    isChanging = false;
                }
            }
        }
    }

    public static void ChangeMusic(AudioClip targetMusic, bool isSilence, float targetVol = 0.35f, bool instant = false, float cSpeed = 0.15f) {
        // Repeated calls for the clip already requested return here, so callers that fire every
        // frame do not restart the fade.
        if (targetSong == targetMusic) {
            return;
        }
        if (isSilence) {
            targetSong = null;
        } else {
            targetSong = targetMusic;
        }
        changeSpeed = cSpeed;
        isInstant = instant;
        isChanging = true;
        targetVol = SoundVolumeManager.MusicVolume;
        targetVolume = targetVol;
        isDecreasingVolume = true;
    }
}
