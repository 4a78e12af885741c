/*
 * Sets up the stabbing scene and grows a puddle sprite in steps. Start clears the sprite, locks
 * pausing, hides followDog, swaps the music and lowers its pitch to 0.4, and hides PartyManager
 * children 1 and 2 after 0.15 s. Each Spill raises the target frame by ten and restarts a 0.25 s
 * delay. After that delay, Update eases a fractional index toward the target and shows the frame
 * at its truncated value.
 */
using UnityEngine;

public class CompanionPuddle : MonoBehaviour{

    [SerializeField] Sprite[] puddleSprites;

    float currentIndex, nextIndex;
    [SerializeField] float changeSpeed = 1.25f;

    bool spilling;

    float canSpillTimer = 0.25f;

    [SerializeField] GameObject followDog;

    void Start() {
        currentIndex = 0;
        nextIndex = 10;

        GetComponent<SpriteRenderer>().sprite = null;

        PauseController_2D.LockPause();

        followDog.gameObject.SetActive(false);

        Invoke("DisablePartyMembers", 0.15f);

        MusicController.ChangeMusic(null, true, 0, true, 0.15f);

        MusicController.controller.GetComponent<AudioSource>().pitch = 0.4f;

    }

    void DisablePartyMembers(){
        PartyManager.manager.transform.GetChild(1).gameObject.SetActive(false);
        PartyManager.manager.transform.GetChild(2).gameObject.SetActive(false);
    }

    void Update() {

        if (canSpillTimer > 0) {
            canSpillTimer -= Time.deltaTime;
        }

        if (canSpillTimer <= 0 && spilling) {
            GetComponent<SpriteRenderer>().sprite = puddleSprites[(int)currentIndex];
            // Lerp moves a share of the remaining gap each frame, so the index approaches
            // nextIndex without quite reaching it. At 60 fps that share is about 2%.
            currentIndex = Mathf.Lerp(currentIndex, nextIndex, Time.deltaTime * changeSpeed);
        }

    }

    public void Spill() {

        spilling = true;

        // When fewer than ten frames lie ahead, the target is left unchanged, so nextIndex stays
        // below the array length.
        if (currentIndex + 10 < puddleSprites.Length) {
            canSpillTimer = 0.25f;
            nextIndex = currentIndex + 10;
        }

    }

}
