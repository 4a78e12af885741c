/*
 * Drives the 3D scene's escalating glitch effects through a single static instance. Each
 * UpdateGlitchData call consumes one GlitchEventData entry from a queue and sets shake speed, mesh
 * shatter and screen-tear timing on the listed shakers. Update runs the tear cycle and any fog
 * transition in progress. After BeginEndBreak it also runs the ending: the music pitch wobbles, a
 * dialogue is forced after a countdown, visual jitter ramps with the dialogue's message index, and
 * the player and scene objects keep snapping back to recorded positions. Awake must run before
 * BeginEndBreak, which reads the static field.
 */
using System.Collections.Generic;
using UnityEngine;
using Kino;

/// <summary>
/// One stage of glitch settings; stages apply in list order and are removed once used. A tear
/// countdown with min 0 and max 0 turns tearing off for that stage.
/// </summary>
[System.Serializable]
class GlitchEventData
{
    [Header("Glitch Object Settings")]
    public float glitchTimeSpeed;
    public float objectShatterAmount;

    [Header("Tear Settings")]
    public float tearCountdownMin;
    public float tearCountdownMax;
    public float tearAmount = 100f;
}
public class Game3DGlitchManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one used.
    /// </summary>
    public static Game3DGlitchManager manager;
    [SerializeField]
    private List<GlitchEventData> glitchEvents;
    [SerializeField]
    private List<GlitchShaker3D> glitchables;
    [SerializeField]
    private List<CharacterGlitch3D> characterGlitches;
    private bool updatingFog;
    private float fogTime;
    private float targetEndFog;
    private float currentEndFog;
    private float targetStartFog;
    private float currentStartFog;
    [SerializeField]
    private RectTransform screenTearParent;
    private Transform screenCamTexture;
    public bool canTear;
    private bool tearing;
    private float minTearTime;
    private float maxTearTime;
    private float tearTimer;
    private float tearAmount;
    public bool ending;
    [SerializeField]
    private GameObject narratorBox;
    /// <summary>
    /// Seconds into the ending before the forced dialogue starts; once it drops below zero, the
    /// jitter and loop phase runs.
    /// </summary>
    private float endTimer = 15.75f;
    private float pitchShiftTimer = 0.25f;
    private bool canLoop = true;
    /// <summary>
    /// Loop interval, shortened by 0.1 s after each loop until it reaches about 0.25 s, for example
    /// 1.25, 1.15, 1.05 and so on.
    /// </summary>
    private float loopTime = 1.25f;
    private float loopTimer = 1.25f;
    private Vector3 loopedPlayerPos;
    [SerializeField]
    private Dictionary<Transform, Vector3> loopableTransforms;

    void Awake()
    {
        manager = this;
        foreach(GlitchShaker3D glitch in glitchables)
        {
            // The wait countdown of every shaker is scaled by this speed, so they stay frozen
            // until the first glitch event sets one.
            glitch.glitchTimerSpeed = 0;
        }
        foreach(CharacterGlitch3D glitch in characterGlitches)
        {
            glitch.glitchTimerSpeed = 0f;
        }
    }

    private void Start()
    {
        if (ZPlayerPrefs.GetInt("BadEndingSave") != 1)
        {
            RenderSettings.fogColor = EnvironmentSpriteFactory.GetColor(EnvironmentSprite.DARK_BACK);
        }
    }


    public void ScreenTear()
    {
        if (!tearing)
        {
            // Moving the texture up to the grandparent keeps its on-screen position while the tear
            // container jumps. Because assigning a parent keeps world position, the texture ends
            // up offset inside the moved container once re-parented.
            screenCamTexture = screenTearParent.GetComponent<RectTransform>().GetChild(0);
            screenCamTexture.parent = screenCamTexture.parent.parent;
            // X falls within ±tearAmount, which is 0 before any event is applied. Y comes from the
            // integer range -370 to 369.
            screenTearParent.GetComponent<RectTransform>().localPosition = new Vector3(Random.Range(-tearAmount, tearAmount), Random.Range(-370, 370), 0f);
            screenCamTexture.parent = screenTearParent;
            screenTearParent.gameObject.SetActive(true);
            tearing = true;
            // A tear lasts 0.75 to 2.75 s, and StopTear then reuses the same timer for the gap
            // before the next tear.
            tearTimer = Random.Range(0.75f, 2.75f);
        }
    }

    void StopTear()
    {
        screenTearParent.gameObject.SetActive(false);
        tearing = false;
        tearTimer = Random.Range(minTearTime, maxTearTime);
    }

    private void Update()
    {
        // tearTimer is shared: it counts down the tear's duration while tearing and the gap to the
        // next tear otherwise.
        if (canTear)
        {
            if (!tearing)
            {
                tearTimer -= Time.deltaTime;
                if (tearTimer <= 0)
                {
                    ScreenTear();
                }
            }
            else
            {
                tearTimer -= Time.deltaTime;
                if (tearTimer <= 0)
                {
                    StopTear();
                }
            }
        }

        if (updatingFog)
        {
            UpdateFog();
        }

        if (ending)
        {
            print(MusicController.controller.gameObject.name);
            pitchShiftTimer -= Time.deltaTime;
            if(pitchShiftTimer <= 0)
            {
                // Every 0.2 s, with the first change after 0.25 s, the music pitch jumps to a
                // random value between 0.75 and 3.
                MusicController.controller.GetComponent<AudioSource>().pitch = Random.Range(0.75f, 3f);
                pitchShiftTimer = 0.2f;
            }
            if(endTimer > 0f)
            {
                endTimer -= Time.deltaTime;
                // Runs once, because the outer check stops further decrements after the timer
                // crosses zero.
                if (endTimer <= 0)
                {
                    if(narratorBox.activeInHierarchy)
                    {
                        narratorBox.GetComponent<MessageBox>().GetSpeakingNPC().EndDialogue();
                        narratorBox.gameObject.SetActive(false);
                    }
                    // The narrator box is closed first so that the forced NPC dialogue is the only
                    // one open. The breaker component is enabled while that dialogue plays.
                    GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBoxBreaker>().enabled = true;
                    GetComponent<NPC>().InitiateDialouge(false, true);
                }
            }
            
            if(endTimer < 0f)
            {
                // Progress through the first 18 messages drives the effects: message 9 gives
                // amount 0.5, jitter 0.1875 and shake 0.0775. From message 18 on, the effects stop
                // and both looping and tearing are switched off.
                if(GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage < 18)
                {
                    float amount = (float)GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage/18f;
                    Player3D.player.transform.GetChild(0).GetComponent<AnalogGlitch>().scanLineJitter = Mathf.Lerp(0f, 0.375f, amount);
                    GetComponent<NPC>().MessageBoxObject.transform.GetChild(0).GetChild(0).GetComponent<ObjectShaker>().InitiateShake(Mathf.Lerp(0.005f, 0.15f, amount), true);
                    GetComponent<NPC>().MessageBoxObject.transform.GetChild(0).GetChild(1).GetComponent<ObjectShaker>().InitiateShake(Mathf.Lerp(0.005f, 0.15f, amount), true);
                }
                else
                {
                    Player3D.player.transform.GetChild(0).GetComponent<AnalogGlitch>().scanLineJitter = 0;
                    GetComponent<NPC>().MessageBoxObject.transform.GetChild(0).GetChild(0).GetComponent<ObjectShaker>().StopShake();
                    GetComponent<NPC>().MessageBoxObject.transform.GetChild(0).GetChild(1).GetComponent<ObjectShaker>().StopShake();
                    GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBoxBreaker>().enabled = false;
                    canLoop = false;
                    canTear = false;
                }
                if (canLoop)
                {
                    loopTimer -= Time.deltaTime;
                    if(loopTimer <= 0)
                    {
                        Loop();
                        loopTimer = loopTime;
                        if(loopTime > 0.25f)
                        {
                            loopTime -= 0.1f;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores every recorded transform, and then the player, to the world positions captured by
    /// SetupLoop.
    /// </summary>
    void Loop()
    {
        if(loopableTransforms != null)
        {
            foreach(KeyValuePair<Transform, Vector3> entry in loopableTransforms)
            {
                entry.Key.transform.position = entry.Value;
            }


        }
        Player3D.player.transform.position = loopedPlayerPos;
    }
    void SetupLoop()
    {
        loopedPlayerPos = Player3D.player.transform.position;
        loopableTransforms = new Dictionary<Transform, Vector3>();
        // Records every child of the third ancestor of the first character glitch.
        // characterGlitches must therefore be non-empty and nested at least three levels deep.
        foreach (Transform child in characterGlitches[0].transform.parent.parent.parent)
        {
            loopableTransforms.Add(child, child.transform.position);
        }
    }

    public static void BeginEndBreak()
    {
        manager.SetupLoop();
        manager.ending = true;
    }

    /// <summary>
    /// Consumes the head of the event queue; an empty list makes this a no-op. Enabling tearing
    /// calls StopTear to hide any tear in progress, and the timer is then re-rolled from the new
    /// range.
    /// </summary>
    public void UpdateGlitchData()
    {
        if(glitchEvents.Count == 0)
        {
            return;
        }
        foreach (GlitchShaker3D glitch in glitchables)
        {
            glitch.glitchTimerSpeed = glitchEvents[0].glitchTimeSpeed;
            glitch.meshShatterPointOffset = glitchEvents[0].objectShatterAmount;
        }
        foreach (CharacterGlitch3D glitch in characterGlitches)
        {
            glitch.glitchTimerSpeed = glitchEvents[0].glitchTimeSpeed;
        }
        if(glitchEvents[0].tearCountdownMin == 0f && glitchEvents[0].tearCountdownMax == 0f)
        {
            canTear = false;
        }
        else
        {
            canTear = true;
            StopTear();
        }
        minTearTime = glitchEvents[0].tearCountdownMin;
        maxTearTime = glitchEvents[0].tearCountdownMax;
        tearTimer = Random.Range(minTearTime, maxTearTime);
        tearAmount = glitchEvents[0].tearAmount;
        glitchEvents.RemoveAt(0);
    }

    /// <summary>
    /// Called once with an amount to start a transition, then each frame by Update with the default
    /// argument, which is ignored while a transition runs. Amount 0 targets fog from 5 to 10, and
    /// amount 1 targets fog from 15 to 100. The change takes about two thirds of a second, since
    /// fogTime grows by 1.5 per second.
    /// </summary>
    public void UpdateFog(float amount = 0f)
    {
        if (!updatingFog)
        {
            updatingFog = true;
            fogTime = 0f;
            currentStartFog = RenderSettings.fogStartDistance;
            currentEndFog = RenderSettings.fogEndDistance;
            targetEndFog = Mathf.Lerp(10f, 100f, amount);
            targetStartFog = Mathf.Lerp(5f, 15f, amount);
        }

        RenderSettings.fogEndDistance = Mathf.Lerp(currentEndFog, targetEndFog, fogTime);
        RenderSettings.fogStartDistance = Mathf.Lerp(currentStartFog, targetStartFog, fogTime);
        
        fogTime += Time.deltaTime * 1.5f;
        if (fogTime >= 1)
        {
            updatingFog = false;
        }
    }
}
