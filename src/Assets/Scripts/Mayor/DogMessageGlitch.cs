/*
 * Plays a scripted run of popup dialogue boxes that escalates into a staged crash and quit. Start
 * spawns the box for the first entry in dogMessageEvents and freezes the player. Update spawns
 * each later entry once the previous entry's pauseAfter has elapsed, and raises the camera's
 * scan-line jitter and a child audio volume with the share of entries shown. After the last entry,
 * Freeze disables every spawned box, and about four seconds later Crash saves, shows blocking
 * system dialogs and quits. The glitches list is how Freeze reaches each box that SpawnBox
 * created.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Windows.Forms;

public class DogMessageGlitch : MonoBehaviour {

    [SerializeField] GameObject dogReaderPrefab;
    [SerializeField] GameObject screenBreaker;
    /// <summary>
    /// Set from outside. Until it is true, Update only adjusts the jitter, so no further boxes
    /// spawn and the crash countdown never runs.
    /// </summary>
    public bool canSpawn;

    [SerializeField] float minCameraXOffset;
    [SerializeField] float maxCameraXOffset;

    [SerializeField] float minCameraYOffset;
    [SerializeField] float maxCameraYOffset;

    [SerializeField] Transform narratorBoxTransform;

    [SerializeField] DogMessageEvent[] dogMessageEvents;

    List<DogGlitchMessageController> glitches;

    /// <summary>
    /// Index of the next entry to spawn. Start spawns one entry and increments it, so if it begins
    /// at 0 it is 1 afterwards.
    /// </summary>
    public int curIndex; 
    float curDelay;

    float crashDelay = 4f;

    bool isFrozen;

    [SerializeField] GameObject blackScreen;

    // Use this for initialization
    void Start() {
        glitches = new List<DogGlitchMessageController>();
        PartyManager.DisableUI();
        curDelay = dogMessageEvents[curIndex].pauseAfter;
        // SpawnBox reads curIndex, so incrementing it only afterwards is what makes this the box
        // treated as first.
        SpawnBox(dogMessageEvents[curIndex].delayTillFix);
        curIndex++;
        Player2_5D.player.FreezePlayer();
        PauseController_2D.LockPause();
    }

    // Update is called once per frame
    void Update() {
        // With 10 entries and curIndex 5, t is 0.5 and the jitter is 0.3. It reaches 0.5 once
        // every entry has spawned.
        Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = Mathf.Lerp(0.1f, 0.5f, (float)curIndex / (float)dogMessageEvents.Length);
        if (!canSpawn) return;

        this.transform.GetChild(0).GetComponent<AudioSource>().volume = (float)curIndex / (float)dogMessageEvents.Length;

        if (curIndex < dogMessageEvents.Length) {
            this.transform.GetChild(0).gameObject.SetActive(true);
            curDelay -= Time.deltaTime;
            if (curDelay <= 0) {
                MusicController.controller.GetComponent<AudioSource>().Pause();
                AmbienceSoundController.Paused = true;
                curDelay = dogMessageEvents[curIndex].pauseAfter;
                SpawnBox(dogMessageEvents[curIndex].delayTillFix);
                curIndex++;
                // The countdown starts on the frame the last box spawns, and the isFrozen block
                // below keeps decrementing it on each later frame.
                if (curIndex >= dogMessageEvents.Length) {
                    Freeze();
                    crashDelay -= Time.deltaTime;
                    if (crashDelay <= 0) {
                        Crash();
                    }
                }
            }
        }

        if (isFrozen) {
            crashDelay -= Time.deltaTime;
            if (crashDelay <= 0) {
                Crash();
            }
        }
    }

    /// <summary>
    /// Each MessageBox.Show blocks until the player dismisses it, so the three dialogs appear one
    /// after another before Application.Quit. Clearing isFrozen stops the countdown from calling
    /// Crash again.
    /// </summary>
    void Crash() {
        isFrozen = false;
        // The party data and the stored scene and room values are written before any dialog
        // appears.
        PartyManager.SaveAll();
        ZPlayerPrefs.SetInt("SceneID", 8);
        ZPlayerPrefs.SetInt("RoomID_2", 7);
        Terminal.canQuit = false;
        Time.timeScale = 0f;
        System.Windows.Forms.MessageBox.Show("BuddySimulator1984.exe was forced to close. Please contact RALLEREN SUPPORT to troubleshoot this error. Press ENTER to continue.", "CRITICAL ERROR", MessageBoxButtons.OK);
        System.Windows.Forms.MessageBox.Show("[Message sender ID: " + ZPlayerPrefs.GetString("Buddy_Name").ToUpper() + "] " + ZPlayerPrefs.GetString("Player_Name") + "? Are you there?", "UNKNOWN MESSAGE TYPE", MessageBoxButtons.YesNo);
        System.Windows.Forms.MessageBox.Show("[Message sender ID: " + ZPlayerPrefs.GetString("Buddy_Name").ToUpper() + "] Just promise you'll come back, okay?", "UNKNOWN MESSAGE TYPE", MessageBoxButtons.OK);
        Terminal.canQuit = true;

        UnityEngine.Application.Quit();
    }

    void Freeze() {
        // The guard makes any call after the first do nothing, so boxes are disabled and the black
        // screen shown only once.
        if (isFrozen) return;
        foreach (DogGlitchMessageController sus in glitches) {
            sus.GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().enabled = false;
            sus.GetComponent<NPC>().enabled = false;
            sus.enabled = false;
        }
        screenBreaker.GetComponent<CameraBreakEffect>().enabled = false;
        isFrozen = true;
        blackScreen.gameObject.SetActive(true);
    }

    void SpawnBox(float fixDelay) {
        // Boxes are parented to the camera's first child, so the random offsets and z of 12 are
        // relative to that child and the boxes move with the view.
        GameObject g = Instantiate(dogReaderPrefab, Camera.main.transform.GetChild(0));
        g.transform.localPosition = new Vector3(Random.Range(minCameraXOffset, maxCameraXOffset), Random.Range(minCameraYOffset, maxCameraYOffset), 12);
        g.transform.localScale = new Vector3(1.358f, 1.539f, 1.539f);
        g.transform.localEulerAngles = Vector3.zero;

        g.GetComponent<DogGlitchMessageController>().screenBreak = screenBreaker;
        g.GetComponent<DogGlitchMessageController>().fixDelay = fixDelay;
        g.GetComponent<DogGlitchMessageController>().src = this;

        // curIndex is 0 only for the call from Start. That box is flagged as first, placed at the
        // narrator box position and given no pause after its first line. Every later box freezes
        // the player again.
        if (curIndex == 0) {
            g.GetComponent<DogGlitchMessageController>().isFirst = true;
            g.transform.localPosition = narratorBoxTransform.localPosition;
            g.GetComponent<NPC>().GetDialogue()[0].postPauseTime = 0;
        } else {
            Player2_5D.player.FreezePlayer();
        }
        g.GetComponent<NPC>().InitiateDialouge(false, true);

        // Only boxes in this list are disabled by Freeze.
        glitches.Add(g.GetComponent<DogGlitchMessageController>());
    }
}
