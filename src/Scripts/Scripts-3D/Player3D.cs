/*
 * Drives the first-person player: FixedUpdate walks the body with WASD or arrow keys and settles
 * it onto the ground below, while Update casts a short ray from the main camera to pick what the
 * player looks at, shows a hand, talk or examine sprite, and acts when an interact key is pressed.
 * The static player reference set in Awake lets other scripts freeze and unfreeze movement, and
 * freezing also locks the Rigidbody. Held items are read from the active children of the first
 * grandchild transform, which feeds HandsFull, GetHeldItem and ReadyForForest.
 */
using UnityEngine;

public class Player3D : MonoBehaviour
{
    public float walkSpeed = 10;
    private float translation;
    private float straffe;
    private bool colliding = false;

    /// <summary>
    /// Distance kept between the body's pivot and the ground point found by the downward ray in
    /// FixedUpdate.
    /// </summary>
    [SerializeField] private float height;

    /// <summary>
    /// Set in Awake and read by the static Freeze, UnFreeze and Frozen, so those throw until a
    /// Player3D has awoken; with several instances the last to wake wins.
    /// </summary>
    public static Player3D player;
    /// <summary>
    /// While true, FixedUpdate skips walking and ground settling, and most interactions in Update
    /// are refused.
    /// </summary>
    private bool frozen = false;



    [SerializeField] private Sprite examineSprite;
    [SerializeField] private Sprite grabSprite;
    [SerializeField] private Sprite talkSprite;

    [SerializeField] private GameObject narratorBox;

    [Header("Morton Settings")]
    [SerializeField] private GameObject mortonInventory;
    [SerializeField] private GameObject mortonActor;

    [Header("Ball Throw")]
    [SerializeField] private GameObject myBall;
    [SerializeField] private BallThrow ball;
    [SerializeField] private float interactDistance = 0.75f;
    [SerializeField] private GameObject interactUI;

    [SerializeField] private SwordSwing3D mySword;
    /// <summary>
    /// The EnemyChase3D the look ray last hit; cleared when the ray hits something without one, but
    /// left as is when the ray hits nothing.
    /// </summary>
    public EnemyChase3D enemyTarget;

    private void Awake()
    {
        player = this;
        SoundVolumeManager.Reset();
    }

    private void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        // Records progress, section 3 and this scene's build index, through ZPlayerPrefs.
        ZPlayerPrefs.SetInt("GameSection", 3);
        ZPlayerPrefs.SetInt("SceneID", UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// True only while the sword is active and an active child named lantern, compared
    /// case-insensitively, sits in the hold slot at GetChild(0).GetChild(0).
    /// </summary>
    public bool ReadyForForest()
    {
        if (mySword.gameObject.activeInHierarchy)
        {
            foreach (Transform child in transform.GetChild(0).GetChild(0))
            {
                if (child.gameObject.activeInHierarchy && child.name.ToLower() == "lantern")
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void FixedUpdate()
    {
        if (frozen)
        {
            return;
        }

        // Forward/back and left/right are read separately; within each pair the first listed key
        // wins, so holding W and S moves forward.
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            // Translate works in local space, so movement follows the body's facing; inside
            // FixedUpdate, Time.deltaTime returns the fixed timestep.
            transform.Translate(0, 0, walkSpeed * Time.deltaTime);
        }
        else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            transform.Translate(0, 0, -walkSpeed * Time.deltaTime);
        }

        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            transform.Translate(-walkSpeed * Time.deltaTime, 0, 0);
        }
        else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            transform.Translate(walkSpeed * Time.deltaTime, 0, 0);
        }
        
        RaycastHit results;
        // Eases the body toward the hit point plus height at 7.5 units per second instead of
        // snapping; with a 0.02 s step it moves at most 0.15 units per step. With nothing below,
        // the height is left alone.
        if (Physics.Raycast(transform.position, Vector3.down, out results))
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, results.point.y + height, transform.position.z), Time.deltaTime * 7.5f);
            Debug.DrawLine(transform.position, results.point);
        }
    }
    private void Update()
    {
        // The held ball model is hidden and the separate BallThrow object is placed at its
        // position and launched along the camera's forward with a force value of 7500.
        if(IsInteractInput() && myBall != null && myBall.gameObject.activeInHierarchy && !frozen)
        {
            CatchController.playerHasBall = true;
            myBall.gameObject.SetActive(false);
            ball.transform.position = myBall.transform.position;
            ball.gameObject.SetActive(true);
            ball.Throw(Camera.main.transform.forward, 7500);
        }

        // SwordSwing3D itself blocks a new swing until the current one ends.
        if(IsInteractInput() && mySword != null && mySword.gameObject.activeInHierarchy)
        {
            mySword.Swing();
        }

        RaycastHit results;
        // Every interaction below needs the look ray to hit within interactDistance; a miss hides
        // the interact sprite.
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out results, interactDistance))
        {
            if (results.collider.gameObject.GetComponent<EnemyChase3D>() != null)
            {
                enemyTarget = results.collider.gameObject.GetComponent<EnemyChase3D>();
            }
            else
            {
                enemyTarget = null;
            }


            // The branches are checked in order and only the first match acts, so while the Morton
            // inventory item is active it takes precedence over every other target.
            if (mortonInventory.activeInHierarchy && !frozen)
            {
                // Unity's Vector3 equality allows a tiny tolerance, so only flat upward-facing
                // surfaces accept the placement; on other surfaces the sprite is left as it was.
                // Placing moves the Morton actor to the hit point with its CharacterKnocker3D
                // disabled.
                if (results.normal == Vector3.up)
                {
                    interactUI.GetComponent<SpriteRenderer>().sprite = grabSprite;
                    interactUI.SetActive(true);

                    if (IsInteractInput())
                    {
                        mortonInventory.SetActive(false);
                        mortonActor.transform.position = results.point;
                        mortonActor.GetComponent<CharacterKnocker3D>().enabled = false;
                        mortonActor.SetActive(true);
                    }
                }
            }
            else if (results.collider.gameObject.GetComponent<TootController3D>() != null)
            {
                if (!frozen)
                {
                    interactUI.GetComponent<SpriteRenderer>().sprite = grabSprite;
                    interactUI.SetActive(true);
                }
                else
                {
                    interactUI.SetActive(false);
                }

                // Pressing freezes the player before Plug, and movement resumes only once UnFreeze
                // is called.
                if (IsInteractInput())
                {
                    frozen = true;
                    results.collider.gameObject.GetComponent<TootController3D>().Plug();
                }
            }
            else if (results.collider.gameObject.GetComponent<ArborBubble3D>() != null && !frozen)
            {
                interactUI.GetComponent<SpriteRenderer>().sprite = grabSprite;
                interactUI.SetActive(true);

                if (IsInteractInput())
                {
                    results.collider.gameObject.GetComponent<ArborBubble3D>().Pop();
                }
            }
            else if (results.collider.gameObject.GetComponent<GrabItem3D>() != null && !HandsFull() && !frozen)
            {
                // Objects whose name contains Morton are offered only while the NPC on their first
                // child has not started its dialogue; any other GrabItem3D is offered whenever the
                // hands are free.
                if ((results.collider.gameObject.name.Contains("Morton") && !results.collider.gameObject.transform.GetChild(0).GetComponent<NPC>().initiated) || !results.collider.gameObject.name.Contains("Morton"))
                {
                    interactUI.GetComponent<SpriteRenderer>().sprite = grabSprite;
                    interactUI.SetActive(true);

                    if (IsInteractInput())
                    {
                        results.collider.gameObject.GetComponent<GrabItem3D>().Grab();
                    }
                }
            }
            else if (results.collider.gameObject.GetComponent<NPC>() != null && results.collider.gameObject.GetComponent<NPC>().enabled && !results.collider.gameObject.GetComponent<NPC>().initiated && !frozen && !narratorBox.activeInHierarchy)
            {
                // Hand when ShouldForceHand says so, talk for objects tagged Party Member, examine
                // for the rest.
                if (ShouldForceHand(results.collider.gameObject))
                {
                    interactUI.GetComponent<SpriteRenderer>().sprite = grabSprite;
                }
                else
                {
                    if(results.collider.gameObject.tag == "Party Member")
                    {
                        interactUI.GetComponent<SpriteRenderer>().sprite = talkSprite;
                    }
                    else
                    {
                        interactUI.GetComponent<SpriteRenderer>().sprite = examineSprite;
                    }
                }

                interactUI.SetActive(true);

                if (IsInteractInput())
                {
                    Freeze();
                    results.collider.GetComponent<NPC>().InitiateDialouge(false, true);
                }
            }
            else
            {
                interactUI.SetActive(false);
            }
        }
        else
        {
            interactUI.SetActive(false);
        }
    }

    /// <summary>
    /// Uses down-events, so holding a key acts once; every call within the same frame sees the same
    /// press.
    /// </summary>
    private bool IsInteractInput()
    {
        return (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.E)); 
    }

    /// <summary>
    /// Forces the hand sprite for objects with Event_OpenDoor, and for the objects named Cauldron
    /// or Grin while the hands are full.
    /// </summary>
    private bool ShouldForceHand(GameObject collider)
    {
        if (collider.gameObject.GetComponent<Event_OpenDoor>() != null)
        {
            return true;
        }

        if((collider.gameObject.name == "Cauldron" && HandsFull() || (collider.gameObject.name == "Grin" && HandsFull())))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the first active child of the hold slot in hierarchy order, which may be the
    /// lantern, or null when none is active.
    /// </summary>
    public GameObject GetHeldItem()
    {
        foreach(Transform child in transform.GetChild(0).GetChild(0))
        {
            if (child.gameObject.activeInHierarchy)
            {
                return child.gameObject;
            }
        }

        return null;
    }

    public void AttemptSwordHit()
    {
        if(enemyTarget != null)
        {
            enemyTarget.Kill();
        }
    }

    /// <summary>
    /// An active sword counts as free hands; otherwise any active held child other than the lantern
    /// fills them. Example: lantern alone gives false, lantern plus another item gives true.
    /// </summary>
    private bool HandsFull()
    {
        if(mySword != null && mySword.gameObject.activeInHierarchy)
        {
            return false;
        }

        foreach(Transform child in transform.GetChild(0).GetChild(0))
        {
            if(child.gameObject.activeInHierarchy && child.name.ToLower() != "lantern")
            {
                return true;
            }
        }

        return false;
    }

    public static void Freeze()
    {
        player.frozen = true;
        // FreezeAll stops physics from moving the body too, since the frozen flag only stops this
        // script's own movement.
        player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
    }
    public static void UnFreeze()
    {
        player.frozen = false;
        player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        // Ends with only rotation frozen, so physics can move the body again but not rotate it.
        player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
    }
    public static bool Frozen()
    {
        return player.frozen;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Any trigger tagged Buddy must carry a BuddyMsgTrigger, which fires on entry.
        if (other.gameObject.tag == "Buddy")
        {
            other.GetComponent<BuddyMsgTrigger>().Trigger();
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // While the player stands inside the ROOM_TRIGGER the buddy hand currently uses, the
        // hand's target is refreshed to the player's position every physics step.
        if (other.gameObject.name == "ROOM_TRIGGER" && BuddyHandController3D.hasStarted && BuddyHandController3D.buddyHand.currentRoomTrigger != null && other.gameObject == BuddyHandController3D.buddyHand.currentRoomTrigger)
        {
            BuddyHandController3D.buddyHand.SetTarget(transform.position);
        }
    }
}
