/*
 * Walks an NPC through the child waypoints of one of two parent transforms, picked by which side
 * of the NPC the player is on when DoEvent starts the walk. Each frame, Update checks with short
 * raycasts whether the player blocks the current leg. On the main walk it also halts with a spoken
 * line when the player falls too far behind, and shows timed messages while moving. Reaching the
 * last waypoint either ends the event or, on the main walk, opens the arrival dialogue. The static
 * walking flag and controller reference are shared with other code, and BumpPlayer depends on an
 * instance having run Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class RudyController_2D : NPC_Event 
{
    [SerializeField]
    private Transform rightPathPointsParent;
    [SerializeField]
    private Transform leftPathPointsParent;
    /// <summary>
    /// Chosen by DoEvent from the two parents; Update treats its children, in sibling order, as the
    /// waypoints, so it must be set before movingDown turns on.
    /// </summary>
    private Transform pathPointsParent;

    [SerializeField]
    private float walkSpeed;
    /// <summary>
    /// Index of the child waypoint currently targeted; DoEvent does not reset it.
    /// </summary>
    private int currentPathIndex;

    private bool movingDown;

    [SerializeField]
    private bool isMainWalk;

    private float waitTimer = 20;
    /// <summary>
    /// Set once a line starts for the current halt, so come-back and in-the-way lines play only
    /// once per halt.
    /// </summary>
    private bool hasSpoken;

    /// <summary>
    /// Allowed vertical gap to the player on the main walk; the horizontal limit is 1.5 times this.
    /// </summary>
    [SerializeField]
    private float maxPlayerDistance;

    [SerializeField]
    public List<NpcDialougeChain> walkingMessages;
    [SerializeField]
    public List<NpcDialougeChain> comeBackMessages;
    [SerializeField]
    public List<NpcDialougeChain> inWayMessages;
    [SerializeField]
    public List<NpcDialougeChain> arrivalMessages;

    [SerializeField]
    private GameObject headMessageBox;
    [SerializeField]
    private Vector3 msgBoxTopPos;
    [SerializeField]
    private Vector3 msgBoxBottomPos;

    /// <summary>
    /// Set when a ray finds the player blocking; the first clear frame afterwards restarts the walk
    /// animation and clears it.
    /// </summary>
    private bool stopped;
    private float curMsgTimer;
    private int currentWalkMsgID;

    /// <summary>
    /// Static, so every instance shares it; RudyReturnController also clears it.
    /// </summary>
    public static bool walking = false;

    private static RudyController_2D controller;

    [SerializeField]
    private AudioClip bumpSound;

    public override void DoEvent()
    {
        // A player to the right selects the left path, otherwise the right; an equal x counts as
        // the right path.
        if (Player2D.player.transform.position.x > this.transform.position.x)
        {
            pathPointsParent = leftPathPointsParent;
        }

        else
        {
            pathPointsParent = rightPathPointsParent;
        }

        // Idle and dialogue-customizer behaviours are switched off for the walk; nothing here
        // turns them back on.
        GetComponent<NPCDialougeCustomizer>().enabled = false;
        GetComponent<NPCIdleController>().enabled = false;
        movingDown = true;
        transform.GetChild(2).gameObject.SetActive(false);
        curMsgTimer = waitTimer;

        if (isMainWalk)
        {
            // On the main walk the event ends at once and Update keeps walking on its own; other
            // walks call EndEvent only at the last waypoint.
            EndEvent();
        }

        SetAnimation(pathPointsParent.GetChild(0).GetComponent<RudyPathNode>().currentDirection);
        hasSpoken = false;
        stopped = false;
    }

    void Awake()
    {
        controller = this;

        if (isMainWalk)
        {
            // Only the main walk localizes its four message lists, keyed by this object's name;
            // other instances keep the inspector values.
            LocalizationManager.Localize(ref walkingMessages, 3, this.gameObject.name);
            LocalizationManager.Localize(ref comeBackMessages, 3, this.gameObject.name);
            LocalizationManager.Localize(ref inWayMessages, 3, this.gameObject.name);
            LocalizationManager.Localize(ref arrivalMessages, 3, this.gameObject.name);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!PauseController_2D.paused)
        {
            // && binds before ||, so the main walk pauses while its NPC dialogue is initiated, but
            // a non-main walk keeps moving through dialogue.
            if (movingDown && !GetComponent<NPC>().initiated || movingDown && !isMainWalk)
            {
                // Main walk only: halts when the player is more than maxPlayerDistance away
                // vertically or 1.5 times that horizontally; with 4, a gap of 5 in y or 6.5 in x
                // halts it.
                if (isMainWalk && Mathf.Abs(this.transform.position.y - Player2D.player.transform.position.y) > maxPlayerDistance || 
                    isMainWalk && Mathf.Abs(this.transform.position.x - Player2D.player.transform.position.x) > maxPlayerDistance * 1.5f)
                {
                    if(hasSpoken == false)
                    {
                        if (Player2D.player.transform.position.y < this.transform.position.y)
                        {
                            headMessageBox.transform.localPosition = msgBoxBottomPos;
                        }

                        else
                        {
                            headMessageBox.transform.localPosition = msgBoxTopPos;
                        }

                        GetComponent<NPC>().defaultTrigger = "rudy_idle_worried";
                        GetComponent<NPC>().enabled = true;
                        // Random.Range with ints excludes the upper bound, so any index from 0 to
                        // Count - 1 can be picked; an empty list throws.
                        GetComponent<NPC>().ReplaceDialouge(comeBackMessages[Random.Range(0, comeBackMessages.Count)].dialogue);
                        GetComponent<NPC>().InitiateDialouge(false, true);
                        hasSpoken = true;
                        walking = false;
                    }

                    // Returns every frame while the player is too far, so the NPC neither moves
                    // nor counts down its message timer.
                    return;                       
                }

                // Only the direction of travel is checked for the player; UP has no case here, so
                // a leg toward an UP node never halts.
                switch (pathPointsParent.GetChild(currentPathIndex).GetComponent<RudyPathNode>().currentDirection)
                {
                    case RudyPathNode.Direction.DOWN:
                    {
                        // Sweeps about 25 short downward rays, 0.1 apart across 2.5 units centred
                        // on the NPC, starting half a unit below it.
                        for(float i = this.transform.position.x - 1.25f; i < this.transform.position.x + 1.25f; i += 0.1f)
                        {
                            RaycastHit2D hit = Physics2D.Raycast(new Vector2(i, this.transform.position.y - 0.5f), Vector2.down, 0.5f);

                            if (hit.collider != null && hit.collider.gameObject.tag == "Player")
                            {
                                GetComponent<Animator>().SetTrigger("rudy_idle_normal");

                                Debug.DrawRay(new Vector2(i, this.transform.position.y - 0.5f), Vector2.down, Color.red);

                                stopped = true;

                                // Only a downward block speaks an in-the-way line; left and right
                                // blocks halt silently.
                                if (hasSpoken == false)
                                {
                                    headMessageBox.transform.localPosition = msgBoxTopPos;
                                    GetComponent<NPC>().defaultTrigger = "rudy_idle_normal";
                                    GetComponent<NPC>().enabled = true;
                                    GetComponent<NPC>().ReplaceDialouge(inWayMessages[Random.Range(0, inWayMessages.Count)].dialogue);
                                    GetComponent<NPC>().InitiateDialouge(false, true);
                                    hasSpoken = true;
                                    walking = false;
                                }

                                return;
                            }
                        }

                        break;
                    }

                    case RudyPathNode.Direction.LEFT:
                    {
                        // Side sweeps run along a vertical 2.5-unit band, with rays starting one
                        // unit out from the NPC toward the walk direction.
                        for (float i = this.transform.position.y - 1.25f; i < this.transform.position.y + 1.25f; i += 0.1f)
                        {
                            RaycastHit2D hit = Physics2D.Raycast(new Vector2(this.transform.position.x - 1f, i), Vector2.left, 0.5f);
                            
                            if (hit.collider != null && hit.collider.gameObject.tag == "Player")
                            {
                                GetComponent<Animator>().SetTrigger("rudy_idle_side");

                                Debug.DrawRay(new Vector2(this.transform.position.x - 1f, i), Vector2.left, Color.red);

                                stopped = true;
                                return;
                            }
                        }

                        break;
                    }

                    case RudyPathNode.Direction.RIGHT:
                    {
                        for (float i = this.transform.position.y - 1.25f; i < this.transform.position.y + 1.25f; i += 0.1f)
                        {
                            RaycastHit2D hit = Physics2D.Raycast(new Vector2(this.transform.position.x + 1f, i), Vector2.right, 0.5f);

                            if (hit.collider != null && hit.collider.gameObject.tag == "Player")
                            {
                                GetComponent<Animator>().SetTrigger("rudy_idle_side");

                                Debug.DrawRay(new Vector2(this.transform.position.x + 1f, i), Vector2.right, Color.red);

                                stopped = true;
                                return;
                            }
                        }

                        break;
                    }                   
                }

                // First unblocked frame after a halt: restore the walking animation for the
                // current leg.
                if (stopped == true)
                {
                    SetAnimation(pathPointsParent.GetChild(currentPathIndex).GetComponent<RudyPathNode>().currentDirection);
                    stopped = false;
                    walking = false;
                }

                // After any spoken line, the default trigger goes back to the walking one for the
                // current leg, and hasSpoken is cleared on the first frame that gets this far;
                // LEFT and RIGHT share the side trigger.
                if(hasSpoken == true)
                {
                    switch (pathPointsParent.GetChild(currentPathIndex).GetComponent<RudyPathNode>().currentDirection)
                    {
                        case RudyPathNode.Direction.DOWN:
                        {
                            GetComponent<NPC>().defaultTrigger = "idle_walking_front";
                            break;
                        }

                        case RudyPathNode.Direction.LEFT:
                        {
                            GetComponent<NPC>().defaultTrigger = "idle_walking_side";
                            break;
                        }

                        case RudyPathNode.Direction.RIGHT:
                        {
                            GetComponent<NPC>().defaultTrigger = "idle_walking_side";
                            break;
                        }
                    }

                    SetAnimation(pathPointsParent.GetChild(currentPathIndex).GetComponent<RudyPathNode>().currentDirection);
                    hasSpoken = false;
                    walking = true;
                }

                if (isMainWalk == true)
                {
                    GetComponent<NPC>().locked = true;
                    walking = true;
                    curMsgTimer -= Time.deltaTime;

                    // With waitTimer 20, messages appear after 20, 27.5 and 35 seconds of moving
                    // time, and so on until the list runs out.
                    if (curMsgTimer <= 0 && currentWalkMsgID < walkingMessages.Count)
                    {
                        GetComponent<NPC>().enabled = true;
                        GetComponent<NPC>().ReplaceDialouge(walkingMessages[currentWalkMsgID].dialogue);
                        GetComponent<NPC>().InitiateDialouge(false, true);
                        hasSpoken = true;
                        currentWalkMsgID++;
                        curMsgTimer = 7.5f;
                    }
                }

                // MoveTowards never overshoots, so each frame steps at most walkSpeed times frame
                // time and lands exactly on the waypoint.
                this.transform.position = Vector3.MoveTowards(this.transform.position, pathPointsParent.GetChild(currentPathIndex).transform.position, walkSpeed * Time.deltaTime);

                if (Vector3.Distance(this.transform.position, pathPointsParent.GetChild(currentPathIndex).transform.position) < 0.01f)
                {
                    currentPathIndex = currentPathIndex + 1;

                    if (currentPathIndex >= pathPointsParent.childCount)
                    {
                        movingDown = false;

                        if(isMainWalk == true)
                        {
                            // Main walk arrival: resumes through the pause controller, calls
                            // FreezePlayer with null, and opens the first arrival dialogue with
                            // the normal idle trigger.
                            PauseController_2D.controller.Unpause(false);
                            Player2D.player.FreezePlayer(null);
                            GetComponent<NPC>().defaultTrigger = "rudy_idle_normal";
                            GetComponent<NPC>().ReplaceDialouge(arrivalMessages[0].dialogue);
                            GetComponent<NPC>().InitiateDialouge(false, true);
                        }

                        else
                        {
                            EndEvent();
                        }

                        return;
                    }

                    SetAnimation(pathPointsParent.GetChild(currentPathIndex).GetComponent<RudyPathNode>().currentDirection);
                }
            }

        }                        
    }

    /// <summary>
    /// Pushes the player 0.05 units against the way they face (facing UP moves them down), then
    /// plays the bump sound on the static controller, which must have been set by an Awake.
    /// </summary>
    public static void BumpPlayer()
    {
        switch (Player2D.player.currentDir)
        {
            case Player2D.direction.UP:
            {
                Player2D.player.transform.position = Player2D.player.transform.position - new Vector3(0, 0.05f, 0);
                break;
            }

            case Player2D.direction.DOWN:
            {
                Player2D.player.transform.position = Player2D.player.transform.position + new Vector3(0, 0.05f, 0);
                break;
            }

            case Player2D.direction.RIGHT:
            {
                Player2D.player.transform.position = Player2D.player.transform.position - new Vector3(0.05f, 0, 0);
                break;
            }

            case Player2D.direction.LEFT:
            {
                Player2D.player.transform.position = Player2D.player.transform.position + new Vector3(0.05f, 0, 0);
                break;
            }
        }

        controller.GetComponent<AudioSource>().Stop();
        controller.GetComponent<AudioSource>().PlayOneShot(controller.bumpSound);
    }

    private void SetAnimation(RudyPathNode.Direction dir)
    {
        // All five triggers are reset first, since a set trigger stays pending until consumed and
        // could fire after the new one; left and right share the side clip, with left mirrored by
        // flipX.
        GetComponent<Animator>().ResetTrigger("idle_walking_front");
        GetComponent<Animator>().ResetTrigger("idle_walking_back");
        GetComponent<Animator>().ResetTrigger("idle_walking_side");
        GetComponent<Animator>().ResetTrigger("rudy_idle_normal");
        GetComponent<Animator>().ResetTrigger("rudy_idle_side");

        switch (dir)
        {
            case RudyPathNode.Direction.DOWN:
            {
                GetComponent<Animator>().SetTrigger("idle_walking_front");
                GetComponent<SpriteRenderer>().flipX = false;
                break;
            }

            case RudyPathNode.Direction.UP:
            {
                GetComponent<Animator>().SetTrigger("idle_walking_back");
                GetComponent<SpriteRenderer>().flipX = false;
                break;
            }

            case RudyPathNode.Direction.RIGHT:
            {
                GetComponent<Animator>().SetTrigger("idle_walking_side");
                GetComponent<SpriteRenderer>().flipX = false;
                break;
            }

            case RudyPathNode.Direction.LEFT:
            {
                GetComponent<Animator>().SetTrigger("idle_walking_side");
                GetComponent<SpriteRenderer>().flipX = true;
                break;
            }
        }
    }
}
