/*
 * Controls the chasing arm and hand. Outside the house the arm turns toward the player and
 * stretches along its local z each frame. SendToDoor moves the arm to a door, where after a short
 * delay it breaks the door open, slides through it and then chases again. ResetChase, triggered
 * when the hand touches the player, rebuilds the start room and returns the player and arm to
 * their starting poses behind a black screen. Other scripts reach it through the static buddyHand
 * field set in Awake.
 */
using UnityEngine;

public class BuddyHandController3D : MonoBehaviour
{
    public Transform hand;
    /// <summary>
    /// Scales of the five nested transforms, saved so ResetArmScale can undo the stretching.
    /// </summary>
    private Vector3 originalArmScale, originalSubArmScale, originalHandSpotScale, originalBuddyHandScale, originalBuddyHandModelScale;
    private Vector3 spawnLocalPosition, spawnParentPosition;

    [SerializeField] public MeshRenderer originalThem;
    public bool atFinalDoor;

    private bool outsideOfHouse, lookingForPlayer, knocked, brokeDoor;
    /// <summary>
    /// lookAtTimer is the 0..1 progress of the turn toward the target; doorTimer is the delay
    /// before the door breaks.
    /// </summary>
    private float doorEnterTime, lookAtTimer, doorTimer = 1;
    private Vector3 doorStartPos;
    private Quaternion startRot;
    [SerializeField] private GameObject armPrefab;
    [SerializeField] private AudioClip chaseSound, knockSound, doorBreakSound;
    public static bool hasStarted;
    [SerializeField] private float stretchSpeed = 0.25f;
    private Transform armParent;
    public Transform doorArmChunk;
    private bool atDoor;
    private Vector3 curChaseTarget;
    private Transform door, originalArmParent;
    private Vector3 targetDoorStop;
    public GameObject currentRoomTrigger;
    [SerializeField] private Transform startHouseTransform;

    // Chase Respawn Settings
    [Header("Chase Respawn Settings")]
    [SerializeField] private string[] caughtWords;
    [SerializeField] private TextSpiller3D spiller;
    [SerializeField] private GameObject startRoomPrefab;
    [SerializeField] private Vector3 startRoomPosition, chaseResetPosition, chaseResetEulerAngles;
    [SerializeField] private float endStopDistance = 7.5f;
    private bool resettingChase;
    private float resetTimer = 1.5f;
    [SerializeField] private GameObject blackScreen;
    [SerializeField] private ThemHumController humController;

    /// <summary>
    /// The arm is detached from doorArmChunk to its grandparent here, after the spawn pose relative
    /// to doorArmChunk has been recorded for ResetChase.
    /// </summary>
    void Awake()
    {
        buddyHand = this;
        doorArmChunk = transform.parent;
        originalArmParent = transform.parent.parent;
        originalArmScale = transform.localScale;
        originalSubArmScale = transform.GetChild(0).localScale;
        originalHandSpotScale = transform.GetChild(0).GetChild(0).localScale;
        originalBuddyHandScale = transform.GetChild(0).GetChild(0).GetChild(0).localScale;
        originalBuddyHandModelScale = transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).localScale;
        hand = transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0);
        spawnLocalPosition = transform.localPosition;
        spawnParentPosition = transform.parent.localPosition;
        transform.parent = originalArmParent;
        RenderSettings.fogStartDistance = 5;
        RenderSettings.fogColor = new Color(0.098f, 0.098f, 0.098f);
        RenderSettings.fogEndDistance = 15;
        hasStarted = true;
        outsideOfHouse = true;
        humController.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        hand.GetComponent<ObjectShaker>().InitiateShake(0.25f, true);
        if (resettingChase)
        {
            // Counts down the black-screen pause started by ResetChase, then frees the player with
            // zeroed body and camera rotation.
            resetTimer -= Time.deltaTime;
            if (resetTimer <= 0)
            {
                blackScreen.gameObject.SetActive(false);
                Player3D.UnFreeze();
                Player3D.player.transform.localEulerAngles = Vector3.zero;
                Player3D.player.transform.GetChild(0).localEulerAngles = Vector3.zero;
                Player3D.player.transform.GetChild(0).GetComponent<FPSCamera>().ResetRotation();
                resettingChase = false;
            }
        }

        if (outsideOfHouse)
        {
            // Only outside the house does the target follow the player; inside, it keeps the value
            // given by SetTarget or set earlier.
            curChaseTarget = Player3D.player.transform.position;
        }
        else
        {
            float dist = Vector3.Distance(Player3D.player.transform.position, hand.transform.position);
            if (dist < 10)
            {
                // Within 10 units the effects rise as the hand nears, e.g. at 5 units colour drift
                // is 0.125 and shake is 0.05.
                Player3D.player.transform.GetChild(0).GetComponent<Kino.AnalogGlitch>().colorDrift = Mathf.Lerp(0.25f, 0, dist / 10);
                Player3D.player.transform.GetChild(0).GetComponent<ObjectShaker>().InitiateShake(Mathf.Lerp(0.1f, 0, dist / 10), true);
            }
        }

        if (atFinalDoor)
        {
            // Pinning the timer at 1 makes LookAtPlayer face the target at once instead of easing.
            lookAtTimer = 1;
            doorArmChunk.GetComponent<MeshRenderer>().enabled = false;
        }

        if (!atDoor && hasStarted)
        {
            LookAtPlayer();
            ReachTowardsPlayer();
        }

        if (atDoor)
        {
            hasStarted = true;
            doorTimer -= Time.deltaTime;
            if (doorTimer < 0.5f && !knocked)
            {
                knocked = true;
            }
            // After the delay the door is forced open, the break sound plays once, and
            // doorArmChunk slides 7.5 units forward with an eased curve; at 2.75 per second the
            // slide takes about 0.36 s, or about 0.05 s at the final door, where it starts from
            // 0.85.
            if (doorTimer <= 0)
            {
                doorArmChunk.GetComponent<MeshRenderer>().enabled = true;
                door.GetComponent<ChaseDoor3D>().enabled = true;
                door.GetComponent<ChaseDoor3D>().BuddyForceOpen();
                if (!brokeDoor)
                {
                    brokeDoor = true;
                    GetComponent<AudioSource>().PlayOneShot(doorBreakSound);
                    Player3D.player.transform.GetChild(0).GetComponent<ObjectShaker>().InitiateShake(0.05f, true);
                }
                doorEnterTime += (Time.deltaTime * 2.75f);
                if (doorEnterTime > 1)
                {
                    doorEnterTime = 1;
                }
                doorArmChunk.transform.position = Vector3.Lerp(doorStartPos, targetDoorStop, Mathf.SmoothStep(0, 1, doorEnterTime));
                if (doorEnterTime >= 1)
                {
                    // Once through, the arm is detached from the chunk and resumes chasing.
                    transform.parent = originalArmParent;
                    lookingForPlayer = true;
                    atDoor = false;
                }
            }
        }

        float distanceFromPlayer = Vector3.Distance(hand.transform.position, Player3D.player.transform.position);
        if (atFinalDoor && distanceFromPlayer < endStopDistance)
        {
            // Disabling the component stops every later Update, freezing the hand in place for the
            // ending.
            enabled = false;
        }
    }

    void ReachTowardsPlayer()
    {
        // The hand spot is detached while the arm scales, so the hand itself does not stretch;
        // reparenting keeps its world scale, and ResetArmScale later restores the saved local
        // scales.
        Transform handSpot = transform.GetChild(0).GetChild(0).GetChild(0);
        handSpot.transform.parent = null;
        // The arm grows by stretchSpeed in z per second, e.g. 0.25 units of scale per second by
        // default.
        transform.localScale += new Vector3(0, 0, 1) * Time.deltaTime * stretchSpeed;
        handSpot.transform.parent = transform.GetChild(0).GetChild(0);
        // Re-zeroing puts the hand back at the end of the stretched arm.
        handSpot.transform.localPosition = Vector3.zero;
    }

    public void SetTarget(Vector3 pos)
    {
        curChaseTarget = pos;
    }

    void LookAtPlayer()
    {
        Vector3 targetPos = curChaseTarget;
        Vector3 direction = targetPos - transform.position;
        // Eases from startRot toward the target over about 0.21 seconds, since the timer gains
        // 4.75 per second.
        transform.rotation = Quaternion.Lerp(startRot, Quaternion.LookRotation(direction), Mathf.SmoothStep(0, 1, lookAtTimer));
        if (lookAtTimer < 1)
        {
            lookAtTimer += Time.deltaTime * 4.75f;
        }
    }
    
    void ResetArmScale()
    {
        transform.localScale = originalArmScale;
        transform.GetChild(0).localScale = originalSubArmScale;
        transform.GetChild(0).GetChild(0).localScale = originalHandSpotScale;
        transform.GetChild(0).GetChild(0).GetChild(0).localScale = originalBuddyHandScale;
        transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).localScale = originalBuddyHandModelScale;
    }

    /// <summary>
    /// Parenting the chunk to the door only serves to place it at a door-relative offset; it is
    /// then moved back under the original parent, keeping that world pose.
    /// </summary>
    public void SendToDoor(Transform door)
    {
        transform.parent = doorArmChunk;
        doorArmChunk.localScale = new Vector3(1, 1, 14.4f);
        transform.localEulerAngles = Vector3.zero;
        ResetArmScale();
        transform.localPosition = new Vector3(0, 0, 0.69f);
        doorArmChunk.parent = door;
        doorArmChunk.transform.localPosition = new Vector3(0.65f, 1.6f, 7.15f);
        doorArmChunk.transform.localEulerAngles = new Vector3(0, 180, 0);
        doorArmChunk.transform.parent = originalArmParent;
        atDoor = true;
        this.door = door;
        doorEnterTime = 0;
        doorTimer = 1;
        // At the final door the hand's audio is muted and the break and slide are shortened, while
        // each call here multiplies the stretch speed by 7.5.
        if (atFinalDoor)
        {
            hand.GetComponent<AudioSource>().enabled = false;
            doorEnterTime = 0.85f;
            stretchSpeed *= 7.5f;
            doorTimer = 0.025f;
        }
        // The start position and the 7.5-unit forward stop are taken after placement, so the
        // Update slide runs from the doorway inward.
        doorStartPos = doorArmChunk.transform.position;
        // Resetting lookAtTimer and startRot makes the arm ease from its current rotation toward
        // the new target.
        lookAtTimer = 0;
        startRot = transform.rotation;
        knocked = false;
        brokeDoor = false;
        lookingForPlayer = false;
        doorArmChunk.gameObject.SetActive(true);
        targetDoorStop = doorArmChunk.transform.position + doorArmChunk.transform.forward * 7.5f;
        outsideOfHouse = false;
    }

    public static BuddyHandController3D buddyHand = null;

    /// <summary>
    /// Must run with caughtWords non-empty, since a random index into it is taken.
    /// </summary>
    public void ResetChase()
    {
        originalThem.enabled = true;
        ChaseHouseBuilder.builder.ResetRoomCount();
        ChaseHouseBuilder.builder.tallMan.enabled = true;
        curChaseTarget = Player3D.player.transform.position;
        atDoor = false;
        Player3D.player.transform.position = chaseResetPosition;
        Player3D.player.transform.eulerAngles = chaseResetEulerAngles;
        Player3D.player.transform.parent = null;
        GameObject startHouse = Instantiate(startRoomPrefab);
        startHouse.transform.parent = startHouseTransform;
        startHouse.transform.localPosition = startRoomPosition;
        startHouse.transform.localEulerAngles = Vector3.zero;
        // The newly spawned start room is added only after the room list is cleared, so it is the
        // only entry left.
        ChaseHouseBuilder.ClearAllRooms();
        ChaseHouseBuilder.builder.allRooms.Add(startHouse);
        blackScreen.gameObject.SetActive(true);
        blackScreen.GetComponent<Renderer>().material.SetFloat("_DissolveValue", 1);
        resettingChase = true;
        // Update counts this down and then hides the black screen and unfreezes the player.
        resetTimer = 2;
        spiller.Spill(caughtWords[Random.Range(0, caughtWords.Length)], 2);
        spiller.GetComponent<AudioSource>().Play();
        outsideOfHouse = true;
        // The arm is put back under doorArmChunk to restore its spawn pose, then detached again as
        // in Awake.
        transform.parent = doorArmChunk;
        transform.parent.localPosition = spawnParentPosition;
        transform.localPosition = spawnLocalPosition;
        transform.localEulerAngles = Vector3.zero;
        doorArmChunk.localScale = new Vector3(1, 1, 14.4f);
        Player3D.player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        ResetArmScale();
        Player3D.Freeze();
        transform.parent = originalArmParent;
    }
}
