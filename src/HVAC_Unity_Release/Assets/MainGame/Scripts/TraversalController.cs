/*
 * Sets up a traversal scene. Awake deletes the saved player, dog and companion positions. Start
 * hides the dog if it is disabled, locks pausing, puts the fade object in front of the main
 * camera, sets the boat's InsideBoat animation flag and picks music. A saved TraversalDialouge
 * value selects which child NPC starts talking one second later. A value of 3 also sets darkness
 * to 0.85, shows an object under the player and plays the night ambiance instead of the regular
 * music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TraversalController : MonoBehaviour {

    [SerializeField]
    private GameObject boatObject;

    [SerializeField]
    private GameObject darkness;
    [SerializeField]
    private AudioClip music;
    [SerializeField]
    private AudioClip nightAmbiance;

    [SerializeField]
    private GameObject dog;
    
    void Awake() {
        ZPlayerPrefs.DeleteKey("PlayerPosition");
        ZPlayerPrefs.DeleteKey("DogPosition");
        if (ZPlayerPrefs.HasKey("CompanionPosition")) {
            ZPlayerPrefs.DeleteKey("CompanionPosition");
        }
    }

    // Use this for initialization
    void Start () {
        if (dog != null && ZPlayerPrefs.GetInt("DogDisabled") == 1) {
            dog.gameObject.SetActive(false);
        }
        PauseController_2D.LockPause();
        // Placing the fade object 20 units along the camera's forward direction keeps it in front
        // of the camera.
        LevelFade.fade.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 20;
        if (boatObject != null) {
            boatObject.GetComponent<Animator>().SetBool("InsideBoat", true);
        }
        StartCoroutine(startDialouge());

        if(ZPlayerPrefs.GetInt("TraversalDialouge") == 3) {
            darkness.GetComponent<DarknessController>().SetInstantDarkness(0.85f);
            Player2D.player.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            MusicController.ChangeMusic(nightAmbiance, false, 1f, true, 0.15f);
        }
        else {
            // Only the regular-music branch enables the main camera's AudioSource.
            Camera.main.GetComponent<AudioSource>().enabled = true;
            MusicController.ChangeMusic(music, false, 1f, false, 0.15f);
        }
    }

    IEnumerator startDialouge() {
        // The one-second wait gives the scene time to settle before the dialogue begins.
        yield return new WaitForSeconds(1f);
        // With no saved value, the first child speaks. Otherwise the saved value is the child
        // index, so a value of 2 starts the third child's NPC dialogue.
        if (!ZPlayerPrefs.HasKey("TraversalDialouge")) {
            transform.GetChild(0).GetComponent<NPC>().InitiateDialouge(false, true);
        }
        else {
            transform.GetChild(ZPlayerPrefs.GetInt("TraversalDialouge")).GetComponent<NPC>().InitiateDialouge(false, true);
        }
    }

}
