/*
 * Drives a top-down player: it reads keys, moves along one axis at a time, stops movement with
 * short raycasts and starts interactions with objects in front of it. FixedUpdate reads movement
 * and the interact press and calls MovePlayer, which asks IsColliding whether the facing side is
 * clear. IsColliding also records blockingObject and passes an NPC it hits to the inventory.
 * Update drives the walk and stop animator triggers from isMoving and currentDir, and opens or
 * closes the inventory with Tab. isFrozen halts movement and input; FreezePlayer, the inventory,
 * door and buddy triggers and the loader set it, and UnfreezePlayer or closing the inventory
 * clears it. The start position is read from a saved "x/y/z" string.
 */
using System.Collections.Generic;
using UnityEngine;


public class Player2D : MonoBehaviour
{
    /// <summary>
    /// While true, FixedUpdate skips movement and interaction and Tab can only close the inventory.
    /// </summary>
    private bool isFrozen;
    public enum direction
    {
        LEFT,
        RIGHT,
        UP,
        DOWN
    }
    /// <summary>
    /// Last direction moved or set; Interact casts its rays this way.
    /// </summary>
    public direction currentDir;
    private Transform playerSprite;
    /// <summary>
    /// Player position copied at the start of each physics step. It is the origin of every
    /// collision and interaction ray.
    /// </summary>
    private Vector2 collisionBoxCenter;
    [SerializeField]
    private float collisionPointOffset;
    private GameObject mainCam;

    /// <summary>
    /// Units per second; at a 0.02 s physics step one move covers 2.75 × 0.02 = 0.055 units.
    /// </summary>
    private float moveSpeed = 2.75f;
    /// <summary>
    /// FreezePlayer clears this, and each unfrozen, unpaused physics step sets it again. Until then
    /// it blocks interaction, the Update latch and Tab.
    /// </summary>
    bool canInteract = true;
    /// <summary>
    /// Static handle to the instance whose Awake ran last.
    /// </summary>
    public static Player2D player;
    public bool isMoving;
    [SerializeField]
    private GameObject inventoryMenu;
    /// <summary>
    /// Object that the last counted facing ray hit, set by IsColliding. It is cleared to null when
    /// nothing is in range.
    /// </summary>
    public static GameObject blockingObject;
    private bool canOpenInventory;
    public bool interactEnabled = true;
    [SerializeField]
    private bool isLocked;
    [SerializeField]
    private GameObject sword;
    /// <summary>
    /// Cleared while inside a trigger tagged Path and set again on leaving it.
    /// </summary>
    public bool canDig;
    [SerializeField]
    private GameObject buddyBox;
    /// <summary>
    /// Seconds of blocked contact with the dog before pushes start. IsColliding counts it down, and
    /// FixedUpdate refills it to 0.75.
    /// </summary>
    private float dogPushTime = 0.75f;
    /// <summary>
    /// Grace time after the last dog contact before dogPushTime refills.
    /// </summary>
    private float dogDelay = 0.1f;

    /// <summary>
    /// Length of the interaction rays. They are longer than the 0.05 movement rays, so an object
    /// can be targeted before the player touches it.
    /// </summary>
    private float interactionCheckDistance = 0.2f;
    /// <summary>
    /// Interact press latched in Update for the next physics step.
    /// </summary>
    private bool interactPressed;
    /// <summary>
    /// Time.frameCount of the last physics step, so a single frame's key press is read by at most
    /// one step.
    /// </summary>
    private int lastFixedFrame = -1;

    /// <summary>
    /// Freezes the player at load when the loader exists and its first child is active in the
    /// hierarchy.
    /// </summary>
    private void Awake()
    {
        if(WorldLoader_2D.loader != null)
        {
            if(WorldLoader_2D.loader.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                FreezePlayer();
            }
        }
        player = this;
        currentDir = direction.DOWN;
        isMoving = false;
        
    }

    private void Start()
    {
        // A locked player skips all setup, including inventory Setup, sprite activation and
        // position loading.
        if(isLocked)
        {
            return;
        }

        playerSprite = transform.GetChild(0);
        inventoryMenu.GetComponent<Player2DInventory>().Setup();
        transform.GetChild(0).gameObject.SetActive(true);
        canDig = true;

        // The saved string has the form "x/y/z" as written by SavePlayerPosition. The position
        // takes x and y from it, and z is set to 15. Parsing uses the current culture, as ToString
        // did when saving. Fewer than three parts makes the indexing throw, and a non-number makes
        // float.Parse throw; either ends Start before mainCam is set.
        if (ZPlayerPrefs.HasKey("PlayerPosition"))
        {
            print("ATTEMPTING PLAYER POSITION PARSE FROM [" + ZPlayerPrefs.GetString("PlayerPosition") + "]");
            

            float x, y, z;
            var hSplit = ZPlayerPrefs.GetString("PlayerPosition").Split('/');

            // Builds a log line of the split parts; for example "1.5/2/15" logs "NUMBERS TO PARSE
            // [1.5 : 2 : 15 : ]".
            string test = "NUMBERS TO PARSE [";
            foreach (string s in hSplit)
            {
                test += (s + " : ");
            }
            test += "]";

            print(test);

            x = float.Parse(hSplit[0], System.Globalization.NumberStyles.Float);
            y = float.Parse(hSplit[1], System.Globalization.NumberStyles.Float);
            z = float.Parse(hSplit[2], System.Globalization.NumberStyles.Float);
            transform.position = new Vector3(x, y, 15);
            print("PLAYER POSITION LOADED [X:" + x + " Y:" + y + "]");
        }
        mainCam = Camera.main.gameObject;
    }

    /// <summary>
    /// Stores the current position as "x/y/z"; for example (1.5, -2, 15) becomes "1.5/-2/15", which
    /// Start reads back.
    /// </summary>
    public void SavePlayerPosition()
    {
        ZPlayerPrefs.SetString("PlayerPosition", transform.position.x.ToString() + '/' + transform.position.y.ToString()
            + '/' + transform.position.z.ToString());
    }

    /// <summary>
    /// Same format as the instance overload, for callers that have coordinates but no player
    /// instance.
    /// </summary>
    public static void SavePlayerPosition(float x, float y, float z)
    {
        ZPlayerPrefs.SetString("PlayerPosition", x.ToString() + '/' + y.ToString()
             + '/' + z.ToString());
        print("PLAYER POSITION SAVED [X:" + x + "Y:" + y + "]");
    }

    private void FixedUpdate()
    {
        
        if (isLocked)
            return;

        // Every ray in IsColliding and Interact starts from this snapshot, so it must be taken
        // before MovePlayer and Interact run.
        collisionBoxCenter = transform.position;
        // GetKeyDown stays true for the whole render frame, and one frame can run several physics
        // steps. Comparing lastFixedFrame lets only the first step of a frame read the press
        // directly, while interactPressed carries presses from frames that had no step. The latch
        // is cleared right away, so a latched press is used up even if the player is frozen or
        // paused.
        bool interactRequested = interactPressed || lastFixedFrame != Time.frameCount && (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.E));
        interactPressed = false;
        lastFixedFrame = Time.frameCount;
        if (isFrozen == false && !PauseController_2D.paused)
        {

            // Keys are checked in the order up, down, left, right, and only the first held one
            // moves the player, so there is no diagonal movement. For example, holding W and D
            // moves up.
            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
                MovePlayer(direction.UP);
            else
            if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
                MovePlayer(direction.DOWN);
            else
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
                MovePlayer(direction.LEFT);
            else
            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
                MovePlayer(direction.RIGHT);
            else
            {
                // With no movement key held, the camera is unparented unless an ObjectShaker on it
                // is shaking. A camera with no ObjectShaker is unparented in every case.
                if(Camera.main.gameObject.GetComponent<ObjectShaker>() != null && !Camera.main.gameObject.GetComponent<ObjectShaker>().isShaking)
                {
                    Camera.main.transform.parent = null;
                }

                else if(Camera.main.gameObject.GetComponent<ObjectShaker>() == null)
                {
                    Camera.main.transform.parent = null;
                }

                isMoving = false;
            }

            // Restores interaction on the first unfrozen, unpaused step after FreezePlayer cleared
            // it, so a press in that same step can already go through.
            if (isFrozen == false)
            {
                canInteract = true;
            }

            // Interact also needs interactEnabled to be true and the buddy box's first child to be
            // hidden, as CanInteract checks.
            if (interactRequested)
            {
                if(CanInteract())
                {
                    Interact();
                }
                   
            }
            
                
        }

        else
        {
            GetComponent<Animator>().SetTrigger("Stop");
            GetComponent<Animator>().ResetTrigger("WalkF");
            GetComponent<Animator>().ResetTrigger("WalkB");
            GetComponent<Animator>().ResetTrigger("WalkR");
            GetComponent<Animator>().ResetTrigger("WalkL");
        }

        // Once pushing has begun (dogPushTime at or below zero), dogDelay counts down each step.
        // IsColliding resets dogDelay to 0.1 on every dog contact, so the push timer refills to
        // 0.75 only after about 0.1 s without contact, roughly five steps at 0.02 s. This runs
        // even while the player is frozen.
        if (dogPushTime <= 0)
        {
            dogDelay -= Time.deltaTime;
            if (dogDelay <= 0)
                dogPushTime = 0.75f;
        }
    }

    public void SetSpeed(float speed)
    {
        moveSpeed = speed;
    }

    private void Update()
    {
        if (isLocked)
            return;
        // A press in a frame without a physics step is left to the next step
        if (lastFixedFrame != Time.frameCount && canInteract && !PauseController_2D.paused && (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.E)))
            interactPressed = true;
        // && binds tighter than ||. The camera is therefore unparented when its Camera2D is
        // disabled, or when follow is off and an ObjectShaker exists and is not shaking.
        if((Camera.main.GetComponent<Camera2D>() != null && !Camera.main.GetComponent<Camera2D>().enabled) ||
                (Camera.main.GetComponent<Camera2D>() != null && !Camera.main.GetComponent<Camera2D>().activateFollow) &&
                Camera.main.gameObject.GetComponent<ObjectShaker>() != null && !Camera.main.gameObject.GetComponent<ObjectShaker>().isShaking)
        {
            Camera.main.transform.parent = null;
        }

        // Sets the walk trigger for currentDir and resets the other walk triggers and Stop, so
        // only one walk trigger is pending. The idle triggers that SetDirection set during
        // MovePlayer are cleared first.
        if (isMoving)
        {
            GetComponent<Animator>().ResetTrigger("IdleL");
            GetComponent<Animator>().ResetTrigger("IdleR");
            GetComponent<Animator>().ResetTrigger("IdleF");
            GetComponent<Animator>().ResetTrigger("IdleB");

            if(currentDir == direction.LEFT)
            {
                GetComponent<Animator>().SetTrigger("WalkL");
                GetComponent<Animator>().ResetTrigger("WalkF");
                GetComponent<Animator>().ResetTrigger("WalkR");
                GetComponent<Animator>().ResetTrigger("WalkB");
                GetComponent<Animator>().ResetTrigger("Stop");
            }

            else if (currentDir == direction.RIGHT)
            {
                GetComponent<Animator>().SetTrigger("WalkR");
                GetComponent<Animator>().ResetTrigger("WalkF");
                GetComponent<Animator>().ResetTrigger("WalkB");
                GetComponent<Animator>().ResetTrigger("WalkL");
                GetComponent<Animator>().ResetTrigger("Stop");
            }

            else if (currentDir == direction.DOWN)
            {
                GetComponent<Animator>().SetTrigger("WalkF");
                GetComponent<Animator>().ResetTrigger("WalkB");
                GetComponent<Animator>().ResetTrigger("WalkR");
                GetComponent<Animator>().ResetTrigger("WalkL");
                GetComponent<Animator>().ResetTrigger("Stop");
            }

            else
            {
                GetComponent<Animator>().SetTrigger("WalkB");
                GetComponent<Animator>().ResetTrigger("WalkF");
                GetComponent<Animator>().ResetTrigger("WalkR");
                GetComponent<Animator>().ResetTrigger("WalkL");
                GetComponent<Animator>().ResetTrigger("Stop");
            }
        }

        else
        {
            GetComponent<Animator>().SetTrigger("Stop");
            GetComponent<Animator>().ResetTrigger("WalkF");
            GetComponent<Animator>().ResetTrigger("WalkB");
            GetComponent<Animator>().ResetTrigger("WalkR");
            GetComponent<Animator>().ResetTrigger("WalkL");
        }





        // Opening the inventory freezes the player, so the next Tab press takes the branch below
        // and closes it. An empty or locked inventory never opens.
        if (isFrozen == false)
        {
            if (Input.GetKeyDown(KeyCode.Tab) && !PauseController_2D.paused && PauseController_2D.canPause && canInteract && interactEnabled 
                && !inventoryMenu.activeInHierarchy && Player2DInventory.Inventory.inventoryItems.Count > 0 && !inventoryMenu.GetComponent<Player2DInventory>().locked)
            {
                inventoryMenu.SetActive(true);
                inventoryMenu.GetComponent<Player2DInventory>().Open();
                isFrozen = true;
            }
        }

        else
        {
            // Tab only closes the inventory. When the freeze came from dialogue, a door or a buddy
            // trigger, the menu is inactive and Tab does nothing.
            if(Input.GetKeyDown(KeyCode.Tab) && inventoryMenu.activeInHierarchy)
            {
                inventoryMenu.GetComponent<Player2DInventory>().Close(true);
                inventoryMenu.SetActive(false);
                isFrozen = false;
            }

            
        }

        // Dev mode: each K press calls AddInventoryItem once for each of eight listed items, and
        // pressing again adds the same set again.
        if (PlayerPrefReset.DevMode)
        {
            if (Input.GetKeyDown(KeyCode.K))
            {
                Player2DInventory.Inventory.AddInventoryItem(Player2DInventory.Inventory.GetComponent<ItemDictionary>()
                    .GetItem(ItemDictionary.item.pinecone));
                Player2DInventory.Inventory.AddInventoryItem(Player2DInventory.Inventory.GetComponent<ItemDictionary>()
                    .GetItem(ItemDictionary.item.breakfast));
                Player2DInventory.Inventory.AddInventoryItem(Player2DInventory.Inventory.GetComponent<ItemDictionary>()
                    .GetItem(ItemDictionary.item.the_sword));
                Player2DInventory.Inventory.AddInventoryItem(Player2DInventory.Inventory.GetComponent<ItemDictionary>()
                     .GetItem(ItemDictionary.item.shovel));
                Player2DInventory.Inventory.AddInventoryItem(Player2DInventory.Inventory.GetComponent<ItemDictionary>()
                     .GetItem(ItemDictionary.item.morton));
                Player2DInventory.Inventory.AddInventoryItem(Player2DInventory.Inventory.GetComponent<ItemDictionary>()
                     .GetItem(ItemDictionary.item.sa));
                Player2DInventory.Inventory.AddInventoryItem(Player2DInventory.Inventory.GetComponent<ItemDictionary>()
                     .GetItem(ItemDictionary.item.fishing_pole));
                Player2DInventory.Inventory.AddInventoryItem(Player2DInventory.Inventory.GetComponent<ItemDictionary>()
                     .GetItem(ItemDictionary.item.spoiled_breakfast));
            }
        }
    }

    /// <summary>
    /// Faces d, then moves one step if IsColliding reports the facing side clear, or while C is
    /// held in dev mode. IsColliding is evaluated first in every case, so blockingObject, the
    /// inventory target and the dog push still update even when C bypasses the block.
    /// </summary>
    void MovePlayer(direction d)
    {
        UpdateSpriteDirection();
        currentDir = d;
        // SetDirection sets an idle trigger on every step, even while walking; Update clears the
        // idle triggers again while isMoving is set.
        SetDirection(currentDir);
        if (!IsColliding(d) || (Input.GetKey(KeyCode.C) && PlayerPrefReset.DevMode))
        {
            // While the camera follows, it is parented to the player so it moves with the player
            // during the step. FixedUpdate unparents it once no movement key is held.
            if(Camera.main.GetComponent<Camera2D>() != null && Camera.main.GetComponent<Camera2D>().enabled && Camera.main.GetComponent<Camera2D>().activateFollow)
            {
                Camera.main.transform.parent = player.transform;
            }
            
            switch (d)
            {
                case direction.LEFT:
                    if(Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
                    {
                        // Translate moves along the object's own axes, moveSpeed × deltaTime per
                        // step.
                        transform.Translate(-Vector2.right * Time.deltaTime * moveSpeed);
                        isMoving = true;
                    }
                    

                    break;
                case direction.RIGHT:
                    if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
                    {
                        transform.Translate(Vector2.right * Time.deltaTime * moveSpeed);
                        isMoving = true;
                    }
                    break;
                case direction.UP:
                    if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
                    {
                        transform.Translate(Vector2.up * Time.deltaTime * moveSpeed);
                        isMoving = true;
                    }
                    
                    break;
                case direction.DOWN:
                    if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
                    {
                        transform.Translate(-Vector2.up * Time.deltaTime * moveSpeed);
                        isMoving = true;
                    }
                    
                    break;
            }
        }

        else
        {
            // When blocked, isMoving drops so that Update plays Stop, and the idle trigger for the
            // facing is set again after all four are cleared.
            GetComponent<Animator>().ResetTrigger("IdleL");
            GetComponent<Animator>().ResetTrigger("IdleR");
            GetComponent<Animator>().ResetTrigger("IdleF");
            GetComponent<Animator>().ResetTrigger("IdleB");

            isMoving = false;
            switch (d)
            {
                case direction.LEFT:
                    if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
                    {
                        GetComponent<Animator>().SetTrigger("IdleL");
                    }

                    break;
                case direction.RIGHT:
                    if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
                    {
                        GetComponent<Animator>().SetTrigger("IdleR");
                    }

                    break;
                case direction.UP:
                    if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
                    {
                        GetComponent<Animator>().SetTrigger("IdleB");
                    }

                    break;
                case direction.DOWN:
                    if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
                    {
                        GetComponent<Animator>().SetTrigger("IdleF");
                    }

                    break;
            }
        }
    }

    void UpdateSpriteDirection()
    {
    }

    /// <summary>
    /// Casts five rays from the facing side of the box around collisionBoxCenter. Short rays of
    /// collisionCheckDistance decide blocking, and longer rays of interactionCheckDistance pick the
    /// object in front. Returns true only when a short ray hits a non-trigger collider. The origin
    /// is the position saved at the start of the current physics step, not the live position.
    /// Example: with offset 0.2 and center (1,1), facing LEFT starts rays at x 0.8 with y 1.2, 1.1,
    /// 1.0, 0.9 and 0.8.
    /// </summary>
    public bool IsColliding(direction d, float collisionCheckDistance = 0.05f)
    {
        
        List<RaycastHit2D> raycasts = new List<RaycastHit2D>();
        List<RaycastHit2D> interactCasts = new List<RaycastHit2D>();
        // LEFT and RIGHT rays line a vertical edge at x minus or plus offset, and UP and DOWN rays
        // line a horizontal edge at y plus or minus offset. Each set is spread at -offset,
        // -offset/2, 0, +offset/2 and +offset.
        switch (d)
        {
            case direction.LEFT:
                RaycastHit2D newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y + collisionPointOffset), Vector2.left, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y + collisionPointOffset/2), Vector2.left, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y), Vector2.left, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y - collisionPointOffset/2), Vector2.left, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y - collisionPointOffset), Vector2.left, collisionCheckDistance);
                raycasts.Add(newRayCast);
                break;
            case direction.RIGHT:
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y + collisionPointOffset), Vector2.right, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y + collisionPointOffset/2), Vector2.right, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y), Vector2.right, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y - collisionPointOffset/2), Vector2.right, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y - collisionPointOffset), Vector2.right, collisionCheckDistance);
                raycasts.Add(newRayCast);
                break;
            case direction.UP:
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y + collisionPointOffset), Vector2.up, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset/2, collisionBoxCenter.y + collisionPointOffset), Vector2.up, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x, collisionBoxCenter.y + collisionPointOffset), Vector2.up, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset/2, collisionBoxCenter.y + collisionPointOffset), Vector2.up, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y + collisionPointOffset), Vector2.up, collisionCheckDistance);
                raycasts.Add(newRayCast);
                break;
            case direction.DOWN:
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y - collisionPointOffset), Vector2.down, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset/2, collisionBoxCenter.y - collisionPointOffset), Vector2.down, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x, collisionBoxCenter.y - collisionPointOffset), Vector2.down, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset/2, collisionBoxCenter.y - collisionPointOffset), Vector2.down, collisionCheckDistance);
                raycasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y - collisionPointOffset), Vector2.down, collisionCheckDistance);
                raycasts.Add(newRayCast);
                break;
        }

        // The same five origins again, with the longer interaction length.
        switch (d)
        {
            case direction.LEFT:
                RaycastHit2D newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y + collisionPointOffset), Vector2.left, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y + collisionPointOffset / 2), Vector2.left, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y), Vector2.left, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y - collisionPointOffset / 2), Vector2.left, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y - collisionPointOffset), Vector2.left, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                break;
            case direction.RIGHT:
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y + collisionPointOffset), Vector2.right, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y + collisionPointOffset / 2), Vector2.right, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y), Vector2.right, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y - collisionPointOffset / 2), Vector2.right, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y - collisionPointOffset), Vector2.right, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                break;
            case direction.UP:
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y + collisionPointOffset), Vector2.up, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset / 2, collisionBoxCenter.y + collisionPointOffset), Vector2.up, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x, collisionBoxCenter.y + collisionPointOffset), Vector2.up, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset / 2, collisionBoxCenter.y + collisionPointOffset), Vector2.up, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y + collisionPointOffset), Vector2.up, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                break;
            case direction.DOWN:
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y - collisionPointOffset), Vector2.down, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset / 2, collisionBoxCenter.y - collisionPointOffset), Vector2.down, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x, collisionBoxCenter.y - collisionPointOffset), Vector2.down, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset / 2, collisionBoxCenter.y - collisionPointOffset), Vector2.down, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                newRayCast = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y - collisionPointOffset), Vector2.down, interactionCheckDistance);
                interactCasts.Add(newRayCast);
                break;
        }

        // The first non-trigger hit in ray order (top first for LEFT/RIGHT, left first for
        // UP/DOWN) becomes blockingObject. The inventory gets that object as its use-with target
        // only if it has an enabled, unlocked NPC, and gets null otherwise.
        bool checkingBlocking = false;
        foreach(RaycastHit2D hit in interactCasts)
        {
            if(hit.collider != null)
            {
                if (hit.collider.isTrigger)
                    continue;

                checkingBlocking = true;
                if (hit.collider.gameObject.GetComponent<NPC>() != null && hit.collider.gameObject.GetComponent<NPC>().enabled
                                   && !hit.collider.gameObject.GetComponent<NPC>().locked)
                {
                    inventoryMenu.GetComponent<Player2DInventory>().SetInteractableToUseWith(hit.collider.gameObject);
                }
                else
                    inventoryMenu.GetComponent<Player2DInventory>().SetInteractableToUseWith(null);

                blockingObject = hit.collider.gameObject;
                break;
            }
        }

        // Trigger hits count here. When the short rays hit only triggers, the clearing branch is
        // skipped and false is returned, so blockingObject and the inventory target keep what the
        // interaction rays or earlier calls set.
        bool collidedWithSomething = false;

        foreach (RaycastHit2D hit in raycasts)
        {
            if (hit.collider != null)
            {
                collidedWithSomething = true;
                break;
            }
        }

        if(collidedWithSomething)
        {
            bool blocked = false;
            // There is no break: every non-trigger short hit is processed, so the last one in ray
            // order sets blockingObject and the inventory target, replacing the interaction rays'
            // choice.
            foreach (RaycastHit2D hit in raycasts)
            {

                if (hit.collider != null)
                {
                    if (hit.collider.isTrigger)
                        continue;

                    if (hit.collider.gameObject.GetComponent<NPC>() != null && hit.collider.gameObject.GetComponent<NPC>().enabled
                        && !hit.collider.gameObject.GetComponent<NPC>().locked)
                    {
                        inventoryMenu.GetComponent<Player2DInventory>().SetInteractableToUseWith(hit.collider.gameObject);
                    }

                    else
                        inventoryMenu.GetComponent<Player2DInventory>().SetInteractableToUseWith(null);

                    checkingBlocking = true;

                    blocked = true;

                    GetComponent<Animator>().SetTrigger("Stop");
                    GetComponent<Animator>().ResetTrigger("WalkF");
                    GetComponent<Animator>().ResetTrigger("WalkB");
                    GetComponent<Animator>().ResetTrigger("WalkR");
                    GetComponent<Animator>().ResetTrigger("WalkL");

                    blockingObject = hit.collider.gameObject;

                    // Hitting an object named rudy, in any letter case, while it is walking calls
                    // RudyController_2D.BumpPlayer.
                    if (blockingObject.gameObject.name.ToLower().Equals("rudy") && RudyController_2D.walking)
                    {
                        RudyController_2D.BumpPlayer();
                    }

                    // Called from FixedUpdate, Time.deltaTime is the physics step. Each short ray
                    // on the dog subtracts one step, so more rays on the dog start the push
                    // sooner: with three rays hitting at 0.02 s per step, the 0.75 s timer runs
                    // out after 13 steps. After that, TryPush fires on every blocked step until
                    // FixedUpdate refills the timer.
                    if (hit.collider.gameObject.tag.Equals("Dog"))
                    {
                        dogPushTime -= Time.deltaTime;
                        if (dogPushTime <= 0)
                        {
                            DogFollow.dog.TryPush(d);
                        }
                        dogDelay = 0.1f;
                    }
                }
            }
            return blocked;
        }

        else if(!checkingBlocking)
        {
            // Nothing is hit in short range and nothing solid is in interaction range, so both
            // targets are cleared and no earlier object lingers.
            blockingObject = null;
            inventoryMenu.GetComponent<Player2DInventory>().SetInteractableToUseWith(null);
        }

        

        

        return false;
        
    }

    /// <summary>
    /// Casts three rays of interactionCheckDistance from the facing side, at its two corners and
    /// its middle. It then acts on at most one Interactable and at most one NPC, trying the middle
    /// ray first, then pointUp, then pointExtra. No isTrigger check is made here, unlike
    /// IsColliding.
    /// </summary>
    void Interact()
    {
        RaycastHit2D pointUp = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y + interactionCheckDistance), Vector2.left, interactionCheckDistance);
        RaycastHit2D pointMiddle = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y), Vector2.left, interactionCheckDistance);
        RaycastHit2D pointExtra = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y - collisionPointOffset), Vector2.left, interactionCheckDistance);
        switch (currentDir)
        {
            case direction.LEFT:
                pointUp = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y + collisionPointOffset), Vector2.left, interactionCheckDistance);
                pointMiddle = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y), Vector2.left, interactionCheckDistance);
                pointExtra = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y - collisionPointOffset), Vector2.left, interactionCheckDistance);
                break;
            case direction.RIGHT:
                pointUp = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y + collisionPointOffset), Vector2.right, interactionCheckDistance);
                pointMiddle = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y), Vector2.right, interactionCheckDistance);
                pointExtra = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y - collisionPointOffset), Vector2.right, interactionCheckDistance);
                break;
            case direction.UP:
                pointUp = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y + collisionPointOffset), Vector2.up, interactionCheckDistance);
                pointMiddle = Physics2D.Raycast(new Vector2(collisionBoxCenter.x, collisionBoxCenter.y + collisionPointOffset), Vector2.up, interactionCheckDistance);
                pointExtra = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y + collisionPointOffset), Vector2.up, interactionCheckDistance);
                break;
            case direction.DOWN:
                pointUp = Physics2D.Raycast(new Vector2(collisionBoxCenter.x - collisionPointOffset, collisionBoxCenter.y - collisionPointOffset), Vector2.down, interactionCheckDistance);
                pointMiddle = Physics2D.Raycast(new Vector2(collisionBoxCenter.x, collisionBoxCenter.y - collisionPointOffset), Vector2.down, interactionCheckDistance);
                pointExtra = Physics2D.Raycast(new Vector2(collisionBoxCenter.x + collisionPointOffset, collisionBoxCenter.y - collisionPointOffset), Vector2.down, interactionCheckDistance);
                break;
        }

        // The first ray whose collider has an Interactable freezes the player and runs its event;
        // later rays are not checked for an Interactable.
        if (pointMiddle.collider != null && pointMiddle.collider.gameObject.GetComponent<Interactable>() != null)
        {
            FreezePlayer();
            pointMiddle.collider.gameObject.GetComponent<Interactable>().DoEvent();
        }

        else if (pointUp.collider != null && pointUp.collider.gameObject.GetComponent<Interactable>() != null)
        {
            FreezePlayer();
            pointUp.collider.gameObject.GetComponent<Interactable>().DoEvent();
        }

        else if (pointExtra.collider != null && pointExtra.collider.gameObject.GetComponent<Interactable>() != null)
        {
            FreezePlayer();
            pointExtra.collider.gameObject.GetComponent<Interactable>().DoEvent();
        }

        // Checked separately from the Interactable step, so one press can run both an event and a
        // dialogue. Only the first ray that hits an active, unlocked, enabled NPC is tried. If
        // that NPC is already initiated and does not set ignoreInitiation, no dialogue starts and
        // the later rays are not tried.
        if (pointMiddle.collider != null && pointMiddle.collider.gameObject.activeInHierarchy == true 
            && pointMiddle.collider.gameObject.GetComponent<NPC>() != null
            && pointMiddle.collider.gameObject.GetComponent<NPC>().locked == false
            && pointMiddle.collider.gameObject.GetComponent<NPC>().enabled == true)
        {
            if (pointMiddle.collider.gameObject.GetComponent<NPC>().initiated == false || pointMiddle.collider.gameObject.GetComponent<NPC>().ignoreInitiation)
            {
                // Passing the NPC lets FreezePlayer skip the freeze when the NPC sets
                // ignoreFreeze. The optional customizer runs SetupDialogue before the dialogue
                // starts.
                FreezePlayer(pointMiddle.collider.gameObject.GetComponent<NPC>());
                if(pointMiddle.collider.gameObject.GetComponent<NPCDialougeCustomizer>() !=
                    null)
                {
                    pointMiddle.collider.gameObject.GetComponent<NPCDialougeCustomizer>().SetupDialogue();
                }
                pointMiddle.collider.gameObject.GetComponent<NPC>().InitiateDialouge(false, true);
            }
                
        }

        else if (pointUp.collider != null && pointUp.collider.gameObject.activeInHierarchy == true
            && pointUp.collider.gameObject.GetComponent<NPC>() != null
            && pointUp.collider.gameObject.GetComponent<NPC>().locked == false
            && pointUp.collider.gameObject.GetComponent<NPC>().enabled == true)
        {
            if (pointUp.collider.gameObject.GetComponent<NPC>().initiated == false || pointUp.collider.gameObject.GetComponent<NPC>().ignoreInitiation)
            {
                FreezePlayer(pointUp.collider.gameObject.GetComponent<NPC>());
                if (pointUp.collider.gameObject.GetComponent<NPCDialougeCustomizer>() !=
                    null)
                {
                    pointUp.collider.gameObject.GetComponent<NPCDialougeCustomizer>().SetupDialogue();
                }
                pointUp.collider.gameObject.GetComponent<NPC>().InitiateDialouge(false, true);
            }
                

        }  

        else if (pointExtra.collider != null && pointExtra.collider.gameObject.activeInHierarchy == true
            && pointExtra.collider.gameObject.GetComponent<NPC>() != null
            && pointExtra.collider.gameObject.GetComponent<NPC>().locked == false
            && pointExtra.collider.gameObject.GetComponent<NPC>().enabled == true)
        {
            if (pointExtra.collider.gameObject.GetComponent<NPC>().initiated == false || pointExtra.collider.gameObject.GetComponent<NPC>().ignoreInitiation)
            {
                FreezePlayer(pointExtra.collider.gameObject.GetComponent<NPC>());
                if(pointExtra.collider.gameObject.GetComponent<NPCDialougeCustomizer>() !=
                    null)
                {
                    pointExtra.collider.gameObject.GetComponent<NPCDialougeCustomizer>().SetupDialogue();
                }
                pointExtra.collider.gameObject.GetComponent<NPC>().InitiateDialouge(false, true);
            }
                
        }
    }

    /// <summary>
    /// Stops movement and clears canInteract, which the next unfrozen, unpaused step restores. An
    /// NPC with ignoreFreeze leaves the player free; without an NPC the freeze applies in every
    /// case.
    /// </summary>
    public void FreezePlayer(NPC targetedNPC = null)
    {
        if (targetedNPC != null && targetedNPC.ignoreFreeze)
            return;
        isFrozen = true;
        isMoving = false;
        canInteract = false;
    }

    /// <summary>
    /// Only clears isFrozen; canInteract comes back on the next physics step that runs unfrozen and
    /// unpaused.
    /// </summary>
    public void UnfreezePlayer()
    {
        isFrozen = false;
    }
    /// <summary>
    /// Clears all four idle triggers, sets the one for dir (DOWN uses IdleF, UP uses IdleB) and
    /// records the facing.
    /// </summary>
    public void SetDirection(direction dir)
    {
        GetComponent<Animator>().ResetTrigger("IdleL");
        GetComponent<Animator>().ResetTrigger("IdleR");
        GetComponent<Animator>().ResetTrigger("IdleF");
        GetComponent<Animator>().ResetTrigger("IdleB");
        switch (dir)
        {
            case direction.DOWN:
                GetComponent<Animator>().SetTrigger("IdleF");
                break;
            case direction.UP:
                GetComponent<Animator>().SetTrigger("IdleB");
                break;
            case direction.LEFT:
                GetComponent<Animator>().SetTrigger("IdleL");
                break;
            case direction.RIGHT:
                GetComponent<Animator>().SetTrigger("IdleR");
                break;
        }

        currentDir = dir;
    }

    public bool Frozen()
    {
        return isFrozen;
    }

    /// <summary>
    /// buddyBox needs at least one child, because GetChild(0) throws when it has none.
    /// </summary>
    public bool CanInteract()
    {
        return (canInteract && interactEnabled && !buddyBox.gameObject.transform.GetChild(0).gameObject.activeInHierarchy); 
    }
    /// <summary>
    /// Buddy and Door contacts act only while the player is unfrozen, and each one freezes the
    /// player, which keeps the event from repeating on later steps while the overlap lasts. For a
    /// Buddy whose NPC sets ignoreFreeze, only the NPC's initiated flag stops Trigger from being
    /// called again on each step.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if(isFrozen == false)
        {
            switch(other.gameObject.tag)
            {
                case "Buddy":
                    GetComponent<Animator>().SetTrigger("Stop");
                    GetComponent<Animator>().ResetTrigger("WalkF");
                    GetComponent<Animator>().ResetTrigger("WalkB");
                    GetComponent<Animator>().ResetTrigger("WalkR");
                    GetComponent<Animator>().ResetTrigger("WalkL");
                    // The Buddy object must carry both NPC and BuddyMsgTrigger components, since
                    // both are read here without a null check.
                    if(other.gameObject.GetComponent<NPC>().initiated == false)
                    {
                        if(!other.gameObject.GetComponent<NPC>().ignoreFreeze)
                        {
                            FreezePlayer();
                        }
                        other.gameObject.GetComponent<BuddyMsgTrigger>().Trigger();
                    }
                        
                    break;
                case "Door":
                    GetComponent<Animator>().SetTrigger("Stop");
                    GetComponent<Animator>().ResetTrigger("WalkF");
                    GetComponent<Animator>().ResetTrigger("WalkB");
                    GetComponent<Animator>().ResetTrigger("WalkR");
                    GetComponent<Animator>().ResetTrigger("WalkL");
                    FreezePlayer();
                    other.gameObject.GetComponent<Door>().Transition();
                    break;
            }
        }
        // Path detection runs even while frozen, so canDig follows the overlap in every state.
        if(other.gameObject.tag == "Path")
        {
            canDig = false;
        }
    }

    /// <summary>
    /// Leaving any Path trigger allows digging again, even while the player still overlaps a second
    /// Path trigger.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Path")
        {
            canDig = true;
        }
    }
}
