/*
 * Animates a creature head made of a bobbing head, a moving jaw, a breakable bottom jaw and two
 * twitching mandibles, and turns rises in the parent actor's FP into jaw break stages. Each frame
 * Update checks FP against three thresholds, then runs the head, jaw and mandible animations, and
 * starts a short roar whenever rapid roaring is on and no roar is running. The third break drops
 * the bottom jaw away, shows the tongue and gives the parent its phase-two attack list. Sounds and
 * collision damage go through the parent's Move_Snoodlewonker_SubwaySmash.
 */
using UnityEngine;

public class SnoodlewonkerController_V2 : MonoBehaviour {
    public static bool SnoodleDone = false;
    [Header("Head")]
    [SerializeField] private float Head_MaxY;
    [SerializeField] private float Head_MinY;
    [SerializeField] private float headJourneyTime = 1.0f;
    private float startHeadTime;
    private float head_TargetY;
    private bool movingHeadUp;
    private Vector3 headStartPosition;
    [Header("Jaw")]
    [SerializeField] private Transform jawTransform;
    [SerializeField] private Transform bottomJawTransform;
    [SerializeField] private float Jaw_MaxY = -2.75f;
    [SerializeField] private float Jaw_MinY = -3.25f;
    [SerializeField] private float jawJourneyTime = 1.0f;
    private float startJawTime;
    private float jaw_TargetY;
    private bool closingJaw;
    private Vector3 jawStartPosition;
    private bool jawCanMove;
    private float headTimerDelay;
    private bool jawClosed;
    /// <summary>
    /// Break stage from 0 to 3. Update checks only stages 0 to 2, so stage 3 is final.
    /// </summary>
    private int currentJawState;
    /// <summary>
    /// Idle countdown before a twitch burst. While it is above zero, the mandibles are not updated.
    /// </summary>
    private float mandableTwitchDelay;
    /// <summary>
    /// Pause before each single twitch within a burst.
    /// </summary>
    private float mandableTwitchTimer;
    [SerializeField] private float breakSpeed = 7.5f;
    /// <summary>
    /// Twitches finished in the current burst. After six, the mandibles return to rest.
    /// </summary>
    private int twitchCount;
    [Header("Mandables")]
    [SerializeField] private Transform mandableL;
    [SerializeField] private Transform mandableR;
    [SerializeField] private float maxTwitchOffset = 10.0f;
    [SerializeField] private float twitchSpeed;
    [SerializeField] private float twitchWait;
    /// <summary>
    /// Target z angles. The right target is the rest angle minus the offset and the left is the
    /// rest angle plus it, so the two twitch as mirror images.
    /// </summary>
    private float rMandableRot;
    private float lMandableRot;
    private Vector3 originalRightMandableAngle;
    private Vector3 originalLeftMandableAngle;
    [Header("Roar")]
    [SerializeField] private float roarJawInstensity;
    [SerializeField] private float roarJawSpeed = 20.0f;
    private bool roaring;
    /// <summary>
    /// Jaw Y when the roar began. The roar jitters around it and restores it when the roar ends.
    /// </summary>
    private float startRoarY;
    private float targetRoarY;
    private float currentRoarTimer;
    [SerializeField] private EnemyEncounterMove phaseTwoMove1;
    [SerializeField] private EnemyEncounterMove phaseTwoMove2;
    [SerializeField] private bool jawMotionDisabled;
    [SerializeField] private bool headMotionDisabled;

    /// <summary>
    /// Highest FP read from the parent so far, starting at 0. Break checks run only when FP rises
    /// above it.
    /// </summary>
    private float curHealth;
    [SerializeField] private float break1Health;
    [SerializeField] private float break2Health;
    [SerializeField] private float break3Health;
    [SerializeField] private bool rapidRoaring;
    [SerializeField] private GameObject tongue;
    [SerializeField] private AudioClip jawRipSound;
    [SerializeField] private AudioClip impactSound;
    private bool jawBreaking;

    /// <summary>
    /// One flag per partyMemberOrder, 0 to 2. Once a flag is set, further collisions with that
    /// member deal no damage, and nothing in this class clears the flags.
    /// </summary>
    public bool[] friendlyHits = new bool[3];

    // Use this for initialization
    void Start () {
        // movingHeadUp starts true, so the first head target is near Head_MaxY.
        startHeadTime = Time.time;
        movingHeadUp = true;
        GetNewHeadPosition();

        // Holds the head still for the first 0.75 s. When the delay runs out, Update restarts the
        // timing and picks the next target, which is near Head_MinY.
        headTimerDelay = 0.75f;

        // closingJaw starts true, so the first jaw target is near Jaw_MaxY. With the defaults that
        // is a Y between -2.80 and -2.75, and the next is between -3.25 and -3.20.
        closingJaw = true;
        startJawTime = Time.time;
        GetNewJawPosition();

        // The first twitch burst starts after 2 to 3.5 s. The starting angles are kept as the rest
        // pose the mandibles return to after each burst.
        mandableTwitchDelay = Random.Range(2.0f, 3.5f);
        originalLeftMandableAngle = mandableL.localEulerAngles;
        originalRightMandableAngle = mandableR.localEulerAngles;
    }
    void Update()
    {
        // curHealth is updated before the chain, and the chain advances one stage. If FP jumps
        // past two thresholds in one frame, only one stage is taken, and the next waits for a
        // further rise in FP. Nothing is checked without a parent that has an EnemyEncounterActor.
        if(transform.parent != null && transform.parent.GetComponent<EnemyEncounterActor>() != null && transform.parent.GetComponent<EnemyEncounterActor>().GetCurrentFP() > curHealth){
            curHealth = transform.parent.GetComponent<EnemyEncounterActor>().GetCurrentFP();
            if(currentJawState == 0 && curHealth >= break1Health){
                NextJawState();
            }else if(currentJawState == 1 && curHealth >= break2Health){
                NextJawState();
            }else if(currentJawState == 2 && curHealth >= break3Health){
                NextJawState();
            }
        }

        if(!headMotionDisabled){
            if(headTimerDelay > 0.0f){
                headTimerDelay -= Time.deltaTime;
                if(headTimerDelay <= 0.0f){
                    startHeadTime = Time.time;
                    GetNewHeadPosition();
                }
            }else{
                UpdateHead();
            }
        }

        UpdateJaw();

        // When the delay reaches zero, the burst starts with a random offset. For example, an
        // offset of 4 with rest angles of 30 (right) and 20 (left) gives targets of 26 and 24.
        if(mandableTwitchDelay > 0.0f){
            mandableTwitchDelay -= Time.deltaTime;
            if(mandableTwitchDelay <= 0.0f){
                float newOffset = Random.Range(1.0f, maxTwitchOffset);
                rMandableRot = originalRightMandableAngle.z - newOffset;
                lMandableRot = originalLeftMandableAngle.z + newOffset;
                twitchCount = 0;
                mandableTwitchTimer = twitchWait;
            }
        }else{
            UpdateMandables();
        }

        // Roar ignores calls while a roar runs, so rapid roaring chains 0.15 s roars back to back.
        // Each call also shakes the camera.
        if(rapidRoaring && !roaring){
            Roar(0.15f);
        }
    }

    public void Roar(float roarTime)
    {
        // The shake comes before the roaring check, so calls made during a roar still shake the
        // camera without restarting the jaw jitter.
        Camera.main.gameObject.GetComponent<ObjectShaker>().InitiateShake(0.20f, false);

        if(roaring){
            return;
        }

        currentRoarTimer = roarTime;
        roaring = true;
        startRoarY = jawTransform.localPosition.y;
        targetRoarY = startRoarY + Random.Range(-roarJawInstensity, roarJawInstensity);
    }

    void UpdateHead(){
        Vector3 centerPosition = new Vector3(transform.localPosition.x, head_TargetY, transform.localPosition.z);
        // The fraction grows with the time since the last pick and is applied as a Slerp from the
        // current position, easing the head toward the target. With headJourneyTime 1.0, a new
        // target is picked once 0.009 s have passed.
        float fracJourney = (Time.time - startHeadTime) / headJourneyTime;
        transform.localPosition = Vector3.Slerp(transform.localPosition, centerPosition, fracJourney);
        
        if(fracJourney >= 0.009f){
            GetNewHeadPosition();
        }
    }
    void GetNewHeadPosition(){
        headStartPosition = transform.localPosition;
        startHeadTime = Time.time;

        // Alternates direction on each call, picking a Y within 0.05 below Head_MaxY or within
        // 0.05 above Head_MinY.
        if(movingHeadUp){
            movingHeadUp = false;
            head_TargetY = Random.Range(Head_MaxY - 0.05f, Head_MaxY);
        }else{
            movingHeadUp = true;
            head_TargetY = Random.Range(Head_MinY, Head_MinY + 0.05f);
        }
    }

    void UpdateJaw(){
        // Runs before the roar and disabled-motion checks, so the break animation plays in every
        // jaw state.
        if(jawBreaking){
            bottomJawTransform.transform.Translate(Vector3.down * Time.deltaTime * breakSpeed);
            // Translate moves the bottom jaw along its own axes at breakSpeed, 7.5 units per
            // second by default. At local y -10 it hides the sprites of the jaw and of its first
            // child, which must exist.
            if(bottomJawTransform.transform.localPosition.y <= -10.0f){
                jawBreaking = false;
                bottomJawTransform.GetComponent<SpriteRenderer>().enabled = false;
                bottomJawTransform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
            }
        }

        if(!roaring){
            // Stops only the idle motion. A roar still moves the jaw.
            if(jawMotionDisabled){
                return;
            }

            Vector3 centerPosition = new Vector3(jawTransform.localPosition.x, jaw_TargetY, jawTransform.localPosition.z);
            float fracJourney = (Time.time - startJawTime) / jawJourneyTime;
            jawTransform.localPosition = Vector3.Slerp(jawTransform.localPosition, centerPosition, fracJourney);
            
            if(fracJourney >= 0.009f){
                GetNewJawPosition();
            }
        }else{
            // When the countdown ends, the jaw snaps back to startRoarY and roaring is cleared, so
            // idle motion resumes on the next frame.
            currentRoarTimer -= Time.deltaTime;
            if(currentRoarTimer <= 0.0f){
                roaring = false;
                jawTransform.localPosition = new Vector3(jawTransform.localPosition.x, startRoarY, jawTransform.localPosition.z);
            }
            Vector3 centerPosition = new Vector3(jawTransform.localPosition.x, targetRoarY, jawTransform.localPosition.z);
            jawTransform.localPosition = Vector3.MoveTowards(jawTransform.localPosition, centerPosition, Time.deltaTime * roarJawSpeed);

            // Each time the jaw comes within 0.1 of its target, a new random target within
            // roarJawInstensity of the start is picked, which makes the jaw shake.
            if(Vector3.Distance(jawTransform.localPosition, centerPosition) <= 0.1f){
                targetRoarY = startRoarY + Random.Range(-roarJawInstensity, roarJawInstensity);
            }
        }
    }
    void GetNewJawPosition(){
        jawStartPosition = jawTransform.localPosition;
        startJawTime = Time.time;

        if(closingJaw){
            closingJaw = false;
            jaw_TargetY = Random.Range(Jaw_MaxY - 0.05f, Jaw_MaxY);
        }else{
            closingJaw = true;
            jaw_TargetY = Random.Range(Jaw_MinY, Jaw_MinY + 0.05f);
        }
    }

    /// <summary>
    /// After each twitchWait pause, both mandibles rotate toward their targets at twitchSpeed
    /// degrees per second. Only the right mandible reaching its target ends a twitch, and the left
    /// simply follows.
    /// </summary>
    void UpdateMandables(){
        if(mandableTwitchTimer > 0.0f){
            mandableTwitchTimer -= Time.deltaTime;
        }else{
            bool done = false;
            if(twitchCount < 6){
                if(mandableR.localEulerAngles.z > rMandableRot){
                    mandableR.localEulerAngles -= new Vector3(0.0f, 0.0f, twitchSpeed * Time.deltaTime);
                    if(mandableR.localEulerAngles.z <= rMandableRot){
                        done = true;
                    }
                }else if(mandableR.localEulerAngles.z < rMandableRot){
                    mandableR.localEulerAngles += new Vector3(0.0f, 0.0f, twitchSpeed * Time.deltaTime);
                    if(mandableR.localEulerAngles.z >= rMandableRot){
                        done = true;
                    }
                }

                if(mandableL.localEulerAngles.z > lMandableRot){
                    mandableL.localEulerAngles -= new Vector3(0.0f, 0.0f, twitchSpeed * Time.deltaTime);
                }else if(mandableL.localEulerAngles.z < lMandableRot){
                    mandableL.localEulerAngles += new Vector3(0.0f, 0.0f, twitchSpeed * Time.deltaTime);
                }

                if(done){
                    float newOffset = Random.Range(1.0f, maxTwitchOffset);
                    rMandableRot = originalRightMandableAngle.z - newOffset;
                    lMandableRot = originalLeftMandableAngle.z + newOffset;
                    mandableTwitchTimer = twitchWait;
                    twitchCount++;
                }
            }else{
                // After six twitches, both rotate back to rest. When the right one arrives, the
                // idle delay restarts, and from then on this method is no longer called until the
                // next burst.
                if(mandableR.localEulerAngles.z < originalRightMandableAngle.z){
                    mandableR.localEulerAngles += new Vector3(0.0f, 0.0f, twitchSpeed * Time.deltaTime);
                }else{
                    mandableR.localEulerAngles = originalRightMandableAngle;
                    mandableTwitchDelay = Random.Range(2.0f, 3.5f);
                }

                if(mandableL.localEulerAngles.z > originalLeftMandableAngle.z){
                    mandableL.localEulerAngles -= new Vector3(0.0f, 0.0f, twitchSpeed * Time.deltaTime);
                }else{
                    mandableL.localEulerAngles = originalLeftMandableAngle;
                }
            }
        }
    }

    /// <summary>
    /// Stages 0 and 1 set fixed cracked poses for the bottom jaw. Stage 2 starts the fall, plays
    /// the rip sound, shows the tongue and switches attacks, which needs
    /// Move_Snoodlewonker_SubwaySmash and EnemyEncounterActor on the parent. The counter increases
    /// even past 2, where nothing else happens.
    /// </summary>
    public void NextJawState(){
        if(currentJawState == 0){
            bottomJawTransform.localPosition = new Vector3(0.14f, -0.45f);
            bottomJawTransform.localEulerAngles = new Vector3(0.0f, 0.0f, 6.33f);
        }else if(currentJawState == 1){
            bottomJawTransform.localPosition = new Vector3(0.30f, -0.65f);
            bottomJawTransform.localEulerAngles = new Vector3(0.0f, 0.0f, 10.49f);
        }else if(currentJawState == 2){
            jawBreaking = true;
            transform.parent.GetComponent<Move_Snoodlewonker_SubwaySmash>().PlaySound(jawRipSound);
            tongue.gameObject.SetActive(true);
            InitiatePhase2();
        }
        currentJawState++;
    }

    void InitiatePhase2(){
        // Replaces any earlier extraAttacks with four entries that alternate the two phase-two
        // moves.
        transform.parent.GetComponent<EnemyEncounterActor>().extraAttacks = new EnemyEncounterMove[4]{phaseTwoMove1, phaseTwoMove2, phaseTwoMove1, phaseTwoMove2};
    }

    void OnCollisionEnter(Collision other){
        if(other.gameObject.GetComponent<FriendlyEncounterActor>() != null){
            // partyMemberOrder indexes a three-slot array, so values outside 0 to 2 throw.
            if(friendlyHits[other.gameObject.GetComponent<FriendlyEncounterActor>().partyMemberOrder]){
                return;
            }
            friendlyHits[other.gameObject.GetComponent<FriendlyEncounterActor>().partyMemberOrder] = true;
            transform.parent.GetComponent<Move_Snoodlewonker_SubwaySmash>().PlaySound(impactSound);
            // Deals damage without ending the move, so the smash can go on to hit other members.
            transform.parent.GetComponent<Move_Snoodlewonker_SubwaySmash>().PerformDamage(false, other.gameObject.GetComponent<FriendlyEncounterActor>());
        }
    }
}
