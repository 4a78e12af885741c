/*
 * On a press, this plays its clip and sends its buttonID to the MusicPuzzleController on its
 * parent. At Start it sets its volume to the music volume.
 */
using UnityEngine;

public class MusicPuzzle_NoteButton : ButtonClicker {
    [SerializeField]
    int buttonID;
    [SerializeField]
    AudioClip buttonClip;
    void Start()
    {
        GetComponent<AudioSource>().volume = SoundVolumeManager.MusicVolume;
    }
    protected override void PerformPressEvent()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonClip);
        transform.parent.GetComponent<MusicPuzzleController>().UpdatePuzzle(buttonID);
        base.PerformPressEvent();
    }
}
