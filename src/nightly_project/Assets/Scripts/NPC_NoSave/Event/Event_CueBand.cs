/*
 * Plays a timed band performance. DoEvent starts it once by setting the countdown and giving each
 * of four members a random note delay. It also switches the music and runs the first Play step,
 * after which Update calls Play every frame until musicTime runs out. Each step animates every
 * member whose initiated flag is false and, for all but Sa, spawns notes on that member's own
 * timer. At the end, members go idle, the north music returns and the event ends.
 */
using UnityEngine;

public class Event_CueBand : NPC_Event
{
    [SerializeField]
    private float musicTime;
    private float currentTime;
    private bool isPlaying;
    [SerializeField]
    private NPC Vi, Jo, De, Bra, Sa;
    private float viNoteTimer, joNoteTimer, deNoteTimer, braNoteTimer;
    [SerializeField]
    private GameObject musicalNote;

    [SerializeField]
    private AudioClip northMusic;

    [SerializeField]
    private GameObject drum;

    [SerializeField]
    private AudioClip musicClip;

    [SerializeField]
    private bool isCutscene = true;
    private bool momentCaptured;
    public override void DoEvent()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            currentTime = musicTime;
            viNoteTimer = getRandom();
            joNoteTimer = getRandom();
            deNoteTimer = getRandom();
            braNoteTimer = getRandom();

            MusicController.ChangeMusic(musicClip, false, 0.25f, true, 0.15f);

            Play();
        }

        // Outside a cutscene the dialogue carries on while the band plays; in one it waits for the
        // music, and the memory capture is scheduled 2.5 s in.
        if(!isCutscene)
        {
            EndEvent();
        }
        else
        {
            Invoke("CaptureMoment", 2.5f);
        }
    }

    void Update()
    {
        if(isPlaying)
        {
            Play();
        }
    }

    void CaptureMoment()
    {
        MemoryManager.CaptureMemory(MemoryManager.MemoryID.DejoBravisaQuest);
    }

    

    void Play()
    {
        currentTime -= Time.deltaTime;
        // Play triggers are reset before the idle ones are set, so no pending play trigger is left
        // on any member.
        if (currentTime <= 0)
        {
            Vi.GetComponent<Animator>().ResetTrigger("vi_play");
            Jo.GetComponent<Animator>().ResetTrigger("jo_play");
            De.GetComponent<Animator>().ResetTrigger("de_play");
            Bra.GetComponent<Animator>().ResetTrigger("bra_play");
            Sa.GetComponent<Animator>().ResetTrigger("sa_play");

            if (!Vi.initiated)
            {
                Vi.GetComponent<Animator>().SetTrigger("vi_idle");
            }
            if (!Jo.initiated)
            {
                Jo.GetComponent<Animator>().SetTrigger("jo_idle");
            }
            if (!De.initiated)
            {
                De.GetComponent<Animator>().SetTrigger("de_idle");
            }
            if (!Bra.initiated)
            {
                Bra.GetComponent<Animator>().SetTrigger("bra_idle");
            }
            if (!Sa.initiated)
            {
                Sa.GetComponent<Animator>().SetTrigger("sa_idle");
            }

            isPlaying = false;
            MusicController.ChangeMusic(northMusic, false, 0.15f, false, 0.15f);
            EndEvent();

            return;
        }

        // Only in a cutscene does Space hit the drum during the song.
        if(isCutscene && Input.GetKeyDown(KeyCode.Space))
        {
            drum.GetComponent<Event_Drum>().Hit();
        }

        if (!Vi.initiated)
        {
            Vi.GetComponent<Animator>().SetTrigger("vi_play");
            viNoteTimer -= Time.deltaTime;
            // Each member's timer runs on its own; with delays of 0.25 to 1.25 s a member spawns
            // roughly one note every 0.75 s, about 13 over a 10 s song.
            if (viNoteTimer <= 0)
            {
                SummonNote(Vi.gameObject);
                viNoteTimer = getRandom();
            }
        }
        if (!Jo.initiated)
        {
            Jo.GetComponent<Animator>().SetTrigger("jo_play");
            joNoteTimer -= Time.deltaTime;
            if (joNoteTimer <= 0)
            {
                SummonNote(Jo.gameObject);
                joNoteTimer = getRandom();
            }
        }
        if (!De.initiated)
        {
            De.GetComponent<Animator>().SetTrigger("de_play");
            deNoteTimer -= Time.deltaTime;
            if (deNoteTimer <= 0)
            {
                SummonNote(De.gameObject);
                deNoteTimer = getRandom();
            }
        }
        if (!Bra.initiated)
        {
            Bra.GetComponent<Animator>().SetTrigger("bra_play");
            braNoteTimer -= Time.deltaTime;
            if (braNoteTimer <= 0)
            {
                SummonNote(Bra.gameObject);
                braNoteTimer = getRandom();
            }
        }
        if (!Sa.initiated)
        {
            Sa.GetComponent<Animator>().SetTrigger("sa_play");
        }
    }

    private void SummonNote(GameObject member)
    {
        // Parented to the member and placed 0.5 above it at local z 1, so the note follows the
        // member.
        GameObject note = Instantiate(musicalNote, member.transform);
        note.transform.localPosition = new Vector3(0, 0.5f, 1);
    }

    private float getRandom()
    {
        // The float overload includes both ends, so delays fall in 0.25 to 1.25 s.
        return Random.Range(0.25f, 1.25f);
    }
}
