/*
 * Turns a scene to night when the saved "TraversalDialouge" is 3. Start marks the scene as night,
 * sets "Chamber Door_DialougeID" to 2, and mutes the music controller when outside. After a 0.15 s
 * delay, the coroutine deactivates disableOnStart every time. For night it also switches to
 * nightMusic, activates nightTriggers and deactivates disableObjects. Update reapplies 0.9
 * darkness on every frame while it is night.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NightController_2D : MonoBehaviour {
    [SerializeField]
    private GameObject[] nightTriggers;

    [SerializeField]
    private GameObject[] disableObjects;

    [SerializeField]
    private GameObject[] disableOnStart;

    [SerializeField]
    private AudioClip nightMusic;

    [SerializeField]
    GameObject outsideObject;

    private bool isNight;

    // Start is called before the first frame update
    void Start() {

        // Unlocking happens before any ZPlayerPrefs read in this method.
        SecureSaveSetup.Unlock();


        if (ZPlayerPrefs.GetInt("TraversalDialouge") == 3) {
            isNight = true;
            ZPlayerPrefs.SetInt("Chamber Door_DialougeID", 2);
            // A missing outsideObject counts as being outside.
            if (outsideObject == null || outsideObject.activeInHierarchy) {
                MusicController.controller.GetComponent<AudioSource>().volume = 0;
                MusicRegion.canFade = false;
                
            }
        }

        StartCoroutine(LateStart(0.15f));

    }

    // Update is called once per frame
    void Update() {
        if (isNight) {
            // Reapplied every frame, so darkness stays at 0.9 even if something else changes it.
            Player2D.player.transform.GetChild(0).GetComponent<DarknessController>().SetInstantDarkness(0.9f);
        }
    }

    IEnumerator LateStart(float waitTime) {
        yield return new WaitForSeconds(waitTime);

        // Runs whether or not it is night.
        foreach (GameObject n in disableOnStart) {
            n.SetActive(false);
        }

        if (ZPlayerPrefs.GetInt("TraversalDialouge") == 3) {
            if (outsideObject == null || outsideObject.activeInHierarchy) {
                MusicController.controller.GetComponent<AudioSource>().enabled = true;
                
                MusicController.ChangeMusic(nightMusic, false, 1, false, .15f);
            }
           
            Player2D.player.transform.GetChild(0).GetComponent<DarknessController>().SetInstantDarkness(0.9f);
            foreach (GameObject n in nightTriggers) {
                n.SetActive(true);
            }

            foreach (GameObject t in disableObjects) {
                t.SetActive(false);
            }
        }
    }

}
