/*
 * Counts waitTime down from scene start and, at zero, breaks the dog once: the companion gets
 * forceOverride, barks, loses its collider and sprite, and dogSplitter turns on. Start also brings
 * back a disabled companion at forceDogPosition and turns pausing off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SnoodleCaveLeverController : MonoBehaviour {

    private bool dogBroke = false;

    [SerializeField] private float waitTime = 17.5f;
    [SerializeField] private GameObject dogSplitter;
    [SerializeField] private Vector3 forceDogPosition;

    // Use this for initialization
    void Start() {

        // Both saved keys are cleared, so the restore happens only for the load that set the flag.
        if (ZPlayerPrefs.GetInt("DogDisabled", 0) == 1) {
            ZPlayerPrefs.DeleteKey("DogDisabled");
            ZPlayerPrefs.DeleteKey("DogWaiting");
            CompanionFollower.follower.gameObject.SetActive(true);
            CompanionFollower.follower.transform.localPosition = forceDogPosition;
        }

            PauseController_2D.canPause = false;
    }

    // Update is called once per frame
    void Update() {
        if (dogBroke == false) {

            // waitTime itself is used up, so the Inspector value is the delay; dogBroke limits
            // BreakDog to a single call.
            waitTime = waitTime - Time.deltaTime;
            if (waitTime <= 0f) {

                BreakDog();
            }
        }
    }

    private void BreakDog() {

        dogBroke = true;
        CompanionFollower.follower.GetComponent<NPC>().forceOverride = true;
        CompanionFollower.follower.GetComponent<Animator>().SetTrigger("bark");
        CompanionFollower.follower.GetComponent<BoxCollider>().enabled = false;
        CompanionFollower.follower.GetComponent<SpriteRenderer>().enabled = false;
        dogSplitter.SetActive(true);
    }
}
