/*
 * Drives a dialogue event's glitch build-up and a staged crash that hands over to the ending
 * fight. While the dialogue runs, Update shakes objects and scatters the glitch masks. From
 * message 45 onward it also raises the scan-line jitter and the bass pitch. DoEvent starts the
 * crash: after crashTimer, BeginCrashing stops scaled time and a five-second unscaled countdown
 * calls Crash. The first Crash shows a blocking system dialog and restarts the countdown, and the
 * second restores time and starts endingFightNPC's dialogue.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Windows.Forms;

public class GronchoEndGlitch : NPC_Event {
    [SerializeField] ObjectShaker[] shakeables;
    [SerializeField] ObjectShaker[] buddyBoxShakeables;
    [SerializeField] Transform glitchParent;
    [SerializeField] GameObject crashedGameobject;
    float colorBreakTimer;
    bool crashBegan = false;

    [SerializeField] GameObject favoriteColorFill;
    [SerializeField] Material dissolveMat;

    [SerializeField] AudioSource bassEffect;

    [SerializeField] GameObject blackScreen;

    bool crashed = false;

    float crashTimer = 0.86f;

    [SerializeField] GameObject[] disableDuringCrash;

    [SerializeField] NPC endingFightNPC;

    public override void DoEvent() {
        crashBegan = true;
        EndEvent();
    }

    // Use this for initialization
    void Start() {
        favoriteColorFill.GetComponent<SpriteRenderer>().color = EnvironmentSpriteFactory.GetFavoriteColor();
        dissolveMat.SetFloat("_DissolveValue", 0.35f);
    }

    // Update is called once per frame
    void Update() {
        if (GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage >= 45) {
            foreach (ObjectShaker n in buddyBoxShakeables) {
                n.InitiateShake(0.04f, true);
            }
            // Progress through the remaining dialogue. With 55 messages and currentMessage 50, t
            // is 5/10, giving jitter 0.2 here and pitch 1.5 below. Mathf.Lerp clamps t to the
            // range 0 to 1.
            PartyCameraFollower.playerCam.gameObject.GetComponent<Kino.AnalogGlitch>().scanLineJitter = Mathf.Lerp(0.1f, 0.3f, (float)(GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage - 45) / (float)(GetComponent<NPC>().GetDialogue().Count - 45));
            bassEffect.pitch = Mathf.Lerp(1f, 2f, (float)(GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage - 45) / (float)(GetComponent<NPC>().GetDialogue().Count - 45));
        }
        foreach (ObjectShaker n in shakeables) {
            n.InitiateShake(0.05f, true);
        }

        if (glitchParent.gameObject.activeInHierarchy) {
            // colorBreakTimer starts at zero, so the masks are scattered on the first active frame
            // and every 0.075 seconds after that.
            colorBreakTimer -= Time.deltaTime;
            if (colorBreakTimer <= 0) {
                colorBreakTimer = 0.075f;
                RandomizeMasks();
            }
        }

        if (crashBegan) {
            // crashTimer uses scaled time, so the crash begins about 0.86 seconds after DoEvent.
            crashTimer -= Time.deltaTime;
            if (crashTimer <= 0) {
                crashBegan = false;
                BeginCrashing();
            }
        }
    }

    void BeginCrashing() {
        AmbienceSoundController.Paused = true;
        crashedGameobject.SetActive(true);
        Time.timeScale = 0f;
        bassEffect.gameObject.SetActive(false);
        // With Time.timeScale at 0 a scaled wait would never finish, so the countdown counts
        // unscaled time instead.
        StartCoroutine(Countdown(5));
    }

    void Crash() {
        // crashed splits Crash into two stages reached by successive countdowns. The first shows
        // the dialog and waits five more seconds, and the second resumes play.
        if (!crashed) {
            Terminal.canQuit = false;
            System.Windows.Forms.MessageBox.Show("BuddySimulator1984.exe was forced to close. Please contact RALLEREN SUPPORT to troubleshoot this error. Press ENTER to continue.", "CRITICAL ERROR", MessageBoxButtons.OK);
            crashed = true;
            StartCoroutine(Countdown(5));
        } else {
            Terminal.canQuit = true;
            GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().Stop();
            favoriteColorFill.SetActive(true);
            foreach (GameObject g in disableDuringCrash) {
                g.SetActive(false);
            }
            Time.timeScale = 1f;
            endingFightNPC.InitiateDialouge(false, true);

        }
    }

    IEnumerator Countdown(int duration) {
        while (duration > 0) {
            duration--;
            yield return WaitForUnscaledSeconds(1);
        }
        Crash();
    }

    /// <summary>
    /// Adds unscaledDeltaTime once per frame, so the wait can overrun dur by up to one frame.
    /// </summary>
    IEnumerator WaitForUnscaledSeconds(float dur) {
        float cur = 0;
        while (cur < dur) {
            yield return null;
            cur += Time.unscaledDeltaTime;
        }
    }

    void RandomizeMasks() {
        foreach (Transform g in glitchParent) {
            g.transform.localPosition = new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 2f), 0);
        }
    }
}
