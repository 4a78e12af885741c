/*
 * Moves a companion animal around the player in a 2D scene. It wanders at random near the player,
 * walks back along an AIPathController path when the player gets too far away, and can be sent to
 * a fixed point through GoToPosition. Update picks the mode each frame from the isGoingSomewhere
 * and isReturningToPlayer flags. Both following modes share CatchUpToPlayer, which fetches a path
 * only when pathNodes is empty or isReset is set and then steps toward one node at a time. The
 * trigger distances are re-rolled within their Inspector ranges whenever the dog settles, and the
 * dog's position is saved as a slash-separated string in ZPlayerPrefs and read back in Start.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class DogFollow : MonoBehaviour
{
    enum direction { Up, Down, Left, Right, Stay, Sit }
    enum checkDirection { Above, Below, RightOf, LeftOf }
    [SerializeField]
    private GameObject player;
    [SerializeField]
    private float minCatchUpTriggerDistance;
    [SerializeField]
    private float maxCatchUpTriggerDistance;
    [SerializeField]
    private float minIdleTriggerDistance;
    [SerializeField]
    private float maxIdleTriggerDistance;

    /// <summary>
    /// Rolled between the min and max Inspector values by RandomizeDogCheckDistance; once the
    /// player is farther away than this, the dog switches from idling to returning.
    /// </summary>
    private float catchUpTriggerDistance;
    /// <summary>
    /// Also rolled; while returning, getting closer to the player than this ends the return.
    /// </summary>
    private float idleTriggerDistance;
    /// <summary>
    /// Speed for path following; GoToPosition overwrites it, and the new value stays for later
    /// catch-ups.
    /// </summary>
    private float catchUpmoveSpeed =4.75f;
    private float idleMoveSpeed = 1.25f;
    /// <summary>
    /// Destination given to GoToPosition; coming within 0.15 of it ends that trip.
    /// </summary>
    private Vector3 targetPos;
    private bool isReturningToPlayer;
    //Walking Animation
    private Animator anim;
    /// <summary>
    /// Filled with the four checkDirection values in Start and shuffled by RandomizeCatchUpOrder.
    /// </summary>
    private List<checkDirection> catchUpDirectionOrder;
    /// <summary>
    /// Allows the sit pose in IdleMove; it is set true in Start and again when a GoToPosition trip
    /// ends.
    /// </summary>
    public bool canSit;
    //Idle Dir
    float idleWalkTime;
    /// <summary>
    /// Direction of the current idle walk, re-rolled whenever idleWalkTime runs out.
    /// </summary>
    direction currentIdleDir;
    /// <summary>
    /// Last direction actually moved; Stay leaves it unchanged, so the idle pose faces the way the
    /// dog last walked.
    /// </summary>
    direction currentDirection;

    //New Pathfinding
    public static DogFollow dog;
    /// <summary>
    /// Path from AIPathController in walking order; an empty list makes CatchUpToPlayer fetch a new
    /// one.
    /// </summary>
    List<Vector2> pathNodes;
    /// <summary>
    /// Index in pathNodes of the node being walked to.
    /// </summary>
    int currentNode;
    /// <summary>
    /// Set when the dog settles, so the next CatchUpToPlayer call fetches a fresh path instead of
    /// finishing the old one.
    /// </summary>
    bool isReset;
    /// <summary>
    /// True from GoToPosition until arrival; while it is set, Update always runs CatchUpToPlayer.
    /// </summary>
    bool isGoingSomewhere;

    /// <summary>
    /// Stores this instance in the static dog field, which the static SaveDogPosition() and outside
    /// callers of Bark read; a later instance replaces an earlier one.
    /// </summary>
    private void Awake() {
        dog = this;
    }

    public void Bark() {
        GetComponent<AudioSource>().volume = 1;
        GetComponent<Animator>().SetTrigger("bark");
        GetComponent<AudioSource>().Play();
    }

    private void Start()
    {
        currentIdleDir = direction.Right;
        idleWalkTime = Random.Range(1f, 3f);
        anim = GetComponent<Animator>();
        catchUpDirectionOrder = new List<checkDirection>();
        catchUpDirectionOrder.Add(checkDirection.Above);
        catchUpDirectionOrder.Add(checkDirection.Below);
        catchUpDirectionOrder.Add(checkDirection.RightOf);
        catchUpDirectionOrder.Add(checkDirection.LeftOf);
        // Trigger distances are rolled here so they are set before the first Update reads them.
        RandomizeDogCheckDistance();
        RandomizeCatchUpOrder();
        pathNodes = new List<Vector2>();
        canSit = true;
        gameObject.name = ZPlayerPrefs.GetString("Player_Animal");

        //Load Position
        if (ZPlayerPrefs.HasKey("DogPosition")) {
            // Reads a position that SaveDogPosition stored as "x/y/z"; splitting on '/' gives
            // three parts, parsed with the current culture, which is the same culture ToString
            // used when saving.
            float x, y, z;
            string[] pos = ZPlayerPrefs.GetString("DogPosition").Split('/');
            x = float.Parse(pos[0], NumberStyles.Float);
            y = float.Parse(pos[1], NumberStyles.Float);
            z = float.Parse(pos[2], NumberStyles.Float);

            print("DOG LOADED: [X:" + x.ToString() + " Y: " + y.ToString() + " Z: " + z.ToString() + "]");

            // Only x and y are applied; z is set to 15, and the parsed z is only printed.
            transform.position = new Vector3(x, y, 15);
        }
    }

    /// <summary>
    /// This overload stores the given coordinates, not the current transform, and does not read the
    /// static dog field.
    /// </summary>
    public static void SaveDogPosition(float x, float y, float z) {
        print("DOG SAVED: [X:" + x.ToString() + " Y: " + y.ToString() + " Z: " + z.ToString() + "]");
        ZPlayerPrefs.SetString("DogPosition", x.ToString() + "/" + y.ToString() + "/" + z.ToString());
    }

    /// <summary>
    /// Saves the position of the static dog instance, so Awake must already have run on some
    /// DogFollow.
    /// </summary>
    public static void SaveDogPosition() {
        ZPlayerPrefs.SetString("DogPosition", dog.transform.position.x.ToString() +
            "/" + dog.transform.position.y.ToString() +
            "/" + dog.transform.position.z.ToString());

    }

    private void Update()
    {
        // When the dog is farther than 12 units from Player2D.player, Teleport moves it back
        // within range before this frame's movement.
        if(Vector2.Distance(transform.position,Player2D.player.transform.position)> 12) {
            Teleport();
        }
        // Three modes: a GoToPosition trip, returning to the player with the animator sped up to
        // 1.5, or idling near the player. Returning mode returns early and skips the idle check.
        if (!isGoingSomewhere) {
            if (isReturningToPlayer)
            {
                CatchUpToPlayer();
                GetComponent<Animator>().speed = 1.5f;
                
                return;
            }
            else
            {
                CheckPlayerTooFar();
                IdleMove();
                GetComponent<Animator>().speed = 1f;
            }
        }
        else {
            CatchUpToPlayer();
        }
    }

    /// <summary>
    /// Sits while the player is within 1.25 and canSit allows it. Otherwise it walks in
    /// currentIdleDir for a random 1 to 3 seconds and picks a new direction when that time runs out
    /// or a collider is within 1 unit ahead.
    /// </summary>
    void IdleMove()
    {
        // This distance uses the serialized player object, while Update's teleport check uses
        // Player2D.player.
        if (Vector2.Distance(player.transform.position, transform.position) < 1.25f && canSit)
            GetComponent<Animator>().SetBool("IsSitting", true);
        else
        {
            GetComponent<Animator>().SetBool("IsSitting", false);
            idleWalkTime -= Time.deltaTime;

            // If a ray of length 1 in the walking direction hits anything, the timer is set to
            // zero, so the direction is re-rolled below in this same frame.
            if(currentIdleDir == direction.Right)
            {
                RaycastHit2D raycast = Physics2D.Raycast(transform.position, Vector2.right, 1.0f);
                if (raycast) {
                    idleWalkTime = 0;
                }
            }
            else if (currentIdleDir == direction.Left)
            {
                RaycastHit2D raycast = Physics2D.Raycast(transform.position, Vector2.left, 1.0f);
                if (raycast)
                {
                    idleWalkTime = 0;
                }
            }
            else if (currentIdleDir == direction.Up)
            {
                RaycastHit2D raycast = Physics2D.Raycast(transform.position, Vector2.up, 1.0f);
                if (raycast)
                {
                    idleWalkTime = 0;
                }
            }
            else if (currentIdleDir == direction.Down) {
                RaycastHit2D raycast = Physics2D.Raycast(transform.position, Vector2.down, 1.0f);
                if (raycast)
                {
                    idleWalkTime = 0;
                }
            }

            if(idleWalkTime <= 0) {
                idleWalkTime = Random.Range(1f, 3f);
                // Random.Range with ints excludes the max, so this picks 0 to 4: Up, Down, Left,
                // Right or Stay; Sit is never chosen.
                currentIdleDir = (direction)Random.Range(0, 5);
            }
            Move(currentIdleDir, idleMoveSpeed);
        }
        
    }
    /// <summary>
    /// Translates in local space at speed units per second and records the direction; Stay and Sit
    /// neither move the dog nor change currentDirection.
    /// </summary>
    void Move(direction dir, float speed)
    {
        switch (dir)
        {
            case (direction.Up):
                currentDirection = dir;
                transform.Translate(Vector2.up * Time.deltaTime * speed);
                break;
            case (direction.Down):
                currentDirection = dir;
                transform.Translate(-Vector2.up * Time.deltaTime * speed);
                break;
            case (direction.Left):
                currentDirection = dir;
                transform.Translate(-Vector2.right * Time.deltaTime * speed);
                break;
            case (direction.Right):
                currentDirection = dir;
                transform.Translate(Vector2.right * Time.deltaTime * speed);
                break;
            case (direction.Stay):
                //Stay
                break;
        }
        // Called for every direction, so walk triggers are set again on each frame of movement.
        UpdateAnimation(dir);
    }

    void UpdateAnimation(direction dir) {
        switch (dir)
        {
            case (direction.Up):
                anim.SetTrigger("Walk_Back");
                break;
            case (direction.Down):
                anim.SetTrigger("Walk_Front");
                break;
            case (direction.Left):
                anim.SetTrigger("Walk_Left");
                break;
            case (direction.Right):
                anim.SetTrigger("Walk_Right");
                break;
            // Stay shows the idle pose for the last direction moved; e.g. after walking Left, the
            // dog stands facing left.
            case (direction.Stay):
                if (currentDirection == direction.Up)
                {
                    anim.SetTrigger("Idle_Back");
                }
                else if (currentDirection == direction.Down)
                {
                    anim.SetTrigger("Idle_Front");
                }
                else if (currentDirection == direction.Right)
                {
                    anim.SetTrigger("Idle_Right");
                }
                else if (currentDirection == direction.Left)
                {
                    anim.SetTrigger("Idle_Left");
                }
                break;
        }
    }

    /// <summary>
    /// Goes to the desginated position, then stays at position until the player is close.
    /// </summary>
    /// <param name="position"></param>
    /// <param name="speed"></param>
    public void GoToPosition(Vector2 position, float speed) {
        catchUpmoveSpeed = speed;
        // isReset is cleared and the path is fetched here, at once, so CatchUpToPlayer follows
        // this path instead of fetching its own on the next frame.
        isReset = false;
        GetComponent<AIPathController>().SetTarget(position);
        pathNodes = GetComponent<AIPathController>().GetTargetPath();
        targetPos = position;
        currentNode = 0;
        isGoingSomewhere = true;
    }

    /// <summary>
    /// Walks pathNodes toward either targetPos or the player, and goes back to idling when the trip
    /// ends or the player is near enough. On a GoToPosition trip, coming within 0.15 of targetPos
    /// clears the movement flags and re-rolls the trigger distances.
    /// </summary>
    void CatchUpToPlayer()
    {
        if (isGoingSomewhere) {
            if(Vector2.Distance(transform.position, targetPos) <= 0.15f) {
                isReturningToPlayer = false;
                idleWalkTime = Random.Range(1f, 3f);
                currentIdleDir = currentDirection;
                RandomizeDogCheckDistance();
                isReset = true;
                canSit = true;
                isGoingSomewhere = false;
                return;
            }
        }
    
        // When following the player, the return ends only if the player object is also active in
        // the hierarchy; otherwise the dog keeps walking.
        if (!isGoingSomewhere && Vector2.Distance(transform.position, Player2D.player.transform.position) < idleTriggerDistance && Player2D.player.gameObject.activeInHierarchy == true)
        {
            isReturningToPlayer = false;
            idleWalkTime = Random.Range(1f, 3f);
            currentIdleDir = currentDirection;
            RandomizeDogCheckDistance();
            isReset = true;
            return;
        }
        // The target is updated every frame, but it only affects movement when a new path is
        // fetched below, so the current path is finished before a path to the player's new
        // position is fetched.
        GetComponent<AIPathController>().SetTarget(isGoingSomewhere ? targetPos : player.transform.position);
        if (pathNodes.Count == 0 || isReset)
        {
            isReset = false;
            pathNodes = GetComponent<AIPathController>().GetTargetPath();            
            currentNode = 0;
        }
        if(currentNode < pathNodes.Count)
        {
            // Compares positions rounded to tenths and corrects x before y, so the dog moves along
            // one axis at a time; e.g. at (2.04, 1.5) heading for node (2, 3), x rounds to 2.0 and
            // matches, so the dog moves Up.
            if (rounded(transform.position.x) > pathNodes[currentNode].x)
                Move(direction.Left, catchUpmoveSpeed);
            else if (rounded(transform.position.x) < pathNodes[currentNode].x)
                Move(direction.Right, catchUpmoveSpeed);
            else if (rounded(transform.position.y) < pathNodes[currentNode].y)
                Move(direction.Up, catchUpmoveSpeed);
            else if (rounded(transform.position.y) > pathNodes[currentNode].y)
                Move(direction.Down, catchUpmoveSpeed);

            // Draws the remaining path in red; Debug.DrawLine shows only in the editor.
            for (int i = currentNode; i < pathNodes.Count - 1; i++)
            {
                Debug.DrawLine(pathNodes[i], pathNodes[i + 1], Color.red);
            }
            // A node counts as reached within 0.15; after the last node, both the path and
            // isGoingSomewhere are cleared.
            if (Vector2.Distance(transform.position, pathNodes[currentNode]) <= 0.15f)
            {
                currentNode++;
                if(currentNode == pathNodes.Count) {
                    pathNodes = new List<Vector2>();
                    isGoingSomewhere = false;
                }
            }
        }
        else
        {
            // An index past the end clears the path, so the next call fetches a new one.
            pathNodes = new List<Vector2>();
        }
        
    }

    void CheckPlayerTooFar()
    {
            // Switches from idling to returning once the player is farther away than the rolled
            // catchUpTriggerDistance.
            if (Vector2.Distance(player.transform.position, transform.position) > catchUpTriggerDistance && !isReturningToPlayer)
            {
                isReturningToPlayer = true;
            }
    }

    /// <summary>
    /// Float Random.Range includes both ends, so each threshold can fall anywhere in its Inspector
    /// range, bounds included.
    /// </summary>
    void RandomizeDogCheckDistance()
    {
        catchUpTriggerDistance = Random.Range(minCatchUpTriggerDistance, maxCatchUpTriggerDistance);
        idleTriggerDistance = Random.Range(minIdleTriggerDistance, maxIdleTriggerDistance);
    }

    /// <summary>
    /// Fisher–Yates shuffle of the four directions; Random.Range(i, n) with ints excludes n, so
    /// each index swaps with itself or a later one.
    /// </summary>
    void RandomizeCatchUpOrder()
    {
        int n = catchUpDirectionOrder.Count;
        for (int i = 0; i < n - 1; i++)
        {
            int r = Random.Range(i, n);
            checkDirection temp = catchUpDirectionOrder[i];
            catchUpDirectionOrder[i] = catchUpDirectionOrder[r];
            catchUpDirectionOrder[r] = temp;
        }
    }

    /// <summary>
    /// Rounds to one decimal place; e.g. 2.36 becomes 23.6, then 24, then 2.4.
    /// </summary>
    private float rounded(float num)
    {
        return Mathf.Round(num * 10) / 10;
    }

    /// <summary>
    /// Places the dog at the player's x, 10 units below the player if it was below and 10 above
    /// otherwise, with z set to 1; clearing pathNodes makes the next catch-up fetch a fresh path.
    /// </summary>
    private void Teleport() {
        if (this.transform.position.y < player.transform.position.y)
            this.transform.position = new Vector3(player.transform.position.x, player.transform.position.y - 10, 1f);
        else
            this.transform.position = new Vector3(player.transform.position.x, player.transform.position.y + 10, 1f);
        pathNodes = new List<Vector2>();
    }

    /// <summary>
    /// Slides the dog half a unit per second in the push direction when a 0.5-unit ray on layer 0
    /// (mask 1) hits nothing; any other Player2D direction does nothing.
    /// </summary>
    public void TryPush(Player2D.direction dir) {
        switch (dir) {
            case Player2D.direction.RIGHT:
                RaycastHit2D right = Physics2D.Raycast(transform.position, Vector2.right, .5f, layerMask: 1);
                if (!right) {
                    transform.Translate(Vector3.right * Time.deltaTime * .5f);
                }
                break;
            case Player2D.direction.UP:
                RaycastHit2D up = Physics2D.Raycast(transform.position, Vector2.up, .5f, layerMask: 1);
                if (!up) {
                    transform.Translate(Vector3.up * Time.deltaTime * .5f);
                }
                break;
            case Player2D.direction.LEFT:
                RaycastHit2D left = Physics2D.Raycast(transform.position, Vector2.left, .5f, layerMask: 1);
                if (!left) {
                    transform.Translate(Vector3.left * Time.deltaTime * .5f);
                }
                break;
            case Player2D.direction.DOWN:
                RaycastHit2D down = Physics2D.Raycast(transform.position, Vector2.down, .5f, layerMask: 1);
                if (!down) {
                    transform.Translate(Vector3.down * Time.deltaTime * .5f);
                }
                break;
        }
    }
}
