/*
 * Start reloads the player's health and pauses the music when the saved fight flag is 1. Each
 * enable closes the door NPCs' dialogue and resets the camera background 0.15 s later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PostDoorColorFixer : MonoBehaviour {

    [SerializeField] private NPC[] doorNPCs;

	// Use this for initialization
	void Start () {

        Player2_5D.player.GetComponent<PartyMember>().LoadHealth();

        if (ZPlayerPrefs.GetInt("SnoodlewonkerFight2", 0) == 1) {

            MusicController.controller.GetComponent<AudioSource>().Pause();

        }
    }

    void OnEnable() {

        // Invoke finds the method by its name string, so renaming FixCamera breaks this without an
        // error.
        Invoke("FixCamera", 0.15f);

        if (doorNPCs != null) {

            foreach (NPC n in doorNPCs) {

                n.EndDialogue();
            }
        }

    }

    private void FixCamera() {

        Camera.main.backgroundColor = EnvironmentSpriteFactory.GetCameraColor();

    }
}
