/*
 * Plays a drum hit and spawns a musical note above the drum each time the event runs.
 */
using UnityEngine;

public class Event_Drum : NPC_Event
{
    private static int DRUM_COUNT = 0;

    [SerializeField]
    private GameObject musicalNote;

    [SerializeField]
    private AudioClip drumSound;

    public override void DoEvent() {
        Hit();
        EndEvent();
    }

    public void Hit() {
        GetComponent<AudioSource>().PlayOneShot(drumSound);
        GameObject note = Instantiate(musicalNote, transform);
        note.transform.localPosition = new Vector3(0f, 1.15f, 1f);

        // The count is static, so hits on every drum add up, and the equality test fires the
        // unlock once, at the twentieth hit.
        DRUM_COUNT++;
        if(DRUM_COUNT == 20) {
            SteamAchievementUnlock.UnlockAchievement(SteamAchievementUnlock.Achievement.YOURE_SO_TALENTED);
        }
    }
}
