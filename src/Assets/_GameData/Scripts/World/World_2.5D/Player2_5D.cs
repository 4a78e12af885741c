/*
 * Drives the player character in the 2.5D world scenes. Update reads one-shot keys for the party
 * menu, digging and the lantern and picks walk or stop animation triggers, while FixedUpdate reads
 * the held direction keys, moves the player through MovePlayer and runs interaction. MovePlayer
 * and Interact each cast three parallel rays in the facing direction; the short ones block
 * movement and the longer ones find an NPC to talk to or a button to press. Trigger callbacks
 * track conversation regions, fire buddy messages and start door transitions. The isFrozen and
 * canInteract flags gate all of this, and other objects set them through FreezePlayer and
 * UnfreezePlayer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Each instance registers itself in a static field in Awake; an instance with locked set skips
/// almost all setup and per-frame work and only answers calls such as SetDirection.
/// </summary>
public class Player2_5D : MonoBehaviour
{
    /// <summary>
    /// Blocks movement, interaction and most key handling while true; FreezePlayer sets it and
    /// UnfreezePlayer clears it.
    /// </summary>
    private bool isFrozen;

    /// <summary>
    /// Start and UnfreezePlayer overwrite this with the walk or skate speed unless SetSpeed has set
    /// slow.
    /// </summary>
    public float moveSpeed = 2.75f;

    private float defaultWalkSpeed = 3.25f;

    private float rollerSkateSpeed = 4.5f;

    public enum direction
    {
        LEFT,
        RIGHT,
        UP,
        DOWN
    }


    /// <summary>
    /// Facing used by the animation switch in Update and by Interact to pick its ray direction;
    /// SetDirection keeps it in step with the idle trigger.
    /// </summary>
    public direction currentDir;

    private Transform playerSprite;

    /// <summary>
    /// Set by FixedUpdate and MovePlayer, read one frame later by Update to choose walk or stop
    /// animation triggers.
    /// </summary>
    public bool isMoving;

    private Vector3 collisionBoxCenter;

    [SerializeField]
    private float collisionPointOffset;

    private GameObject mainCam;

    /// <summary>
    /// Created empty in Start for non-locked instances.
    /// </summary>
    public List<string> exploredItems;

    //Singleton
    public static Player2_5D player;

    /// <summary>
    /// Filled instead of player when isFakePlayer is set, so a second controller in the scene does
    /// not replace the main singleton.
    /// </summary>
    public static Player2_5D fakePlayer;

    [SerializeField]
    private GameObject partyMenu;

    /// <summary>
    /// Lower-cased name of the last solid object that blocked a move, emptied when a move goes
    /// through or nothing was hit; static so other scripts can read it.
    /// </summary>
    public static string blockingObject;

    /// <summary>
    /// Cleared by FreezePlayer and set again by FixedUpdate only on a step where the player is
    /// neither frozen nor paused.
    /// </summary>
    private bool canInteract = true;

    /// <summary>
    /// Latches an interact press seen in Update so the next FixedUpdate can act on it; cleared at
    /// the end of every non-locked FixedUpdate.
    /// </summary>
    private bool interactPressed;
    /// <summary>
    /// Frame count of the last FixedUpdate, used to tell whether a physics step has already run in
    /// the current frame.
    /// </summary>
    private int lastFixedFrame = -1;

    public bool interactEnabled = true;

    private bool canOpenInventory;

    /// <summary>
    /// NPC the player will talk to; set when a move is blocked by an enabled, unlocked NPC or when
    /// Interact's rays find one, and cleared when a move goes through.
    /// </summary>
    private NPC objectToInteract;

    private Vector3 prevPosition;

    [SerializeField]
    private bool isFakePlayer;

    /// <summary>
    /// Static and loaded from ZPlayerPrefs in Start; while true the L key does nothing.
    /// </summary>
    public static bool LanternGone;

    /// <summary>
    /// Gates the Tab menu and the K dig key; in build index 4 it stays false until the
    /// GronchoTutorial flag is saved.
    /// </summary>
    private bool canOpenUI;

    [SerializeField]
    private MessageBox buddyBox;

    [SerializeField]
    public bool locked;

    /// <summary>
    /// Set by SetSpeed so Start and UnfreezePlayer keep the custom speed instead of restoring the
    /// default.
    /// </summary>
    private bool slow = false;

    #region Raycast Positions 

    [SerializeField]
    private float playerThickness;

    [SerializeField]
    private float playerWidth;

    [SerializeField]
    private float side_playerWidth;

    /// <summary>
    /// Seconds of continued pushing against the companion before TryPush is called; counted down in
    /// IsColliding.
    /// </summary>
    private float dogPushTime = .1f;

    /// <summary>
    /// Countdown that must reach zero before dogPushTime is refilled to .75; set to .1 on every
    /// step spent pushing the companion.
    /// </summary>
    private float dogDelay = .1f;
    #endregion

    public bool canDig;

    /// <summary>
    /// Extra reach added to the collision ray lengths in Interact, so talking reaches a little
    /// further than blocking.
    /// </summary>
    private float interactionCheckDistance = .15f;

    /// <summary>
    /// Triggers currently overlapped, added once each in OnTriggerStay and removed in
    /// OnTriggerExit.
    /// </summary>
    private List<GameObject> collidingObjects;

    /// <summary>
    /// False for half a second after Awake so trigger contacts in the first moments of a scene do
    /// not fire buddies or doors.
    /// </summary>
    private bool canCollide;

    #region Sounds

    [Header("Extra Sounds")]
    [SerializeField]
    private AudioClip lanternOn;

    [SerializeField]
    private AudioClip lanternOff;

    [SerializeField]
    private AudioClip digSound;

    #endregion


    /// <summary>
    /// Overrides the walk speed until ResetSpeed; slow stops Start and UnfreezePlayer from
    /// replacing it.
    /// </summary>
    public void SetSpeed(float speed)
    {
        slow = true;
        moveSpeed = speed;
    }

    /// <summary>
    /// Restores the speed the player would get at Start: the skate speed if any party member has
    /// roller skates equipped, otherwise the walk speed.
    /// </summary>
    public void ResetSpeed()
    {
        slow = false;
        if (PartyManager.MemberEquipped(EquipmentManager.EquipmentList.RollerSkates))
        {
            moveSpeed = rollerSkateSpeed;
        }
        else
        {
            moveSpeed = defaultWalkSpeed;
        }
    }

    /// <summary>
    /// Registers the singleton before any Start runs, so other scripts can reach Player2_5D.player
    /// from their own Start.
    /// </summary>
    private void Awake()
    {
        if (isFakePlayer)
        {
            fakePlayer = this;
        }
        else
        {
            player = this;
        }



        if (!locked)
        {
            currentDir = direction.DOWN;
            // Faces down with the idle trigger set so the sprite has a pose before the first
            // input.
            SetDirection(currentDir);

            //Collision points
            canCollide = false;
            // Collision is turned back on by EnableCollision after .5 seconds.
            Invoke("EnableCollision", .5f);
        }
    }

    void Start()
    {

        // Update and the sound calls fetch the AudioSource every time, so one must exist before
        // the first frame.
        if (GetComponent<AudioSource>() == null)
        {
            gameObject.AddComponent<AudioSource>();
        }

        if(!locked)
        {
            // Only the value 1 sets these flags; they are never cleared here, so a value set in
            // the inspector or earlier stays.
            if (ZPlayerPrefs.GetInt("LanternGone") == 1)
            {
                LanternGone = true;
            }

            if (ZPlayerPrefs.GetInt("CanDig") == 1)
            {
                canDig = true;
            }

            exploredItems = new List<string>();
            // The first child is taken as the sprite holder, so the child order in the prefab
            // matters.
            playerSprite = transform.GetChild(0);
            mainCam = Camera.main.gameObject;

            //Open UI compatible?
            if (SceneManager.GetActiveScene().buildIndex != 4 || ZPlayerPrefs.GetInt("GronchoTutorial") == 1)
            {
                canOpenUI = true;
            }

            collidingObjects = new List<GameObject>();
            // Input is held off for .1 seconds after Start, until the invoked UnfreezePlayer runs
            // and also applies the speed.
            isFrozen = true;
            Invoke("UnfreezePlayer", .1f);

            // Same speed choice as ResetSpeed, skipped when SetSpeed has already been called.
            if (!slow)
            {
                if (PartyManager.MemberEquipped(EquipmentManager.EquipmentList.RollerSkates))
                {
                    moveSpeed = rollerSkateSpeed;
                }
                else
                {
                    moveSpeed = defaultWalkSpeed;
                }
            }

        }
    }

    /// <summary>
    /// Stores the position as "x/y/z" using default float formatting; for (1.5, 0, -2) the saved
    /// string is "1.5/0/-2".
    /// </summary>
    public void SavePlayerPosition()
    {
        ZPlayerPrefs.SetString("PlayerPosition", transform.position.x + "/" + transform.position.y + "/" + transform.position.z);
    }

    /// <summary>
    /// The leading empty string makes the whole expression string concatenation instead of float
    /// addition.
    /// </summary>
    public void SavePlayerPosition(float x, float y, float z)
    {
        ZPlayerPrefs.SetString("PlayerPosition", "" + x + "/" + y + "/" + z);
    }

    void Update()
    {
        if(!locked)
        {
            // Volume is reapplied every frame, so changes to the world volume take effect at once.
            GetComponent<AudioSource>().volume = SoundVolumeManager.GeneralWorldVolume;

            // A press in a frame without a physics step is left to the next step
            interactPressed |= lastFixedFrame != Time.frameCount && canInteract && !PauseController_2D.paused && (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.E));

            //Re-lock UI if in sequence
            if(ZPlayerPrefs.GetInt("SnoodlewonkerFight") == 1)
            {
                canOpenUI = false;
            }
            else if(!canOpenUI && Input.GetKeyDown(KeyCode.Tab) && (SceneManager.GetActiveScene().buildIndex == 4 && ZPlayerPrefs.GetInt("GronchoTutorial") == 1) || SceneManager.GetActiveScene().buildIndex != 4)
            {
                canOpenUI = true;
            }

            // Tab opens the party menu only outside battle, with no buddy message showing, the
            // menu closed, the player unfrozen, no pause active and pausing allowed.
            if (Input.GetKeyDown(KeyCode.Tab) && !EncounterController.BattleInitiated && canOpenUI 
                && !buddyBox.gameObject.transform.GetChild(0).gameObject.activeInHierarchy && !partyMenu.activeInHierarchy && !isFrozen && !PauseController_2D.paused && PauseController_2D.canPause)
            {
                PartyMenuSoundManager.manager.PlayConfirmSound();
                partyMenu.SetActive(true);
                isFrozen = true;
            }
            // A second route lets Tab open the menu while PartyMenu_CharacterSelect allows
            // overriding the pause, and it unpauses that screen first.
            if (Input.GetKeyDown(KeyCode.Tab) && PartyMenu_CharacterSelect.canOverridePause)
            {
                PartyMenuSoundManager.manager.PlayConfirmSound();
                partyMenu.SetActive(true);
                PartyMenu_CharacterSelect.UnPause();
                isFrozen = true;
            }

            if (Input.GetKeyDown(KeyCode.K) && !isFrozen && !PauseController_2D.paused && PauseController_2D.canPause && !partyMenu.activeInHierarchy && canOpenUI && !buddyBox.gameObject.transform.GetChild(0).gameObject.activeInHierarchy && interactEnabled)
            {
                // The saved CanDig flag or dev mode turns on digging at press time, for cases
                // where the flag was saved after Start.
                if (!canDig && ZPlayerPrefs.GetInt("CanDig") == 1 || PlayerPrefReset.DevMode)
                {
                    canDig = true;
                }

                if (canDig)
                {
                    GetComponent<AudioSource>().PlayOneShot(digSound);
                    DigController.controller.Dig();
                }

            }

            // L toggles the active state of the darkness controller's first child when the player
            // is free, nothing is paused and the lantern is not gone.
            if(!isFrozen && !PauseController_2D.paused && interactEnabled && Input.GetKeyDown(KeyCode.L) && !LanternGone)
            {
                if(DarknessController.darknessController.transform.GetChild(0).gameObject.activeInHierarchy)
                {
                    GetComponent<AudioSource>().PlayOneShot(lanternOff);
                    DarknessController.darknessController.transform.GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    GetComponent<AudioSource>().PlayOneShot(lanternOff);
                    DarknessController.darknessController.transform.GetChild(0).gameObject.SetActive(true);
                }
            }


            //Sprite direction v.2!
            if (isMoving)
            {
                GetComponent<Animator>().ResetTrigger("friendo_idlel");
                GetComponent<Animator>().ResetTrigger("friendo_idler");
                GetComponent<Animator>().ResetTrigger("friendo_idleb");
                GetComponent<Animator>().ResetTrigger("friendo_idlef");

                switch (currentDir)
                {
                    case direction.LEFT:
                        GetComponent<Animator>().SetTrigger("friendo_walkl");
                        GetComponent<Animator>().ResetTrigger("friendo_walkr");
                        GetComponent<Animator>().ResetTrigger("friendo_walkf");
                        GetComponent<Animator>().ResetTrigger("friendo_walkb");
                        GetComponent<Animator>().ResetTrigger("stop");

                        break;
                    case direction.RIGHT:
                        GetComponent<Animator>().SetTrigger("friendo_walkr");
                        GetComponent<Animator>().ResetTrigger("friendo_walkl");
                        GetComponent<Animator>().ResetTrigger("friendo_walkf");
                        GetComponent<Animator>().ResetTrigger("friendo_walkb");
                        GetComponent<Animator>().ResetTrigger("stop");
                        break;
                    case direction.DOWN:
                        GetComponent<Animator>().SetTrigger("friendo_walkf");
                        GetComponent<Animator>().ResetTrigger("friendo_walkr");
                        GetComponent<Animator>().ResetTrigger("friendo_walkb");
                        GetComponent<Animator>().ResetTrigger("friendo_walkl");
                        GetComponent<Animator>().ResetTrigger("stop");
                        break;
                    default:
                        GetComponent<Animator>().SetTrigger("friendo_walkb");
                        GetComponent<Animator>().ResetTrigger("friendo_walkr");
                        GetComponent<Animator>().ResetTrigger("friendo_walkl");
                        GetComponent<Animator>().ResetTrigger("friendo_walkf");
                        GetComponent<Animator>().ResetTrigger("stop");
                        break;
                }

            }
            else
            {
                GetComponent<Animator>().SetTrigger("stop");
                GetComponent<Animator>().ResetTrigger("friendo_walkf");
                GetComponent<Animator>().ResetTrigger("friendo_walkr");
                GetComponent<Animator>().ResetTrigger("friendo_walkf");
                GetComponent<Animator>().ResetTrigger("friendo_walkb");
            }
        }
    }

    /// <summary>
    /// Requires canInteract, interactEnabled and no buddy message showing; Interact skips this
    /// check when the NPC has forceOverride set.
    /// </summary>
    public bool CanInteract()
    {
        return canInteract && interactEnabled && !buddyBox.gameObject.transform.GetChild(0).gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Movement runs in the physics step, where Time.deltaTime is the fixed step length, so speed
    /// does not depend on frame rate.
    /// </summary>
    private void FixedUpdate()
    {
        if(!locked)
        {
            // Up is checked first, then down, left and right, so with several keys held only the
            // first match moves the player and diagonals never happen.
            collisionBoxCenter = transform.position;

            if (!isFrozen && !PauseController_2D.paused)
            {
                //VeRy JanKy CoDe But KiND oF NeCeSsAry!!!
                if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
                {
                    MovePlayer(direction.UP);
                }
                else if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
                {
                    MovePlayer(direction.DOWN);
                }
                else if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
                {
                    MovePlayer(direction.LEFT);
                }
                else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
                {
                    MovePlayer(direction.RIGHT);
                }
                else
                {
                    isMoving = false;
                    GetComponent<Animator>().SetTrigger("stop");
                    GetComponent<Animator>().ResetTrigger("friendo_walkf");
                    GetComponent<Animator>().ResetTrigger("friendo_walkb");
                    GetComponent<Animator>().ResetTrigger("friendo_walkr");
                    GetComponent<Animator>().ResetTrigger("friendo_walkl"); 
                }

                if(!isFrozen && !PauseController_2D.paused)
                {
                    // canInteract comes back only on a step where the player is free, so an
                    // interaction that froze the player keeps input off until UnfreezePlayer is
                    // called.
                    canInteract = true;
                }

                // The direct GetKeyDown check only counts on the first physics step of a frame;
                // with two steps in one frame the second sees lastFixedFrame equal to the frame
                // count and does not interact again.
                if (interactPressed || lastFixedFrame != Time.frameCount && (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.E)))
                {
                    Interact();
                }
            }
            else
            {

                // While frozen or paused, walking stops, and after a companion push this is where
                // dogPushTime is refilled once dogDelay has counted down.
                isMoving = false;
                GetComponent<Animator>().SetTrigger("stop");
                GetComponent<Animator>().ResetTrigger("friendo_walkf");
                GetComponent<Animator>().ResetTrigger("friendo_walkb");
                GetComponent<Animator>().ResetTrigger("friendo_walkr");
                GetComponent<Animator>().ResetTrigger("friendo_walkl");
                if (dogPushTime <= 0)
                {
                    dogDelay -= Time.deltaTime;
                    if (dogDelay <= 0)
                    {
                        dogPushTime = .75f;
                    }
                }
            }

            // Ran on every non-locked step, frozen or not, so a latched press is dropped if the
            // player was frozen.
            prevPosition = transform.position;
            interactPressed = false;
            lastFixedFrame = Time.frameCount;
        }
    }

    /// <summary>
    /// Turns to face d on every call, even when blocked, so pressing toward a wall still turns the
    /// sprite.
    /// </summary>
    void MovePlayer(direction d)
    {
        currentDir = d;
        SetDirection(currentDir);

        // IsColliding always runs first, so its side effects (blockingObject, objectToInteract,
        // companion push) happen even when dev mode with C held lets the player walk through.
        if (!IsColliding(d) || PlayerPrefReset.DevMode && Input.GetKey(KeyCode.C))
        {
            blockingObject = string.Empty;
            isMoving = true;
            objectToInteract = null;
            // Translate uses local space. At 3.25 speed and a 0.02 s step, each step moves 0.065
            // units; up and down move along z, which is depth in this 2.5D layout.
            switch (d)
            {
                case direction.LEFT:
                    if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
                    {
                        transform.Translate(-Vector2.right * (Time.deltaTime * moveSpeed));
                    }

                    break;
                case direction.RIGHT:
                    if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
                    {
                        transform.Translate(Vector2.right * (Time.deltaTime * moveSpeed));
                    }
                    break;
                case direction.UP:
                    if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
                    {
                        transform.Translate(Vector3.forward * (Time.deltaTime * moveSpeed));
                    }
                    break;
                case direction.DOWN:
                    if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
                    {
                        transform.Translate(Vector3.back * (Time.deltaTime * moveSpeed));
                    }
                    break;
            }
        }
        else
        {
            // When blocked, the idle trigger for the facing direction is set if its key is still
            // held, so the sprite faces the obstacle.
            isMoving = false;
            GetComponent<Animator>().ResetTrigger("friendo_idlel");
            GetComponent<Animator>().ResetTrigger("friendo_idler");
            GetComponent<Animator>().ResetTrigger("friendo_idlef");
            GetComponent<Animator>().ResetTrigger("friendo_idleb");

            switch (d)
            {
                case direction.LEFT:
                    if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
                    {
                        GetComponent<Animator>().SetTrigger("friendo_idlel");
                    }
                    break;
                case direction.RIGHT:
                    if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
                    {
                        GetComponent<Animator>().SetTrigger("friendo_idler");
                    }
                    break;
                case direction.UP:
                    if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
                    {
                        GetComponent<Animator>().SetTrigger("friendo_idleb");
                    }
                    break;
                case direction.DOWN:
                    if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
                    {
                        GetComponent<Animator>().SetTrigger("friendo_idlef");
                    }
                    break;
            }
        }

    }

    /// <summary>
    /// Casts three rays from .65 units above the feet, one at the centre and one on each side, and
    /// reports a block when any ray's first hit is a non-trigger collider. The
    /// collisionCheckDistance parameter is not used; ray lengths come from the width fields.
    /// </summary>
    private bool IsColliding(direction d, float collisionCheckDistance = .05f)
    {
        RaycastHit hit;
        List<GameObject> hits = new List<GameObject>();

        Vector3 origin = new Vector3(0, .65f, 0);

        switch (d)
        {
            case direction.LEFT:
                // Left and right rays are spaced along z by playerThickness and reach
                // side_playerWidth.
                if (Physics.Raycast(transform.position + origin, Vector3.left, out hit, side_playerWidth))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position + new Vector3(0, 0, playerThickness) + origin, Vector3.left, out hit, side_playerWidth))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position - new Vector3(0, 0, playerThickness) + origin, Vector3.left, out hit, side_playerWidth))
                {
                    hits.Add(hit.collider.gameObject);
                }
                Debug.DrawRay(transform.position + origin, Vector3.left, Color.red);
                Debug.DrawRay(transform.position + new Vector3(0, 0, playerThickness) + origin, Vector3.left, Color.red);
                Debug.DrawRay(transform.position - new Vector3(0, 0, playerThickness) + origin, Vector3.left, Color.red);


                break;
            case direction.RIGHT:
                if (Physics.Raycast(transform.position + origin, Vector3.right, out hit, side_playerWidth))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position + new Vector3(0, 0, playerThickness) + origin, Vector3.right, out hit, side_playerWidth))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position - new Vector3(0, 0, playerThickness) + origin, Vector3.right, out hit, side_playerWidth))
                {
                    hits.Add(hit.collider.gameObject);
                }
                Debug.DrawRay(transform.position + origin, Vector3.right, Color.red);
                Debug.DrawRay(transform.position + new Vector3(0, 0, playerThickness) + origin, Vector3.right, Color.red);
                Debug.DrawRay(transform.position - new Vector3(0, 0, playerThickness) + origin, Vector3.right, Color.red);

                break;
            case direction.UP:
                // Up and down rays are spaced along x by playerWidth and also reach playerWidth.
                if (Physics.Raycast(transform.position - new Vector3(0, 0, 0) + origin, Vector3.forward, out hit, playerWidth))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position + new Vector3(playerWidth, 0, 0) + origin, Vector3.forward, out hit, playerWidth))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position - new Vector3(playerWidth, 0, 0) + origin, Vector3.forward, out hit, playerWidth))
                {
                    hits.Add(hit.collider.gameObject);
                }
                Debug.DrawRay(transform.position - new Vector3(0, 0, 0) + origin, Vector3.forward, Color.red);
                Debug.DrawRay(transform.position + new Vector3(playerWidth, 0, 0) + origin, Vector3.forward, Color.red);
                Debug.DrawRay(transform.position - new Vector3(playerWidth, 0, 0) + origin, Vector3.forward, Color.red);

                break;
            case direction.DOWN:
                if (Physics.Raycast(transform.position - new Vector3(0, 0, 0) + origin, Vector3.back, out hit, playerWidth))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position + new Vector3(playerWidth, 0, 0) + origin, Vector3.back, out hit, playerWidth))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position - new Vector3(playerWidth, 0, 0) + origin, Vector3.back, out hit, playerWidth))
                {
                    hits.Add(hit.collider.gameObject);
                }
                Debug.DrawRay(transform.position - new Vector3(0, 0, 0) + origin, Vector3.up, Color.red);
                Debug.DrawRay(transform.position + new Vector3(playerWidth, 0, 0) + origin, Vector3.up, Color.red);
                Debug.DrawRay(transform.position - new Vector3(playerWidth, 0, 0) + origin, Vector3.up, Color.red);


                break;

        }

        // b is true when at least one ray hit something, whether trigger or solid.
        bool b = false;

        foreach (GameObject hitObject in hits)
        {
            b = true;
            break;
        }

        if (b)
        {
            bool tf = false;
            // Every solid hit is processed, so with several blockers the last one in ray order
            // sets blockingObject and the last valid NPC sets objectToInteract.
            foreach (GameObject hitObject in hits)
            {
                if (!hitObject.GetComponent<Collider>().isTrigger)
                {
                    if (hitObject.gameObject.GetComponent<NPC>() != null && hitObject.gameObject.GetComponent<NPC>().enabled && !hitObject.gameObject.GetComponent<NPC>().locked)
                    {
                        objectToInteract = hitObject.GetComponent<NPC>();
                    }

                    tf = true;

                    GetComponent<Animator>().SetTrigger("stop");
                    GetComponent<Animator>().ResetTrigger("friendo_walkf");
                    GetComponent<Animator>().ResetTrigger("friendo_walkb");
                    GetComponent<Animator>().ResetTrigger("friendo_walkr");
                    GetComponent<Animator>().ResetTrigger("friendo_walkl");
                    blockingObject = hitObject.gameObject.name.ToLower();

                    //Dwaggidawg Public Service Announcement
                    if (hitObject.gameObject.GetComponent<CompanionFollower>() != null)
                    {
                        dogPushTime -= Time.deltaTime;
                        if (dogPushTime <= 0)
                        {
                            CompanionFollower.follower.TryPush(d);
                        }
                        dogDelay = .1f;
                    }


                }
            }

            // Hits that are all triggers return false, so triggers never stop movement.
            return tf;
        }
        else
        {
            blockingObject = string.Empty;
            return false;
        }
    }

    /// <summary>
    /// Finds a target with the same three rays as IsColliding in the current facing, made longer by
    /// interactionCheckDistance, then presses a button or starts a dialogue.
    /// </summary>
    void Interact()
    {
        RaycastHit hit;
        List<GameObject> hits = new List<GameObject>();

        Vector3 origin = new Vector3(0, .65f, 0);

        switch (currentDir)
        {
            case direction.LEFT:
                if (Physics.Raycast(transform.position + origin, Vector3.left, out hit, side_playerWidth + interactionCheckDistance))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position + new Vector3(0, 0, playerThickness) + origin, Vector3.left, out hit, side_playerWidth + interactionCheckDistance))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position - new Vector3(0, 0, playerThickness) + origin, Vector3.left, out hit, side_playerWidth + interactionCheckDistance))
                {
                    hits.Add(hit.collider.gameObject);
                }


                break;
            case direction.RIGHT:
                if (Physics.Raycast(transform.position + origin, Vector3.right, out hit, side_playerWidth + interactionCheckDistance))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position + new Vector3(0, 0, playerThickness) + origin, Vector3.right, out hit, side_playerWidth + interactionCheckDistance))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position - new Vector3(0, 0, playerThickness) + origin, Vector3.right, out hit, side_playerWidth + interactionCheckDistance))
                {
                    hits.Add(hit.collider.gameObject);
                }
                Debug.DrawRay(transform.position + origin, Vector3.right, Color.red);
                Debug.DrawRay(transform.position + new Vector3(0, 0, playerThickness) + origin, Vector3.right, Color.red);
                Debug.DrawRay(transform.position - new Vector3(0, 0, playerThickness) + origin, Vector3.right, Color.red);

                break;
            case direction.UP:
                if (Physics.Raycast(transform.position - new Vector3(0, 0, 0) + origin, Vector3.forward, out hit, playerWidth + interactionCheckDistance))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position + new Vector3(playerWidth, 0, 0) + origin, Vector3.forward, out hit, playerWidth + interactionCheckDistance))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position - new Vector3(playerWidth, 0, 0) + origin, Vector3.forward, out hit, playerWidth + interactionCheckDistance))
                {
                    hits.Add(hit.collider.gameObject);
                }
                Debug.DrawRay(transform.position - new Vector3(0, 0, 0) + origin, Vector3.forward, Color.red);
                Debug.DrawRay(transform.position + new Vector3(playerWidth, 0, 0) + origin, Vector3.forward, Color.red);
                Debug.DrawRay(transform.position - new Vector3(playerWidth, 0, 0) + origin, Vector3.forward, Color.red);

                break;
            case direction.DOWN:
                if (Physics.Raycast(transform.position - new Vector3(0, 0, 0) + origin, Vector3.back, out hit, playerWidth + interactionCheckDistance))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position + new Vector3(playerWidth, 0, 0) + origin, Vector3.back, out hit, playerWidth + interactionCheckDistance))
                {
                    hits.Add(hit.collider.gameObject);
                }
                if (Physics.Raycast(transform.position - new Vector3(playerWidth, 0, 0) + origin, Vector3.back, out hit, playerWidth + interactionCheckDistance))
                {
                    hits.Add(hit.collider.gameObject);
                }
                Debug.DrawRay(transform.position - new Vector3(0, 0, 0) + origin, Vector3.up, Color.red);
                Debug.DrawRay(transform.position + new Vector3(playerWidth, 0, 0) + origin, Vector3.up, Color.red);
                Debug.DrawRay(transform.position - new Vector3(playerWidth, 0, 0) + origin, Vector3.up, Color.red);


                break;

        }


        // Takes the first enabled, unlocked NPC on a solid collider. If none is found, the NPC
        // stored by the last blocked move stays the target.
        foreach (GameObject hitObject in hits)
        {
            if (!hitObject.GetComponent<Collider>().isTrigger)
            {
                if (hitObject.gameObject.GetComponent<NPC>() != null && hitObject.gameObject.GetComponent<NPC>().enabled && !hitObject.gameObject.GetComponent<NPC>().locked)
                {
                    objectToInteract = hitObject.GetComponent<NPC>();
                    break;
                }
            }
        }

        // The target must be active, or have forceOverride set.
        if ((objectToInteract != null && objectToInteract.gameObject.activeInHierarchy) || (objectToInteract != null && objectToInteract.forceOverride))
        {
            // A target with a BoxCollider is only used while that collider is enabled; a target
            // with none passes.
            if ((objectToInteract.GetComponent<BoxCollider>() != null && objectToInteract.GetComponent<BoxCollider>().enabled) || objectToInteract.GetComponent<BoxCollider>() == null)
            {
                // The player must be unfrozen, and pausing must be allowed unless the target
                // forces interaction.
                if (!isFrozen && PauseController_2D.canPause || !isFrozen && objectToInteract.forceOverride)
                {
                    if (!CanInteract() && !objectToInteract.forceOverride)
                    {
                        return;
                    }

                    //Is button!
                    if (objectToInteract.GetComponent<ButtonClicker>() != null)
                    {
                        objectToInteract.GetComponent<ButtonClicker>().Interact();
                        return;
                    }

                    //Is character
                    if (!objectToInteract.initiated)
                    {
                        FreezePlayer();

                        if (objectToInteract.GetComponent<NPCDialougeCustomizer>() != null)
                        {
                            objectToInteract.GetComponent<NPCDialougeCustomizer>().SetupDialogue();
                        }

                        objectToInteract.InitiateDialouge(false); 
                    }
                }

            }
        }
    }

    /// <summary>
    /// Also clears canInteract, which FixedUpdate only restores after the player is unfrozen.
    /// </summary>
    public void FreezePlayer()
    {
        isFrozen = true;
        canInteract = false;
    }

    /// <summary>
    /// Returns the current speed, including any override from SetSpeed.
    /// </summary>
    public float GetWalkSpeed()
    {
        return moveSpeed;
    }

    /// <summary>
    /// Reapplies the walk or skate speed on each unfreeze unless slow is set, so equipment changes
    /// made while frozen take effect. canInteract is restored by the next free FixedUpdate, not
    /// here.
    /// </summary>
    public void UnfreezePlayer()
    {
        if (!slow)
        {
            if (PartyManager.MemberEquipped(EquipmentManager.EquipmentList.RollerSkates))
            {
                moveSpeed = rollerSkateSpeed;
            }
            else
            {
                moveSpeed = defaultWalkSpeed;
            }
        }

        isFrozen = false;
    }

    /// <summary>
    /// Resets stop and all idle triggers, then sets the single idle trigger for dir, so only one
    /// facing is pending in the Animator.
    /// </summary>
    public void SetDirection(direction dir)
    {
        GetComponent<Animator>().ResetTrigger("stop");
        GetComponent<Animator>().ResetTrigger("friendo_idlel");
        GetComponent<Animator>().ResetTrigger("friendo_idler");
        GetComponent<Animator>().ResetTrigger("friendo_idlef");
        GetComponent<Animator>().ResetTrigger("friendo_idleb");

        switch (dir)
        {
            case direction.DOWN:
                GetComponent<Animator>().SetTrigger("friendo_idlef");
                break;
            case direction.UP:
                GetComponent<Animator>().SetTrigger("friendo_idleb");
                break;
            case direction.LEFT:
                GetComponent<Animator>().SetTrigger("friendo_idlel");
                break;
            case direction.RIGHT:
                GetComponent<Animator>().SetTrigger("friendo_idler");
                break;
        }

        currentDir = dir;
    }

    public bool Frozen()
    {
        return isFrozen;
    }

    /// <summary>
    /// Called by the Invoke in Awake half a second after the object wakes.
    /// </summary>
    private void EnableCollision()
    {
        canCollide = true;
    }

    /// <summary>
    /// Conversation regions are updated before the canCollide check, so they are tracked even
    /// during the startup delay and for locked instances.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {

        // Nothing here runs while the world loader's NPC dialogue is active.
        if(WorldLoader_2_5.worldLoader != null && WorldLoader_2_5.worldLoader.GetComponent<NPC>().initiated)
        {
            return;
        }

        if(other.gameObject.GetComponent<ConversationRegion>() != null)
        {
            ConversationRegion.CURRENT_REGION = other.gameObject.GetComponent<ConversationRegion>().thisRegion;
        }

        if (other.gameObject.GetComponent<BuddyConversationRegion_2_5>() != null)
        {
            BuddyConversationRegion_2_5.CURRENT_REGION = other.gameObject.GetComponent<BuddyConversationRegion_2_5>().thisRegion;
        }


        if(!canCollide)
        {
            return;
        }

        // Contacts with the player or party members are ignored and not recorded.
        if (other.tag == "Player" || other.tag == "Party Member")
        {
            return;
        }

        if(!isFrozen && !PauseController_2D.paused && !buddyBox.gameObject.transform.GetChild(0).gameObject.activeInHierarchy)
        {
            switch (other.gameObject.tag)
            {
                // Buddy triggers without activateOnExit fire while overlapped; they can fire again
                // on later stays while their NPC is not initiated, and the player is frozen unless
                // the NPC has ignoreFreeze.
                case "Buddy":

                    if(other.gameObject.GetComponent<BuddyMsgTrigger>().activateOnExit)
                    {
                        break;
                    }

                    GetComponent<Animator>().SetTrigger("stop");
                    GetComponent<Animator>().ResetTrigger("friendo_walkf");
                    GetComponent<Animator>().ResetTrigger("friendo_walkb");
                    GetComponent<Animator>().ResetTrigger("friendo_walkr");
                    GetComponent<Animator>().ResetTrigger("friendo_walkl");

                    if (other.gameObject.GetComponent<NPC>() != null && !other.gameObject.GetComponent<NPC>().initiated)
                    {
                        if(!other.gameObject.GetComponent<NPC>().ignoreFreeze)
                        {
                            FreezePlayer();
                        }
                        
                        other.gameObject.GetComponent<BuddyMsgTrigger>().Trigger();
                    }
                    break;

                // A door freezes the player and starts its transition, and the return skips adding
                // it to collidingObjects.
                case "Door":
                    GetComponent<Animator>().SetTrigger("stop");
                    GetComponent<Animator>().ResetTrigger("friendo_walkf");
                    GetComponent<Animator>().ResetTrigger("friendo_walkb");
                    GetComponent<Animator>().ResetTrigger("friendo_walkr");
                    GetComponent<Animator>().ResetTrigger("friendo_walkl");
                    FreezePlayer();
                    other.gameObject.GetComponent<Door_2_5>().Transition();
                    return;
            }
        }

        // Contains keeps each overlapping object in the list once even though this runs on every
        // physics step.
        if(!collidingObjects.Contains(other.gameObject))
        {
            collidingObjects.Add(other.gameObject);
        }
    }

    /// <summary>
    /// Leaving any conversation region sets the current region back to General, even if the player
    /// is still inside another region.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.GetComponent<ConversationRegion>() != null)
        {
            ConversationRegion.CURRENT_REGION = ConversationRegion.Region.General;
        }

        if (other.gameObject.GetComponent<BuddyConversationRegion_2_5>() != null)
        {
            BuddyConversationRegion_2_5.CURRENT_REGION = BuddyConversationRegion_2_5.Region.General;
        }

        if (other.tag == "Player" || other.tag == "Party Member")
        {
            return;
        }

        // Unlike OnTriggerStay, there is no canCollide or buddy box check here.
        if (!isFrozen && !PauseController_2D.paused)
        {
            switch (other.gameObject.tag)
            {
                // Buddy triggers with activateOnExit fire when the player leaves them instead of
                // while inside.
                case "Buddy":

                    if (!other.gameObject.GetComponent<BuddyMsgTrigger>().activateOnExit)
                    {
                        break;
                    }

                    GetComponent<Animator>().SetTrigger("stop");
                    GetComponent<Animator>().ResetTrigger("friendo_walkf");
                    GetComponent<Animator>().ResetTrigger("friendo_walkb");
                    GetComponent<Animator>().ResetTrigger("friendo_walkr");
                    GetComponent<Animator>().ResetTrigger("friendo_walkl");

                    if (!other.gameObject.GetComponent<NPC>().initiated)
                    {
                        FreezePlayer();

                        other.gameObject.GetComponent<BuddyMsgTrigger>().Trigger();
                    }
                    break;
            }
        }

        // Removes the object so collidingObjects only holds current overlaps.
        if (collidingObjects.Contains(other.gameObject))
        {
            collidingObjects.Remove(other.gameObject);
        }
    }



}
