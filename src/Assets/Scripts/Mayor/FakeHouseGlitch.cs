/*
 * Keeps a house object ahead of the player when they walk steadily in one direction and outrun it,
 * and later releases the buddy NPC. Walk tracks how long a single direction has been held. After
 * walkTime seconds, SpawnHouse runs every frame and moves the house once the player is farther
 * than maxRespawnDistance. When the player first comes within half that distance, a timer starts.
 * When it runs out, ReleaseBuddy undoes FakeHouseLayerUpdater's sprite sorting and starts the
 * buddy's dialogue.
 */
using UnityEngine;

public class FakeHouseGlitch : MonoBehaviour {
    enum SpawnDir {
        Left = 0,
        Right = 1,
        Up = 2,
        Down = 3,
    }

    bool walking;
    bool canSpawn;
    SpawnDir curDir;
    /// <summary>
    /// Seconds the current direction has been held. Releasing all keys leaves both this and curDir
    /// unchanged.
    /// </summary>
    float walkTimer;
    float walkTime = 4f;

    bool buddyWaiting;
    float buddyTimer = 25f;
    float safetyTimer = 80f;

    [SerializeField] GameObject fakeBox;
    [SerializeField] FakeHouseLayerUpdater layerUpdater;
    bool canCountdown;

    [SerializeField] NPC buddyNPC;
    [SerializeField] float maxRespawnDistance;

    // Use this for initialization
    void Start() {
        canCountdown = false;
        walking = true;
        canSpawn = false;
    }

    // Update is called once per frame
    void Update() {
        if (fakeBox.activeInHierarchy) {
            canCountdown = true;
        }

        if (walking) {
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) {
                Walk(SpawnDir.Up);
            } else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) {
                Walk(SpawnDir.Down);
            } else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
                Walk(SpawnDir.Left);
            } else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
                Walk(SpawnDir.Right);
            }

            if (walkTimer >= walkTime) {
                // canSpawn is never reset, so from here on the house's distance is checked every
                // frame.
                canSpawn = true;
            }
        }

        if (canSpawn) {
            SpawnHouse();
        }

        if (Vector3.Distance(Player2_5D.player.transform.position, transform.position) < maxRespawnDistance / 2f) {
            // buddyWaiting latches true and is not cleared if the player moves away again.
            buddyWaiting = true;
        }

        // If fakeBox has never been active, release waits for the 80-second safetyTimer. Once
        // fakeBox has been active, the 25-second buddyTimer is used instead, and only while
        // safetyTimer has not already run out.
        if (buddyWaiting && !canCountdown) {
            safetyTimer -= Time.deltaTime;
            if (safetyTimer <= 0 && !buddyNPC.initiated) {
                ReleaseBuddy();
            }
        }

        if (buddyWaiting && canCountdown && safetyTimer > 0) {
            buddyTimer -= Time.deltaTime;
            if (buddyTimer <= 0 && !buddyNPC.initiated) {
                ReleaseBuddy();
            }
        }
    }

    void Walk(SpawnDir dir) {
        if (curDir != dir) {
            walkTimer = 0;
        }
        walkTimer += Time.deltaTime;
        curDir = dir;
    }

    void ReleaseBuddy() {
        // Disabling the updater first stops it from overwriting the sorting values set on the next
        // lines.
        layerUpdater.enabled = false;
        SpriteRenderer playerSprite = Player2_5D.player.transform.GetChild(1).GetComponent<SpriteRenderer>();
        playerSprite.sortingLayerName = "Default";
        playerSprite.sortingOrder = 0;
        playerSprite.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
        PartyManager.EnableUI();
        buddyNPC.InitiateDialouge(false, true);
        Camera.main.backgroundColor = EnvironmentSpriteFactory.GetCameraColor();
    }

    void SpawnHouse() {
        if (Vector3.Distance(Player2_5D.player.transform.position, transform.position) > maxRespawnDistance) {
            Vector3 playerPos = Player2_5D.player.transform.position;
            float x = 0;
            float z = 0;
            // Example: a player at x 40 walking Right puts the house at x 55 with the same z. Up
            // uses a larger offset of 18.5 on z, and the house keeps its own y in every case.
            switch (curDir) {
                case SpawnDir.Right:
                    x = playerPos.x + 15f;
                    z = playerPos.z;
                    break;
                case SpawnDir.Left:
                    x = playerPos.x - 15f;
                    z = playerPos.z;
                    break;
                case SpawnDir.Up:
                    x = playerPos.x;
                    z = playerPos.z + 18.5f;
                    break;
                case SpawnDir.Down:
                    x = playerPos.x;
                    z = playerPos.z - 15f;
                    break;
            }
            transform.position = new Vector3(x, transform.position.y, z);
        }
    }
}
