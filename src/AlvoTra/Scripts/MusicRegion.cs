/*
 * Switches the background music through MusicController while the player is in this region, fading
 * to the region's clip, or to silence when isNothing is set.
 */
using UnityEngine;

public class MusicRegion : MonoBehaviour {
    public static bool canFade = true;

    [SerializeField] private AudioClip music;
    [SerializeField] private float musicVolume;
    [SerializeField] private bool isNothing;
    [SerializeField] private bool forceActive;
    [SerializeField] private bool forceSmooth;

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag.Equals("Player") && canFade) {
            MusicController.controller.GetComponent<AudioSource>().enabled = true;
            MusicController.ChangeMusic(music, isNothing, musicVolume, false, 0.75f);
        }
    }

    /// <summary>
    /// Runs every physics step while overlapping. forceActive skips the player, fade and battle
    /// checks entirely, and clearing the clip silences the source at once instead of waiting for
    /// the fade.
    /// </summary>
    private void OnTriggerStay(Collider other) {
        if (forceActive || (other.gameObject.tag.Equals("Player") && canFade && !EncounterController.BattleInitiated)) {
            if (isNothing && !forceSmooth) {
                MusicController.controller.GetComponent<AudioSource>().clip = null;
            }
            MusicController.controller.GetComponent<AudioSource>().enabled = true;
            MusicController.ChangeMusic(music, isNothing, musicVolume, false);
        }
    }
}
