/*
 * Drives the bad-ending build-up from how far the NPC's message box has progressed, then runs the
 * final crash. Each frame Update reads the MessageBox's currentMessage to scale glitch audio,
 * camera jitter, shaking and spin speed. Past message 47 it slows the game, splits the giant
 * model's mesh and, at random intervals, freezes time for one real second. DoEvent starts the
 * crash: time stops for five real seconds, then the ending dialogue, black screen and achievement
 * run. Because time is frozen during these waits, every wait counts unscaled time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BadEndingEffectManager : NPC_Event
{
    private GameObject bwMessageBox, bwText, msgBox, endingBlack, oldAssetParent;
    [SerializeField] private AudioSource glitchBuzzSrc, staticSrc, humSrc;
    /// <summary>
    /// Set by Crash; once true, Update stops the freezes and the slow-down so the crash sequence
    /// owns Time.timeScale.
    /// </summary>
    private bool crashing;
    /// <summary>
    /// timeSet is the slowed time scale that is restored after each freeze; freezeTimer is the
    /// real-time gap until the next freeze.
    /// </summary>
    private float timeSet = 1, environmentAssetTimer = 0.2f, freezeTimer;
    [SerializeField] private AudioSource[] audioList;

    // Start is called before the first frame update
    void Start()
    {
        // These lookups depend on the child order under the player's first child, so reordering
        // that hierarchy makes them pick up the wrong objects.
        bwMessageBox = Player3D.player.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(1).gameObject;
        bwText = Player3D.player.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(0).gameObject;
        endingBlack = Player3D.player.transform.GetChild(0).GetChild(10).gameObject;
        Camera.main.backgroundColor = new Color(0.098f, 0.098f, 0.098f);
        freezeTimer = Random.Range(4.75f, 8);
    }

    // Update is called once per frame
    void Update()
    {
        // Progress through the dialogue as a 0..1 fraction of message 47, e.g. message 20 gives
        // 20/47 ≈ 0.43, so the buzz volume below is about 0.30 and its pitch about 1.21; Lerp
        // clamps, so past 47 everything is at full strength.
        float normalizedDialouge = (float)GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage / 47;
        if (GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage > 10)
        {
            glitchBuzzSrc.volume = Mathf.Lerp(0, 0.7f, normalizedDialouge);
            glitchBuzzSrc.pitch = Mathf.Lerp(1, 1.5f, normalizedDialouge);
            Player3D.player.transform.GetChild(0).GetComponent<Kino.AnalogGlitch>().scanLineJitter = Mathf.Lerp(0.025f, 0.2f, normalizedDialouge);
            OldAssetManager.spinSpeed = Mathf.Lerp(10, 100, normalizedDialouge);
        }

        bwText.GetComponent<ObjectShaker>().InitiateShake(Mathf.Lerp(0.0025f, 0.1f, normalizedDialouge), true);
        bwMessageBox.GetComponent<ObjectShaker>().InitiateShake(Mathf.Lerp(0.0025f, 0.1f, normalizedDialouge), true);
        // The hum follows the buzz volume, so it stays silent until message 11 raises that volume.
        humSrc.volume = glitchBuzzSrc.volume;

        if (!crashing)
        {
            // Past message 47 the effects are maxed out and the freeze and slow-down cycle runs.
            if (GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage > 47)
            {
                glitchBuzzSrc.volume = 1;
                staticSrc.enabled = true;
                if (GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage > 54)
                {
                    GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBoxBreaker>().enabled = true;
                }
                OldAssetManager.spinSpeed = 500;
                // Lerp clamps t to 0..1, so with currentMessage above 47 the split amount is
                // always 1.
                GiantThem.them.GetComponent<CharacterGlitch3D>().SetMeshSplitAmount(Mathf.Lerp(0.075f, 1, GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage - 2));
                freezeTimer -= Time.deltaTime;
                if (freezeTimer <= 0)
                {
                    freezeTimer = Random.Range(4.75f, 8);
                    // Time stops here and the sources in audioList pause with it; Countdown later
                    // restores both after one real second.
                    Time.timeScale = 0;
                    foreach (AudioSource audioSrc in audioList)
                    {
                        audioSrc.Pause();
                    }
                    StartCoroutine(Countdown(1));
                }
                // Skipped while frozen so the freeze is not overwritten; otherwise timeSet drops
                // by 0.0075 per scaled second until it reaches 0.475, and because deltaTime is
                // itself scaled the drop slows as the game slows.
                if (Time.timeScale != 0 && timeSet > 0.475f)
                {
                    timeSet -= Time.deltaTime * 0.0075f;
                    Time.timeScale = timeSet;
                }
            }
            else
            {
                Player3D.player.transform.GetChild(0).GetComponent<ObjectShaker>().InitiateShake(Mathf.Lerp(0f, 0.015f, normalizedDialouge), true);
            }
        }
    }

    public override void DoEvent()
    {
        Crash();
    }

    /// <summary>
    /// Time stays at 0 until CrashCountdown restores it at the end of the sequence.
    /// </summary>
    void Crash()
    {
        crashing = true;
        Time.timeScale = 0;
        StartCoroutine(CrashCountdown(5));
    }

    /// <summary>
    /// Counts whole real seconds so the wait still ends while timeScale is 0.
    /// </summary>
    IEnumerator CrashCountdown(int duration)
    {
        while (duration > 0)
        {
            duration--;
            yield return WaitForUnscaledSeconds(1);
        }
        Player3D.player.enabled = false;
        Player3D.player.transform.GetChild(0).GetComponent<Assets.Scripts.Cam.Effects.RetroSize>().horizontalResolution = 600;
        Player3D.player.transform.GetChild(0).GetComponent<Assets.Scripts.Cam.Effects.RetroSize>().verticalResolution = 400;
        FPSCamera.cam.enabled = false;
        foreach (Transform child in Player3D.player.transform.GetChild(0).GetChild(8))
        {
            // Every child under camera child 8 starts its dialogue and has its MessageBox enabled.
            child.GetComponent<NPC>().InitiateDialouge(false, true);
            child.GetComponent<MessageBox>().enabled = true;
        }
        foreach (AudioSource audioSrc in audioList)
        {
            audioSrc.Stop();
        }
        BadEndingErrorManager.BadEndingErrors.SetActive(false);
        endingBlack.gameObject.SetActive(true);
        // Restores the slowed scale rather than 1, so the ending keeps the slowed pace.
        Time.timeScale = timeSet;
        SteamAchievementUnlock.UnlockAchievement(SteamAchievementUnlock.Achievement.FORGIVE_ME);
        EndEvent();
    }

    IEnumerator Countdown(int duration)
    {
        while (duration > 0)
        {
            duration--;
            yield return WaitForUnscaledSeconds(1);
        }
        foreach (AudioSource audioSrc in audioList)
        {
            audioSrc.UnPause();
        }
        Time.timeScale = timeSet;
    }

    /// <summary>
    /// Adds unscaledDeltaTime after each frame, so the wait keeps advancing even when timeScale is
    /// 0, which a scaled-time wait would not.
    /// </summary>
    IEnumerator WaitForUnscaledSeconds(float dur)
    {
        float cur = 0;
        while (cur < dur)
        {
            yield return null;
            cur += Time.unscaledDeltaTime;
        }
    }
}
