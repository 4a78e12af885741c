/*
 * Runs a glitching Tortley encounter. Once its z position exceeds the player's, it locks pause and
 * shakes the shakeables every frame. If the player then moves beyond chaseDistance / 1.5 before
 * DoEvent enables chasing, Tortley glitches out, the object tree is destroyed after 3 s and
 * Buddy_Points gain 2. After DoEvent, moving beyond chaseDistance starts a chase that jumps
 * Tortley toward the player every 0.25 s in growing steps. Near the end of the chase,
 * InitiateBlackWhite turns the scene black and white and hands over to glitchNPC.
 */
using System.Collections.Generic;
using UnityEngine;

public class TortleyGlitchNPC : NPC_Event {

    [SerializeField] float activateDistance;

    bool activated;

    [SerializeField] ObjectShaker[] shakeables;

    [SerializeField] bool canChase;
    [SerializeField] float chaseDistance;
    [SerializeField] UnityEngine.GameObject blackSpook;

    [SerializeField] NPC noGlitchResponse;

    bool chasing;
    float chaserUpdateTimer;
    [SerializeField] int chaseStates;

    bool setPoints;

    [SerializeField] NPC glitchNPC;

    [SerializeField] UnityEngine.GameObject original, blackAndWhite;

    /// <summary>
    /// Static, so the recorded values outlive this object, which InitiateBlackWhite deactivates.
    /// Entries follow PartyManager child order.
    /// </summary>
    public static List<float> originalColors;

    [SerializeField] float messageShakeAmount = 0.05f;

    [SerializeField] float chaseSpeed = 10;

    float chaseUpdateTime = 0.25f;
    /// <summary>
    /// Starts at 1, so the first chase step already covers 1 / chaseStates of the gap.
    /// </summary>
    int chaseCount = 1;

    private void Start() {
        
        GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(0);

        chaserUpdateTimer = chaseUpdateTime;

    }

    public override void DoEvent() {

        canChase = true;
        EndEvent();

    }


    void Update(){

        if (!activated){

            if (transform.position.z > Player2_5D.player.transform.position.z){
                activated = true;

                PauseController_2D.LockPause();

            }

        }

        if (activated){

            foreach (ObjectShaker sh in shakeables)
                sh.InitiateShake(messageShakeAmount, false);

            // With chaseDistance 6, moving more than 4 units away before DoEvent ends the
            // encounter. setPoints limits the 2-point bonus to one award per instance.
            if (!canChase && Vector3.Distance(transform.position, Player2_5D.player.transform.position) > chaseDistance / 1.5f){

                activated = false;

                noGlitchResponse.gameObject.SetActive(true);

                transform.GetChild(1).GetComponent<SplitGlitch>().GlitchOut();

                Destroy(transform.parent.parent.gameObject, 3);

                ZPlayerPrefs.SetInt("TortleyGlitch", 2);

                if (!setPoints){
                    setPoints = true;
                    ZPlayerPrefs.SetInt("Buddy_Points", ZPlayerPrefs.GetInt("Buddy_Points") + 2);

                }

                PauseController_2D.UnlockPause();
                Player2_5D.player.interactEnabled = true;

            }

        }

        // The chasing flag makes this setup run once. Player speed stays at 2 until
        // InitiateBlackWhite resets it.
        if (!chasing && canChase && Vector3.Distance(transform.position, Player2_5D.player.transform.position) > chaseDistance){

            Player2_5D.player.SetSpeed(2);
            GetComponent<AudioSource>().Play();

            chasing = true;
            GetComponent<Animator>().SetTrigger("tortley_walkforward");
            GetComponent<Animator>().speed = 1.5f;

            GetComponent<NPC>().enabled = false;

            transform.GetChild(1).GetComponent<SplitGlitch>().intensity = 0.1f;

            PartyManager.DisableUI();

        }

        if (chasing){

            chaserUpdateTimer -= Time.deltaTime;

            if (chaserUpdateTimer <= 0){

                // Each step lerps by chaseCount / chaseStates of the remaining gap. With
                // chaseStates 8 the steps are 1/8, then 2/8 and so on, and the glitch values
                // follow the same fraction.
                transform.position = Vector3.Lerp(transform.position, Player2_5D.player.transform.position, (float)chaseCount / (float)chaseStates);

                Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = (float)chaseCount / (float)chaseStates;
                Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = (float)chaseCount / (float)chaseStates;

                chaserUpdateTimer = chaseUpdateTime;

                if (chaseCount < chaseStates)
                    chaseCount++;

                // With chaseStates 8 this fires when chaseCount becomes 7, after six moves.
                // InitiateBlackWhite stops the chase, so the last state is not reached.
                if (chaseCount == chaseStates - 1)
                    InitiateBlackWhite();

            }

        }

    }

    void InitiateBlackWhite(){

        Player2_5D.player.ResetSpeed();

        GetComponent<AudioSource>().Stop();

        originalColors = new List<float>();

        // Records and zeroes the colour interpolation of each party member that has one, plus that
        // of Friendo's second child.
        foreach (Transform t in PartyManager.manager.transform){

            if (t.GetComponent<CharacterSpriteInterpolater>() != null){
                
                originalColors.Add(t.GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
                t.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(0);

            }

            if (t.gameObject.name == "Friendo"){

                originalColors.Add(t.GetChild(1).GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
                t.GetChild(1).GetComponent<CharacterSpriteInterpolater>().SetInterpolation(0);

            }

        }

        blackSpook.gameObject.SetActive(true);

        blackAndWhite.gameObject.SetActive(true);

        Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0;
        Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = 0;

        chasing = false;

        transform.parent = null;

        Camera.main.backgroundColor = new Color(0.098f, 0.098f, 0.098f);

        blackAndWhite.SetActive(true);

        original.SetActive(false);
        gameObject.SetActive(false);


        Camera.main.orthographic = true;
        Camera.main.orthographicSize = 4.5f;
        Camera.main.nearClipPlane = -10;

        EnvironmentFader.fader.GetComponent<BoxCollider>().enabled = false;

        // Collected after original and this object are deactivated. FindObjectsOfType skips
        // inactive objects, so their updaters are left out.
        SpriteColorUpdater[] allSprites = FindObjectsOfType<SpriteColorUpdater>();

        glitchNPC.InitiateDialouge();

        foreach (SpriteColorUpdater sprite in allSprites)
            sprite.EnableBlackWhite();

    }


}
