/*
 * Runs a scripted sequence in which glitching doors appear in front of a frozen player. Each step
 * is started from outside through InitiateNextDoorState and ends in Update once the player walks
 * far enough from the current door: the door glitches out and the next buddy NPC's dialogue
 * starts. The fourth step replaces the single door with a row of doors that are recycled around
 * the player, so walking never reaches an end until enough held walking time brings in the buddy
 * door. Throughout, a tall figure taps on a timer, with loudness, camera scanline jitter and
 * interval taken from tapData or from walking progress, while a hum source drifts toward volume
 * and pitch targets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Kino;

public class AbyssDoorGlitch : MonoBehaviour
{
    [SerializeField]
    private AudioClip doorSpawnSound;

    /// <summary>
    /// Step counter, advanced only by InitiateNextDoorState. The values 1 to 3 pick the distance
    /// check in Update and the tapData entry, so buddyNpcs and tapData need at least four entries.
    /// </summary>
    private int currentState;
    [SerializeField]
    private NPC[] buddyNpcs;
    [SerializeField]
    private GameObject glitchDoorPrefab;
    [SerializeField]
    private GameObject buddyDoor;
    private GameObject currentDoor;

    /// <summary>
    /// World-unit distance from the door that the player must exceed before each step ends; Update
    /// and UpdateFootTap both read the one matching currentState.
    /// </summary>
    [SerializeField]
    private float firstStateDistance = 15f;
    [SerializeField]
    private float secondStateDistance = 8f;
    [SerializeField]
    private float thirdStateDistance = 4f;

    [Header("Tap Controller")]
    [SerializeField]
    private float currentTapTime;
    [SerializeField]
    private AudioSource tapPlayer;
    [SerializeField]
    private GameObject shakeBox;
    /// <summary>
    /// Seconds until the next tap; it counts down only while tapEnabled is true.
    /// </summary>
    private float tapTimer;
    [SerializeField]
    private TapData[] tapData;
    [SerializeField]
    private float endlessWalkTimeTrigger = 120f;
    /// <summary>
    /// Seconds of held walking gathered in the endless step, compared with endlessWalkTimeTrigger
    /// to finish that step and to scale the taps and the hum.
    /// </summary>
    private float curEndlesssWalkTime = 0;
    [SerializeField]
    private GameObject tallMan;

    [Header("Door Info")]
    [SerializeField]
    private GameObject blackFade;
    [SerializeField]
    private GameObject objectToHide;
    [SerializeField]
    private GameObject objectToShow;
    [SerializeField]
    private AudioSource humSrc;
    
    /// <summary>
    /// Both bounds hold the x of the door at list index 8, the middle of the 17 spawned, so
    /// crossing it in either direction recycles a door from the far end.
    /// </summary>
    private float endlessXCheckMax;
    private float endlessXCheckMin;
    /// <summary>
    /// Seconds a direction key has been held. Walking time counts only after 0.5 s, and pressing
    /// the other direction resets it, while releasing all keys leaves both timers as they are.
    /// </summary>
    private float holdRightTimer;
    private float holdLeftTimer;
    /// <summary>
    /// Targets that humSrc volume and pitch move toward in Update.
    /// </summary>
    private float humVolume;
    private float humPitch;
    private float glitchTimer;
    private bool endlessComplete;
    /// <summary>
    /// Door transforms ordered by x, leftmost first, while the endless step runs.
    /// </summary>
    private List<Transform> endlessDoors;
    private bool isEndlessDoors = false;

    [SerializeField]
    private Vector3 partyMemberA;
    [SerializeField]
    private Vector3 partyMemberB;

    /// <summary>
    /// Set true on the first frame a single door exists and never cleared here, so taps keep
    /// running between steps and through the endless step.
    /// </summary>
    public bool tapEnabled = false;

    private void Start()
    {
        currentState = 0;
        Camera.main.backgroundColor = new Color(0.098f, 0.098f, 0.098f);
        // The serialized value is overwritten, so the first tap comes 5 s after taps are enabled.
        currentTapTime = 5f;
        tapTimer = currentTapTime;
        Player2_5D.player.FreezePlayer();
        Player2_5D.player.interactEnabled = false;
        buddyNpcs[0].InitiateDialouge(false, true);
        curEndlesssWalkTime = 0;

        CompanionFollower.follower.gameObject.SetActive(false);

        ZPlayerPrefs.SetInt("DogGone", 1);
        ZPlayerPrefs.SetInt("SnoodleCheckpoint", 1);
        ZPlayerPrefs.SetInt("SavingDisabled", 1);
        PartyManager.quitSavingDisabled = true;
        // Party member children 1 and 2 are placed at the serialized offsets and saved before
        // Update starts hiding them every frame.
        PartyManager.manager.transform.GetChild(1).localPosition = partyMemberA;
        PartyManager.manager.transform.GetChild(2).localPosition = partyMemberB;
        PartyManager.manager.SavePartyMemberLocations();

        Player2_5D.player.transform.GetChild(1).GetComponent<CharacterSpriteInterpolater>().SetInterpolation(0);
        Player2_5D.player.transform.GetChild(1).GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
        Player2_5D.player.transform.GetChild(1).gameObject.SetActive(false);
    }

    private void Update()
    {
        // The pause lock, background color, sprite interpolation and hidden party members are
        // reapplied every frame, so changes made elsewhere do not hold during the sequence.
        PauseController_2D.LockPause();
        // At 0.05 per second, moving from 0 to a target of 0.075 takes 1.5 s.
        humSrc.volume = Mathf.MoveTowards(humSrc.volume, humVolume, Time.deltaTime * 0.05f);
        humSrc.pitch = Mathf.MoveTowards(humSrc.pitch, humPitch, Time.deltaTime * 0.05f);

        Camera.main.backgroundColor = new Color(0.098f, 0.098f, 0.098f);
        
        Player2_5D.player.transform.GetChild(1).GetComponent<CharacterSpriteInterpolater>().SetInterpolation(0);
        if (Player2DEyes.eyes.gameObject != null)
        {
            Player2DEyes.eyes.transform.GetChild(0).GetComponent<CharacterSpriteInterpolater>().SetInterpolation(0);
        }

        PartyManager.manager.transform.GetChild(1).gameObject.SetActive(false);
        PartyManager.manager.transform.GetChild(2).gameObject.SetActive(false);

        if (isEndlessDoors)
        {
            foreach(Transform t in endlessDoors)
            {
                if(t.name != "BUDDY DOOR")
                {
                    // Each non-buddy door's glitch eases from 1 toward 0.0175 at a rate of 8.5 per
                    // second of frame time, so a reset door settles within a fraction of a second.
                    t.GetChild(0).GetComponent<SplitGlitch>().intensity = Mathf.Lerp(t.GetChild(0).GetComponent<SplitGlitch>().intensity, .0175f, Time.deltaTime * 8.5f);
                    t.GetChild(1).GetChild(0).GetComponent<SplitGlitch>().intensity = Mathf.Lerp(t.GetChild(0).GetComponent<SplitGlitch>().intensity, .0175f, Time.deltaTime * 8.5f);
                }
            }

            // If the player moves more than 3.5 units in z from the row, every door goes back to
            // the player's z plus 1.25, and non-buddy doors restart their glitch at full
            // intensity.
            if(Mathf.Abs(Player2_5D.player.transform.position.z - endlessDoors[0].position.z) > 3.5f)
            {
                foreach (Transform d in endlessDoors)
                {
                    if (d.name != "BUDDY DOOR")
                    {
                        d.transform.GetChild(0).GetComponent<SplitGlitch>().intensity = 1;
                        d.GetChild(1).GetChild(0).GetComponent<SplitGlitch>().intensity = 1;
                    }
                    d.transform.position = new Vector3(d.transform.position.x, 0, Player2_5D.player.transform.position.z + 1.25f);
                }
            }

            // Moving right past the middle door sends the leftmost door to one unit past the
            // rightmost, and moving left mirrors this. Example: with the player at x 0 and doors
            // at -8 to 8, reaching x 0.1 moves the door at -8 to 9, and both bounds become 1.
            if(Player2_5D.player.transform.position.x > endlessXCheckMax)
            {
                Transform t = endlessDoors[0];
                endlessDoors[0].transform.position = endlessDoors[endlessDoors.Count - 1].transform.position + new Vector3(1, 0, 0);
                endlessDoors.RemoveAt(0);
                endlessDoors.Add(t);

                endlessXCheckMax = endlessDoors[8].transform.position.x;
                endlessXCheckMin = endlessDoors[8].transform.position.x;
            }
            else if(Player2_5D.player.transform.position.x < endlessXCheckMin)
            {
                Transform t = endlessDoors[endlessDoors.Count - 1];
                endlessDoors[endlessDoors.Count - 1].transform.position = endlessDoors[0].transform.position - new Vector3(1, 0, 0);
                endlessDoors.RemoveAt(endlessDoors.Count - 1);
                endlessDoors.Insert(0, t);

                endlessXCheckMax = endlessDoors[8].transform.position.x;
                endlessXCheckMin = endlessDoors[8].transform.position.x;

            }
            // Walking time counts only in frames where one direction has been held for at least
            // 0.5 s. Each such frame also raises both hum targets by 0.0075 per second, so a full
            // 120 s adds 0.9 to each.
            if(curEndlesssWalkTime < endlessWalkTimeTrigger)
            {
                if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
                {
                    holdLeftTimer = 0;
                    if (holdRightTimer >= 0.5f)
                    {
                        curEndlesssWalkTime += Time.deltaTime;

                        if (curEndlesssWalkTime < endlessWalkTimeTrigger)
                        {
                            humVolume += Time.deltaTime * 0.0075f;
                            humPitch += Time.deltaTime * 0.0075f;
                        }
                    }
                    else
                    {
                        holdRightTimer += Time.deltaTime;
                    }
                }
                else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
                {
                    holdRightTimer = 0;
                    if (holdLeftTimer >= 0.5f)
                    {
                        if (curEndlesssWalkTime < endlessWalkTimeTrigger)
                        {
                            humVolume += Time.deltaTime * 0.0075f;
                            humPitch += Time.deltaTime * 0.0075f;
                        }
                        curEndlesssWalkTime += Time.deltaTime;
                    }
                    else
                    {
                        holdLeftTimer += Time.deltaTime;
                    }
                }
            }

            // endlessComplete keeps this from running twice. The buddy door goes one unit past the
            // last door, takes the name the glitch-reset loops skip, and joins the list so it
            // wraps with the others.
            if (!endlessComplete && curEndlesssWalkTime >= endlessWalkTimeTrigger)
            {
                endlessComplete = true;

                buddyDoor.gameObject.SetActive(true);
                buddyDoor.transform.position = endlessDoors[endlessDoors.Count - 1].transform.position + new Vector3(1, 0, 0);
                buddyDoor.name = "BUDDY DOOR";
                buddyDoor.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                buddyDoor.gameObject.transform.GetChild(2).gameObject.SetActive(true);
                buddyDoor.gameObject.transform.GetChild(3).gameObject.SetActive(true);

                endlessDoors.Add(buddyDoor.transform);
            }
        }
        else if(currentDoor != null)
        {
            tapEnabled = true;

            currentDoor.transform.GetChild(0).GetComponent<SplitGlitch>().intensity = Mathf.Lerp(currentDoor.transform.GetChild(0).GetComponent<SplitGlitch>().intensity, .0175f, Time.deltaTime * 8.5f);

            if (currentState == 1)
            {
                if(CanTriggerNextState(firstStateDistance))
                {
                    // Step 1 sets its hum targets only when it ends, while steps 2 and 3 set
                    // theirs every frame while their door stands.
                    humVolume = 0.005f;
                    humPitch = 0.1f;
                    currentDoor.transform.GetChild(0).GetComponent<SplitGlitch>().GlitchOut();
                    Destroy(currentDoor.gameObject, 0.5f);
                    currentDoor = null;
                    // currentState is already one past the step that spawned this door, so after
                    // the first door this opens buddyNpcs[1].
                    buddyNpcs[currentState].InitiateDialouge(false, true);
                }
            }
            else if (currentState == 2)
            {
                humVolume = 0.050f;
                humPitch = 0.25f;

                if (CanTriggerNextState(secondStateDistance))
                {
                    currentDoor.transform.GetChild(0).GetComponent<SplitGlitch>().GlitchOut();
                    Destroy(currentDoor.gameObject, 0.5f);
                    currentDoor = null;
                    buddyNpcs[currentState].InitiateDialouge(false, true);
                }
            }
            else if (currentState == 3)
            {
                humVolume = 0.075f;
                humPitch = 0.3f;

                if (CanTriggerNextState(thirdStateDistance))
                {
                    currentDoor.transform.GetChild(0).GetComponent<SplitGlitch>().GlitchOut();
                    Destroy(currentDoor.gameObject, 0.5f);
                    currentDoor = null;
                    buddyNpcs[currentState].InitiateDialouge(false, true);
                }
            }
        }
        if (tapEnabled)
        {
            UpdateFootTap();
        }
    }

    private bool CanTriggerNextState(float triggerDistance)
    {
        // Uses full 3D distance with a strict comparison and needs currentDoor to be non-null.
        return Vector3.Distance(Player2_5D.player.transform.position, currentDoor.transform.position) > triggerDistance;
    }

    //Increases state
    //Spawns a door
    public void InitiateNextDoorState()
    {
        buddyNpcs[currentState].initiated = false;
        GetComponent<AudioSource>().PlayOneShot(doorSpawnSound);

        // Steps 0 to 2 each spawn one door as a child of this object, straight ahead of the player
        // at z offsets 4, 2.75 and 1.25, each closer than the last. Step 3 starts the endless row,
        // and any later call only increments currentState.
        switch (currentState)
        {
            case 0:
                currentDoor = Instantiate(glitchDoorPrefab, transform);
                currentDoor.transform.position = Player2_5D.player.transform.position + new Vector3(0, 0, 4f);
                currentDoor.transform.GetChild(0).GetComponent<SplitGlitch>().intensity = 1;
                currentDoor.GetComponent<Door_2_5>().SetObjects(objectToHide, objectToShow, blackFade);
                break;
            case 1:
                currentDoor = Instantiate(glitchDoorPrefab, transform);
                currentDoor.transform.position = Player2_5D.player.transform.position + new Vector3(0, 0, 2.75f);
                currentDoor.transform.GetChild(0).GetComponent<SplitGlitch>().intensity = 1;
                currentDoor.GetComponent<Door_2_5>().SetObjects(objectToHide, objectToShow, blackFade);
                break;
            case 2:
                currentDoor = Instantiate(glitchDoorPrefab, transform);
                currentDoor.transform.position = Player2_5D.player.transform.position + new Vector3(0, 0, 1.25f);
                currentDoor.transform.GetChild(0).GetComponent<SplitGlitch>().intensity = 1;
                currentDoor.GetComponent<Door_2_5>().SetObjects(objectToHide, objectToShow, blackFade);
                break;
            case 3:
                curEndlesssWalkTime = 0;
                SpawnEndlessDoors();
                break;
        }
        currentState++;
    }

    private void UpdateFootTap()
    {
        // Mathf.Lerp clamps its fraction, so shaking grows from 0 to 0.05 over the walk and then
        // stays there; at 60 of 120 s it is 0.025.
        float scanlineIntensity = Mathf.Lerp(0, .05f, curEndlesssWalkTime / endlessWalkTimeTrigger);

        shakeBox.transform.GetChild(0).GetChild(1).GetComponent<ObjectShaker>().InitiateShake(scanlineIntensity, true);
        shakeBox.transform.GetChild(0).GetChild(0).GetComponent<ObjectShaker>().InitiateShake(scanlineIntensity, true);
        if (currentDoor != null)
        {
            float triggerDistance = 0;
            if (currentState == 1)
                triggerDistance = firstStateDistance;
            else if (currentState == 2)
                triggerDistance = secondStateDistance;
            else if (currentState == 3)
                triggerDistance = thirdStateDistance;


            // With a door present, volume, shake and the next interval come from the current
            // step's tapData entry, given the player's distance and that step's trigger distance.
            tapTimer -= Time.deltaTime;
            if (tapTimer <= 0f)
            {
                float distance = Vector3.Distance(Player2_5D.player.transform.position, currentDoor.transform.position);
                Tap(tapData[currentState].GetVolume(distance, triggerDistance), tapData[currentState].GetShakeIntensity(distance, triggerDistance));
                tapTimer = tapData[currentState].GetTapTime(distance, triggerDistance);
            }

            

            // Each tap sets scanLineJitter, which then decays by 3.5 per second, so a jitter of
            // 0.75 fades in about 0.21 s.
            if (Camera.main.GetComponent<AnalogGlitch>().scanLineJitter > 0)
            {
                Camera.main.GetComponent<AnalogGlitch>().scanLineJitter -= Time.deltaTime * 3.5f;
            }
        }
        else
        {
            // Without a door (between steps or in the endless row), taps ease from tapData[3]'s
            // values toward volume 0.5 and shake 0.75, and the interval shrinks from 1.25 s to 0.4
            // s; at 60 of 120 s the interval is 0.825 s.
            tapTimer -= Time.deltaTime;
            if (tapTimer <= 0f)
            {
                float param = Mathf.Lerp(tapData[3].GetVolume(1, 1), .5f, curEndlesssWalkTime / endlessWalkTimeTrigger);
                float shakepar = Mathf.Lerp(tapData[3].GetShakeIntensity(1, 1), .75f, curEndlesssWalkTime / endlessWalkTimeTrigger);
                currentTapTime = Mathf.Lerp(1.25f, 0.4f, curEndlesssWalkTime / endlessWalkTimeTrigger);

                Tap(param, shakepar);
                tapTimer = currentTapTime;
            }

            if (Camera.main.GetComponent<AnalogGlitch>().scanLineJitter > 0)
            {
                Camera.main.GetComponent<AnalogGlitch>().scanLineJitter -= Time.deltaTime * 3.5f;
            }
        }
    }

     
    /// <summary>
    /// One tap: fires the tall figure's animator trigger, sets its audio volume, and sets the
    /// jitter that UpdateFootTap then decays.
    /// </summary>
    private void Tap(float volume = .5f, float scanline = .75f)
    {
        tallMan.GetComponent<Animator>().SetTrigger("tap");
        tallMan.GetComponent<AudioSource>().volume = volume;
        Camera.main.GetComponent<AnalogGlitch>().scanLineJitter = scanline;
    }

    private void SpawnEndlessDoors()
    {
        endlessDoors = new List<Transform>();
        isEndlessDoors = true;
        // Spawns 17 doors one unit apart at x offsets -8 to +8 from the player, at y 0 and the
        // player's z plus 1.25, so index 8 sits at the player's x. Setting isEndlessDoors hands
        // Update over to the endless branch.
        for (int i = -8; i <= 8; ++i)
        {
            GameObject lastDoor = Instantiate(glitchDoorPrefab, transform);
            lastDoor.transform.position = new Vector3(Player2_5D.player.transform.position.x + i, 0, Player2_5D.player.transform.position.z + 1.25f);
            lastDoor.transform.GetChild(0).GetComponent<SplitGlitch>().intensity = 1;
            lastDoor.GetComponent<Door_2_5>().SetObjects(objectToHide, objectToShow, blackFade);
            endlessDoors.Add(lastDoor.transform);
        }
        endlessXCheckMax = endlessDoors[8].transform.position.x;
        endlessXCheckMin = endlessDoors[8].transform.position.x;
    }

    public void RemoveDoors()
    {
        // Must follow SpawnEndlessDoors, since otherwise endlessDoors is null. Non-buddy doors get
        // removing set before glitching out, and every door, the buddy door included, glitches out
        // its first child.
        foreach (Transform t in endlessDoors)
        {
            if (t.gameObject.name != "BUDDY DOOR")
            {
                t.transform.GetChild(0).GetComponent<SplitGlitch>().removing = true;
                t.transform.GetChild(1).GetChild(0).GetComponent<SplitGlitch>().removing = true;
                if (t.transform.GetChild(1).childCount > 0)
                {
                    t.transform.GetChild(1).GetChild(0).GetComponent<SplitGlitch>().removing = true;
                    t.transform.GetChild(1).GetChild(0).GetComponent<SplitGlitch>().GlitchOut();
                }
            }
            t.transform.GetChild(0).GetComponent<SplitGlitch>().GlitchOut();
        }

        // Leaving endless mode with an empty list stops wrapping and walk counting, and taps
        // continue on the fallback timing.
        tallMan.GetComponent<BoxCollider>().enabled = true;
        endlessDoors = new List<Transform>();
        isEndlessDoors = false;
    }
}
