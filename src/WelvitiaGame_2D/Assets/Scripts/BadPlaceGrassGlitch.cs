/*
 * Plays a glitch sound in step with the music and, every 0.2 s, moves each glitch sprite onto a
 * randomly chosen grass tile.
 */
using UnityEngine;

// Applies grass glitch audio effect and handles small time updates to visual animation controller for BadPlace_Part_2 cutscene
public class BadPlaceGrassGlitch : MonoBehaviour
{
    [SerializeField]
    private Transform glitchParent;
    [SerializeField]
    private Transform grassParent;
    [SerializeField]
    private float updateTimer = 0.2f;

    private void OnEnable()
    {
        transform.position = Player2D.player.transform.position;
        // Starts at the music's current playback time, so the two tracks line up.
        GetComponent<AudioSource>().time = MusicController.controller.GetComponent<AudioSource>().time;
        GetComponent<AudioSource>().volume = SoundVolumeManager.MusicVolume;
    }

    private void Update()
    {
        updateTimer -= Time.deltaTime;
        if(updateTimer <= 0)
        {
            UpdateGlitches();
            // The serialized value sets only the first wait; every later wait is 0.2 s.
            updateTimer = 0.2f;
        }
    }

    private void UpdateGlitches()
    {
        foreach(Transform t in glitchParent)
        {
            // Picks a grass child independently for each glitch child, so several glitches can
            // land on the same tile.
            t.transform.position = grassParent.GetChild(UnityEngine.Random.Range(0, grassParent.childCount-1)).transform.position;
        }
    }
}
