/*
 * Sets up a tunnel scene from save flags and the player's position. Start and OnEnable read
 * ZPlayerPrefs to choose which paddle object is shown and whether the dog is present, and they
 * remove the invisible wall once the inventory holds "lantern". Each frame, while the chosen
 * paddle has children and no "foundDog" key exists, volume and camera scan-line jitter rise as the
 * player nears minXPos, and a "Flicker" trigger fires on the player's grandchild at random
 * intervals. Otherwise both effects are zeroed, and warningTime counts down until
 * buddyWarningTrigger is moved onto the player. Update reads paddle and maxDistance, which Start
 * assigns.
 */
using UnityEngine;

public class LeftTunnelController : MonoBehaviour {

    [SerializeField]
    GameObject dog;
    [SerializeField]
    float minXPos;
    /// <summary>
    /// The player's distance from minXPos when Start runs. It is the denominator of the intensity
    /// ratio, so intensity is 0 at the starting spot and reaches its peak at minXPos.
    /// </summary>
    private float maxDistance;
    private float currentIntensity;
    /// <summary>
    /// Seconds left until the next flicker.
    /// </summary>
    private float flickerTimer;

    [SerializeField]
    GameObject invisibleWall;

    [SerializeField]
    GameObject paddle_HasVisitedBoat;

    [SerializeField]
    GameObject paddle_HasNotVisitedBoat;

    [SerializeField]
    GameObject buddyDarknessTrigger;

    [SerializeField]
    GameObject buddyWarningTrigger;

    [SerializeField]
    private float warningTime = 45.0f;

    private GameObject paddle;


    // Start is called before the first frame update
    void Start() {
        // Defaults to the visited-boat paddle, and is swapped for the other paddle when
        // "visitedBoat" is missing or is not 1.
        paddle = paddle_HasVisitedBoat;
        dog.gameObject.name = ZPlayerPrefs.GetString("Player_Animal");
        if (!ZPlayerPrefs.HasKey("visitedBoat") || ZPlayerPrefs.GetInt("visitedBoat") != 1) {
            paddle_HasVisitedBoat.SetActive(false);
            paddle_HasNotVisitedBoat.SetActive(true);
            paddle = paddle_HasNotVisitedBoat;
        }
        // A "foundDog" value of 1 hides both paddles and the dog, even after the paddle choice
        // above.
        if (ZPlayerPrefs.HasKey("foundDog") && ZPlayerPrefs.GetInt("foundDog") == 1) {
            paddle_HasNotVisitedBoat.SetActive(false);
            paddle_HasVisitedBoat.SetActive(false);
            dog.SetActive(false);
        }

        dog.GetComponent<Animator>().SetTrigger("Sleep");
        maxDistance = Mathf.Abs(Player2D.player.transform.position.x - minXPos);
        // This uses the int overload of Random.Range, whose upper bound is exclusive, so the wait
        // is a whole number from 8 to 14 seconds.
        flickerTimer = UnityEngine.Random.Range(8, 15);
        if (Player2DInventory.Inventory.containsItem("lantern")) {
            invisibleWall.SetActive(false);
        }
    }

    private void OnEnable() {
        // Runs on every activation and repeats Start's checks. It also hides both paddles once
        // "paddle" is in the inventory.
        buddyDarknessTrigger.gameObject.SetActive(true);
        dog.GetComponent<Animator>().SetTrigger("Sleep");
        if (Player2DInventory.Inventory.containsItem("lantern")) {
           
            invisibleWall.SetActive(false);
        }
        if (ZPlayerPrefs.HasKey("foundDog") && ZPlayerPrefs.GetInt("foundDog") == 1) {
            paddle_HasNotVisitedBoat.SetActive(false);
            paddle_HasVisitedBoat.SetActive(false);
            dog.SetActive(false);
        }
        if (!ZPlayerPrefs.HasKey("visitedBoat") || ZPlayerPrefs.GetInt("visitedBoat") != 1) {
            paddle_HasVisitedBoat.SetActive(false);
            paddle_HasNotVisitedBoat.SetActive(true);
            paddle = paddle_HasNotVisitedBoat;
        }
        if (Player2DInventory.Inventory.containsItem("paddle")) {
            paddle_HasNotVisitedBoat.SetActive(false);
            paddle_HasVisitedBoat.SetActive(false);
        }
 }

    // Update is called once per frame
    void Update() {
        // Once the DarknessController's first child is active in the hierarchy, the darkness
        // trigger is switched off for good.
        if (DarknessController.darknessController.transform.GetChild(0).gameObject.activeInHierarchy) {
            buddyDarknessTrigger.gameObject.SetActive(false);
        }

        // HasKey is used here, so any stored "foundDog" value, even 0, stops the effects.
        if (paddle.transform.childCount > 0 && !ZPlayerPrefs.HasKey("foundDog")) {
            flickerTimer -= Time.deltaTime;
            if (flickerTimer <= 0) {
                Player2D.player.transform.GetChild(0).GetChild(0).GetComponent<Animator>().SetTrigger("Flicker");
                flickerTimer = UnityEngine.Random.Range(8, 15);
            }
            float dist = Mathf.Abs(Player2D.player.transform.position.x - minXPos);
            // Worked example: with maxDistance 10 and a current distance of 4, volume = (1 - 0.4)
            // * 0.2 = 0.12.
            currentIntensity = (1 - (dist / maxDistance)) * 0.2f;
            GetComponent<AudioSource>().volume = currentIntensity;
            // Jitter uses a 0.35 scale but is written only while it stays below 0.175, which is
            // while the player is less than halfway toward minXPos. Past that point it keeps the
            // last value written.
            currentIntensity = (1 - (dist / maxDistance)) * 0.35f;
            if (currentIntensity < 0.175f) {
                Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = currentIntensity;

            }
        }
        else {
            Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0;
            GetComponent<AudioSource>().volume = 0;

            // The countdown runs only while the chosen paddle is inactive. After it reaches 0, the
            // trigger follows the player every frame.
            if (buddyWarningTrigger != null && !paddle.activeSelf) {
                warningTime -= Time.deltaTime;
                if (warningTime <= 0) {
                    buddyWarningTrigger.transform.position = Player2D.player.transform.position;
                }
            }
        }

        // Runs last, so an active darkness trigger overrides any jitter set above.
        if (buddyDarknessTrigger.gameObject.activeInHierarchy) {
            Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0;
        }

    }
}
