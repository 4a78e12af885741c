/*
 * Restores a saved game through one instance that persists across scene loads and sits on the
 * camera. Start claims the static slot and queues one random greeting chain plus the left-off
 * message, with the player and buddy names filled in; shortly after, it moves the player to the
 * saved position. LoadWorld hides the player, loads the saved scene and starts the dialogue. When
 * the dialogue event runs, DoEvent loads the room outside build index 2, shows the player again
 * and unlocks pause.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldLoader_2D : NPC_Event
{
    [SerializeField]
    private List<NpcDialougeChain> possibleResponses;
    [SerializeField]
    private List<NPCMessage> leftOffMessage;

    /// <summary>
    /// This is set by the first Start, and LoadWorld reads it, so that Start must run before any
    /// LoadWorld call.
    /// </summary>
    public static WorldLoader_2D loader;

    private static List<Transform> transformsToEnable;
    private static bool generating;

    public override void DoEvent() {
        if (SceneManager.GetActiveScene().buildIndex != 2) {
            RoomManager.LoadRoom();
            Player2D.player.GetComponent<SpriteRenderer>().enabled = true;
            Player2D.player.gameObject.SetActive(true);
            // Hub and The_North keep their current darkness; other rooms jump to their camera's
            // targetDarkness.
            if (RoomManager.manager != null && !RoomManager.GetRoom().name.Equals("Hub") && !RoomManager.GetRoom().name.Equals("The_North")) {
                DarknessController.darknessController.SetInstantDarkness(RoomManager.GetRoom().GetComponent<CameraController>().targetDarkness);
            }
        }
        transform.GetChild(0).gameObject.SetActive(false);
        PauseController_2D.UnlockPause();
        PauseController_2D.paused = false;
        EndEvent();
    }

    public static void LoadWorld() {
        PauseController_2D.paused = true;
        loader.transform.GetChild(0).gameObject.SetActive(true);
        int sceneID = ZPlayerPrefs.GetInt("SceneID");
        // For scene ID 1 no scene is loaded; only Terminal.terminal is disabled.
        if (sceneID != 1) {
            SceneManager.LoadScene(sceneID);
        }
        else {
            Terminal.terminal.enabled = false;
        }
        Camera.main.GetComponent<Camera2D>().enabled = true;
        Player2D.player.gameObject.SetActive(false);
        loader.transform.position = Camera.main.transform.position;
        loader.GetComponent<NPC>().InitiateDialouge(false, true);
    }

    void Start() {
        if (loader == null) {
            SecureSaveSetup.Unlock();
            PauseController_2D.LockPause();
            loader = this;
            // The greeting chain is queued before the left-off message, so the dialogue plays them
            // in that order.
            GetComponent<NPC>().AddDialouge(possibleResponses[Random.Range(0, possibleResponses.Count)].dialogue);
            GetComponent<NPC>().AddDialouge(leftOffMessage);
            foreach (NPCMessage message in GetComponent<NPC>().GetDialogue()) {
                message.text = message.text.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));
                message.text = message.text.Replace("[BUDDY]", ZPlayerPrefs.GetString("Buddy_Name"));
            }

            StartCoroutine(LateStart(0.1f));
            transformsToEnable = new List<Transform>();
            generating = false;
            DontDestroyOnLoad(gameObject);
        }
        else {
            // Any later copy, such as one in a newly loaded scene, destroys itself, so loader
            // stays the first instance.
            Destroy(gameObject);
        }
    }

    IEnumerator LateStart(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        if (ZPlayerPrefs.HasKey("PlayerPosition")) {
            MonoBehaviour.print("ATTEMPTING PLAYER POSITION PARSE FROM [" + ZPlayerPrefs.GetString("PlayerPosition") + "]");
            float x, y, z;
            // The saved string holds x/y/z, and commas become dots before invariant-culture
            // parsing, so "1,5/2/0" reads as 1.5, 2 and 0. Fewer than three parts throws.
            string[] values = ZPlayerPrefs.GetString("PlayerPosition").Replace(',', '.').Split('/');
            string print = "NUMBERS TO PARSE [";
            foreach (string value in values) {
                print += value + " : ";
            }
            print += "]";
            MonoBehaviour.print(print);
            x = float.Parse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture);
            y = float.Parse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture);
            z = float.Parse(values[2], NumberStyles.Float, CultureInfo.InvariantCulture);
            print = "PLAYER POSITION LOADED [X:" + x + " Y:" + y + "]";
            MonoBehaviour.print(print);//PARSE DATA

            if(Player2D.player != null) {
                // The saved z is parsed, but the player is placed at z 15.
                Player2D.player.transform.position = new Vector3(x, y, 15f);
            }

        }
        // If the fade sprite is fully transparent at this point, the player is hidden again.
        if (LevelFade.fade.GetComponent<SpriteRenderer>().color.a == 0f && Player2D.player != null) {
            Player2D.player.gameObject.SetActive(false);
        }
    }

    void Update() {
        // Tracks the camera every frame, as LoadWorld does once, so the loader's children stay
        // centred on the view.
        transform.position = Camera.main.transform.position;
    }

    public List<NpcDialougeChain> GetWelcomeBackChains() {
        return possibleResponses;
    }

    public List<NPCMessage> GetLeftOffMessage() {
        return leftOffMessage;
    }

    void Localize() {
        LocalizationManager.Localize(ref possibleResponses, 3, "Welcome Back");
        LocalizationManager.Localize(ref leftOffMessage, 3, "Welcome Back", "Left Off Message", 0);
    }

    private float loadTimer = 0.15f;
}
