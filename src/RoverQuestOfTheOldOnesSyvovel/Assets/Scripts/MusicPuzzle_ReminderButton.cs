/*
 * A press plays noteOrder back as a melody: the first note at once, then one every 0.4 s from
 * Update, with the player frozen until the last note. Each value in noteOrder is an index into
 * notes.
 */
using UnityEngine;

public class MusicPuzzle_ReminderButton : ButtonClicker {
    float noteTimer = 0.5f;
    int curNoteIndex;
    bool playingNotes;
    [SerializeField]
    AudioClip[] notes;
    int[] noteOrder;
    private void Start()
    {
        // The array is a reference to the controller's noteOrder and is read once at Start.
        noteOrder = transform.parent.GetComponent<MusicPuzzleController>().noteOrder;
    }
    private void Update()
    {
        if (playingNotes)
        {
            noteTimer -= Time.deltaTime;
            if (noteTimer <= 0)
            {
                GetComponent<AudioSource>().PlayOneShot(notes[noteOrder[curNoteIndex]]);
                curNoteIndex++;
                noteTimer = 0.4f;
                // For example, with 4 notes the first plays on the press and the rest at 0.4, 0.8
                // and 1.2 s, and the player is unfrozen after the fourth.
                if (curNoteIndex >= noteOrder.Length)
                {
                    playingNotes = false;
                    Player2_5D.player.UnfreezePlayer();
                }
            }
        }
        UpdateButton();
    }
    /// <summary>
    /// This plays the same melody as a press but does not freeze the player.
    /// </summary>
    public void Play()
    {
        curNoteIndex = 0;
        GetComponent<AudioSource>().PlayOneShot(notes[noteOrder[curNoteIndex]]);
        curNoteIndex++;
        noteTimer = 0.4f;
        playingNotes = true;
    }
    protected override void PerformPressEvent()
    {
        Player2_5D.player.FreezePlayer();
        curNoteIndex = 0;
        GetComponent<AudioSource>().PlayOneShot(notes[noteOrder[curNoteIndex]]);
        curNoteIndex++;
        noteTimer = 0.4f;
        playingNotes = true;
        base.PerformPressEvent();
    }
}
