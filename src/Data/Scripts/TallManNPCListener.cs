/*
 * Makes this NPC's message box follow another NPC's dialogue. Start neutralises its own messages.
 * While this NPC is initiated, Update swaps in reversed music once, re-reads its own message
 * whenever the target's index moves, and closes its box when the target finishes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TallManNPCListener : MonoBehaviour {

    [SerializeField] private NPC targetNPC;
    [SerializeField] private AudioSource humSrc;
    [SerializeField] private AudioClip music;

    private int currentIndex;

    private bool hidingMusic;
    private bool swapped;

	// Use this for initialization
	void Start () {

        currentIndex = targetNPC.GetCurrentIndex();

        // Messages that have events become empty "PAUSE" entries with no event. Every message
        // reads almost instantly and then waits 99999 s, so progress comes from Update setting
        // currentMessage and calling Read.
        foreach(NPCMessage m in GetComponent<NPC>().GetDialogue()) {

            if(m.eventToPerform != null) {

                m.eventToPerform = null;
                m.text = "PAUSE";
                m.isEmpty = true;

            }

            m.isBuddy = false;
            m.readSpeed = 0.01f;
            m.postPauseTime = 99999f;
        }
	}
	
	// Update is called once per frame
	void Update () {

        if (hidingMusic == true) {

            // Music pitch climbs from -0.75 to 1 at 0.1 per second, which takes about 17.5 s.
            humSrc.volume = humSrc.volume - (Time.deltaTime * 0.25f);
            MusicController.ChangeMusic(null, true, 0f, false, 0.1f);
            MusicController.controller.GetComponent<AudioSource>().pitch = Mathf.MoveTowards(MusicController.controller.GetComponent<AudioSource>().pitch, 1f, Time.deltaTime * 0.1f);

        }

        if (GetComponent<NPC>().initiated == true) {

            if (swapped == false) {
                MusicController.ChangeMusic(music, false, 1f, false, 1.5f);
                // A negative pitch plays the clip backwards.
                MusicController.controller.GetComponent<AudioSource>().pitch = -0.75f;

                humSrc.volume = 0.4f;
                humSrc.pitch = humSrc.pitch + 0.5f;

                swapped = true;
            }

            if(currentIndex != targetNPC.GetCurrentIndex()) {

                // currentIndex still holds the old value here, so these checks fire when the
                // target moves past message 22 or 23.
                if(currentIndex == 22) {

                    humSrc.volume = 0.8f;
                }

                if(currentIndex == 23) {

                    hidingMusic = true;
                }

                currentIndex = targetNPC.GetCurrentIndex();
                // The box is set to one less than the target's index before Read.
                GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage = currentIndex - 1;
                GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().Read();
            }

            if(targetNPC.initiated == false) {

                GetComponent<NPC>().initiated = false;
                GetComponent<NPC>().MessageBoxObject.gameObject.SetActive(false);
            }
        }
	}
}
