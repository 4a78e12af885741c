/*
 * On start, if the saved BadEndingSave flag is 1, sets the music controller's audio pitch to
 * -0.25.
 */
using UnityEngine;

public class BadEndingPitchFixer : MonoBehaviour
{
    void Start()
    {
        if (ZPlayerPrefs.GetInt("BadEndingSave") == 1)
            MusicController.controller.GetComponent<AudioSource>().pitch = -0.25f;
    }
}
