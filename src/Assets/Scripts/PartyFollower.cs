/*
 * Moves party members as a chain in which each PartyFollower follows nextListener, the member
 * ahead, and tells previousListener, the member behind, which axis to close first. The leader is
 * the member with no nextListener but a previousListener, and it only reads WASD or arrow keys to
 * update its facing. Other members aim through FollowPath at a point followDistance behind the
 * member ahead, opposite that member's facing, and GoTo walks there one axis at a time. A change
 * of facing flips the z-priority of the member behind, so it finishes the old axis before turning
 * and traces corners instead of cutting them. SetTransitionPosition holds up to two members behind
 * so they reappear at a given point one by one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Pairs a facing with a position. Its Direction enum is the facing every PartyFollower tracks, and
/// GoTo treats UP as +z, DOWN as -z, LEFT as -x and RIGHT as +x.
/// </summary>
public class PartyFollowData
{
    public enum Direction { LEFT, RIGHT, UP, DOWN}    
    public Direction dir;
    public Vector3 position;
    public PartyFollowData(Direction dir, Vector3 pos)
    {
        this.dir = dir;
        position = pos;
    }
}
/// <summary>
/// Animator trigger names are built from the lowercased GameObject name plus a suffix such as
/// _walkr or _idlef, so the animator controller must use those names.
/// </summary>
public class PartyFollower : MonoBehaviour
{
    /// <summary>
    /// Party events in this document treat a value of NONE as an empty slot.
    /// </summary>
    public FriendlyEncounterActorInfo.CharacterID ID;
    /// <summary>
    /// This is the gap kept behind the member ahead. It is also how far FollowPath may stray from
    /// its follow point, and how far the member ahead must move from a transition point before this
    /// one is placed there.
    /// </summary>
    [SerializeField] float followDistance;
    /// <summary>
    /// nextListener is the member this one follows and previousListener is the one following it.
    /// Either may be null at the ends of the chain.
    /// </summary>
    [SerializeField] PartyFollower nextListener, previousListener;
    /// <summary>
    /// A waiting member is placed at this point once the member ahead has moved away from it.
    /// </summary>
    Vector3 transitionPosition;
    /// <summary>
    /// While true this member does not follow. FixedUpdate clears it once the member ahead is no
    /// longer waiting.
    /// </summary>
    public bool waitingForTransition;
    /// <summary>
    /// The member behind reads this in FollowPath to place its follow point.
    /// </summary>
    PartyFollowData.Direction currentDir;
    /// <summary>
    /// FixedUpdate runs input or path following only when this is true. Otherwise the member keeps
    /// showing its idle animation.
    /// </summary>
    public bool followingParty;

    [SerializeField] int characterHealth;


    /// <summary>
    /// FixedUpdate overwrites walkSpeed from the player on every step, so the initial value applies
    /// only before the first physics step.
    /// </summary>
    float walkSpeed = 2.75f, switchTimer = 0.1f;
    public Vector3 originalPos;
    /// <summary>
    /// True once FollowPath has set the idle animation, so idle is set only once per stop. It also
    /// gates NPCIdleController.
    /// </summary>
    bool stopped;
    /// <summary>
    /// When true, GoTo closes the z gap before the x gap. The member ahead switches it through
    /// SetZPriority.
    /// </summary>
    bool priotizeZ = true;
    // Start is called before the first frame update
    void Start()
    {
        // Starting at RIGHT means the first vertical step counts as a turn from horizontal, which
        // puts the member behind on x-first.
        currentDir = PartyFollowData.Direction.RIGHT;
    }

    /// <summary>
    /// Stores the current world position in originalPos.
    /// </summary>
    public void SavePath()
    {
        originalPos = transform.position;
  
    }

    /// <summary>
    /// Sets this member's transition point and marks the next one or two members behind as waiting
    /// for it. This member itself is not marked, and members more than two places back are
    /// untouched.
    /// </summary>
    public void SetTransitionPosition(Vector3 pos)
    {
        transitionPosition = pos;
        if (previousListener != null)
        {
            previousListener.waitingForTransition = true;
            previousListener.transitionPosition = pos;
        }
        if (previousListener != null && previousListener.previousListener != null)
        {
            previousListener.previousListener.waitingForTransition = true;
            previousListener.previousListener.transitionPosition = pos;
        }
    }
    /// <summary>
    /// Rounds to two decimals so tiny float gaps count as aligned. For example, 1.234 becomes 1.23,
    /// so 1.231 and 1.234 compare equal.
    /// </summary>
    float rounded(float num)
    {
        return Mathf.Round(num * 100) / 100;
    }

    /// <summary>
    /// Takes one MoveTowards step along a single axis per call: with z priority the first unequal
    /// of z then x, otherwise x then z, comparing rounded values. It does nothing when both match.
    /// When a step changes facing between the horizontal and vertical axes, the member behind gets
    /// the matching z priority. It is called from FixedUpdate, where Time.deltaTime is the fixed
    /// step, so speed is in units per second.
    /// </summary>
    public void GoTo(Vector3 target, float speed = 1.75f)
    {
        if (priotizeZ)
        {
            if (rounded(transform.position.z) < rounded(target.z))
            {
                //Move forward 
                PartyFollowData.Direction newDir = PartyFollowData.Direction.UP;

                // A turn from horizontal to vertical makes the member behind close x first, so it
                // walks on to the corner before turning as this one did.
                if (newDir != currentDir)
                {
                    if (previousListener != null)
                    {
                        if (currentDir == PartyFollowData.Direction.RIGHT || currentDir == PartyFollowData.Direction.LEFT)
                        {
                            previousListener.SetZPriority(false);
                        }
                    }
                    currentDir = newDir;
                }
                // Only z changes here. x stays put and y moves toward the player's height.
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, Player2_5D.player.transform.position.y, target.z), speed * Time.deltaTime);
                if (GetComponent<Animator>() != null)
                {
                    // A move toward +z plays the _walkb clip and a move toward -z plays the _walkf
                    // clip.
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower()+"_walkb");
                }
            }
            else if (rounded(transform.position.z) > rounded(target.z))
            {

                PartyFollowData.Direction newDir = PartyFollowData.Direction.DOWN;

                if (newDir != currentDir)
                {
                    if (previousListener != null)
                    {
                        if (currentDir == PartyFollowData.Direction.RIGHT || currentDir == PartyFollowData.Direction.LEFT)
                        {
                            previousListener.SetZPriority(false);
                        }
                    }
                    currentDir = newDir;


                }
                //Move backward
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, Player2_5D.player.transform.position.y, target.z), speed * Time.deltaTime);
                if (GetComponent<Animator>() != null)
                {
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkf");
                }
            }

            else if (rounded(transform.position.x) > rounded(target.x))
            {
                PartyFollowData.Direction newDir = PartyFollowData.Direction.LEFT;

                if (newDir != currentDir)
                {
                    if (previousListener != null)
                    {
                        // A turn from vertical to horizontal makes the member behind close z
                        // first, finishing its vertical leg before turning.
                        if (currentDir == PartyFollowData.Direction.UP || currentDir == PartyFollowData.Direction.DOWN)
                        {
                            previousListener.SetZPriority(true);
                        }
                    }
                    currentDir = newDir;


                }
                //Move left
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.x, Player2_5D.player.transform.position.y, transform.position.z), speed * Time.deltaTime);
                if (GetComponent<Animator>() != null)
                {
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkl");
                }
            }
            else if (rounded(transform.position.x) < rounded(target.x))
            {
                PartyFollowData.Direction newDir = PartyFollowData.Direction.RIGHT;

                if (newDir != currentDir)
                {
                    if (previousListener != null)
                    {
                        if (currentDir == PartyFollowData.Direction.UP || currentDir == PartyFollowData.Direction.DOWN)
                        {
                            previousListener.SetZPriority(true);
                        }

                    }
                    currentDir = newDir;
                }
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.x, Player2_5D.player.transform.position.y, transform.position.z), speed * Time.deltaTime);
                if (GetComponent<Animator>() != null)
                {
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkr");
                }

            }
        }
        else
        {
            // Without z priority, x is closed first and this object's own y is kept instead of the
            // player's.
            if (rounded(transform.position.x) > rounded(target.x))
            {
                PartyFollowData.Direction newDir = PartyFollowData.Direction.LEFT;

                if (newDir != currentDir)
                {
                    if (previousListener != null)
                    {
                        if (currentDir == PartyFollowData.Direction.UP || currentDir == PartyFollowData.Direction.DOWN)
                        {
                            previousListener.SetZPriority(true);
                        }
                    }
                    currentDir = newDir;


                }
                //Move left
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.x, transform.position.y, transform.position.z), speed * Time.deltaTime);
                if (GetComponent<Animator>() != null)
                {
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkl");
                }
            }
            else if (rounded(transform.position.x) < rounded(target.x))
            {
                PartyFollowData.Direction newDir = PartyFollowData.Direction.RIGHT;

                if (newDir != currentDir)
                {
                    if (previousListener != null)
                    {
                        if (currentDir == PartyFollowData.Direction.UP || currentDir == PartyFollowData.Direction.DOWN)
                        {
                            previousListener.SetZPriority(true);
                        }

                    }
                    currentDir = newDir;
                }
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.x, transform.position.y, transform.position.z), speed * Time.deltaTime);
                if (GetComponent<Animator>() != null)
                {
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkr");
                }
            }
            else if (rounded(transform.position.z) < rounded(target.z))
            {
                //Move forward 
                PartyFollowData.Direction newDir = PartyFollowData.Direction.UP;

                if (newDir != currentDir)
                {
                    if (previousListener != null)
                    {
                        if (currentDir == PartyFollowData.Direction.RIGHT || currentDir == PartyFollowData.Direction.LEFT)
                        {
                            previousListener.SetZPriority(false);
                        }
                    }
                    currentDir = newDir;


                }
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, transform.position.y, target.z), speed * Time.deltaTime);
                if (GetComponent<Animator>() != null)
                {
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkb");
                }
            }
            else if (rounded(transform.position.z) > rounded(target.z))
            {

                PartyFollowData.Direction newDir = PartyFollowData.Direction.DOWN;

                if (newDir != currentDir)
                {
                    if (previousListener != null)
                    {
                        if (currentDir == PartyFollowData.Direction.RIGHT || currentDir == PartyFollowData.Direction.LEFT)
                        {
                            previousListener.SetZPriority(false);
                        }
                    }
                    currentDir = newDir;


                }
                //Move backward
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, transform.position.y, target.z), speed * Time.deltaTime);
                if (GetComponent<Animator>() != null)
                {
                    GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkf");
                }
            }
        }
    }


    /// <summary>
    /// Runs each physics step. It syncs speed from the player and freezes the animator while
    /// paused. Otherwise it fades the sprite near the player and toggles the idle controller, then
    /// handles a transition wait, leader input or path following.
    /// </summary>
    private void FixedUpdate()
    {
        walkSpeed = Player2_5D.player.GetWalkSpeed();

        // While paused nothing else runs, so members neither move nor fade.
        if (PauseController_2D.paused)
        {
            if (GetComponent<Animator>() != null)
            {
                GetComponent<Animator>().speed = 0f;
            }
        }
        else
        {
            if (GetComponent<Animator>() != null)
            {
                GetComponent<Animator>().speed = 1;
            }
            // Members other than the one named Friendo fade toward 0.3 alpha within 0.7 units of
            // the player and back toward full alpha otherwise, at 2.75 alpha per second. From 1,
            // reaching 0.3 takes about a quarter second.
            if (gameObject.name != "Friendo")
            {
                if (Vector3.Distance(transform.position, Player2_5D.player.transform.position) <= 0.7f)
                {
                    if (GetComponent<SpriteRenderer>().color.a > 0.3f)
                    {
                        GetComponent<SpriteRenderer>().color -= new Color(0f, 0f, 0f, Time.deltaTime * 2.75f);
                    }
                }
                else
                {
                    if (GetComponent<SpriteRenderer>().color.a < 1f)
                    {
                        GetComponent<SpriteRenderer>().color += new Color(0f, 0f, 0f, Time.deltaTime * 2.75f);
                    }
                }
            }
            if (GetComponent<NPCIdleController>() != null)
            {
                // The idle controller runs only while this member is stopped and faces left or
                // right.
                if ((currentDir == PartyFollowData.Direction.RIGHT && stopped) || (currentDir == PartyFollowData.Direction.LEFT && stopped))
                {
                    GetComponent<NPCIdleController>().enabled = true;
                }
                else
                {
                    GetComponent<NPCIdleController>().enabled = false;
                }
            }

            // While the attached NPC is initiated, movement and input are skipped, but the fading
            // and animator speed above still update.
            if (GetComponent<NPC>() != null)
            {
                if (GetComponent<NPC>().initiated)
                {
                    return;
                }
            }

            if (followingParty && !Player2_5D.player.Frozen())
            {
                // A waiting member stays put until the member ahead stops waiting. If that member
                // is then more than followDistance from the transition point, this one is placed
                // there. If it is still near the point, this one resumes from where it stands once
                // within 10 units of it, and otherwise keeps waiting.
                if (waitingForTransition)
                {
                    if (nextListener != null)
                    {
                        if (!nextListener.waitingForTransition)
                        {
                            // This compares localPosition with the stored point, so the point is
                            // in the parent's space. The placement below also sets localPosition.
                            if (Vector3.Distance(nextListener.transform.localPosition, transitionPosition) > followDistance)
                            {
                                transform.localPosition = transitionPosition;
                                waitingForTransition = false;
                            }
                            else if (Vector3.Distance(transform.position, nextListener.transform.position) <= 10f)
                            {
                                waitingForTransition = false;
                            }
                        }
                    }

                }
                else
                {
                    // The leader does not move here. Keys only set its facing and the z priority
                    // of the member behind, checked in the order up, down, left, right, so the
                    // first held key in that order wins.
                    if (nextListener == null && previousListener != null)
                    {
                        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
                        {
                            //Move forward 
                            PartyFollowData.Direction newDir = PartyFollowData.Direction.UP;

                            if (newDir != currentDir)
                            {
                                if (currentDir == PartyFollowData.Direction.RIGHT || currentDir == PartyFollowData.Direction.LEFT)
                                {
                                    previousListener.SetZPriority(false);
                                }
                                currentDir = newDir;
                            }
                        }
                        else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
                        {
                            //Move backward
                            PartyFollowData.Direction newDir = PartyFollowData.Direction.DOWN;

                            if (newDir != currentDir)
                            {
                                if (currentDir == PartyFollowData.Direction.RIGHT || currentDir == PartyFollowData.Direction.LEFT)
                                {
                                    previousListener.SetZPriority(false);
                                }
                                currentDir = newDir;
                            }
                        }
                        else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
                        {
                            //Move left
                            PartyFollowData.Direction newDir = PartyFollowData.Direction.LEFT;

                            if (newDir != currentDir)
                            {
                                if (currentDir == PartyFollowData.Direction.UP || currentDir == PartyFollowData.Direction.DOWN)
                                {
                                    previousListener.SetZPriority(true);
                                }
                                currentDir = newDir;
                            }
                        }
                        else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
                        {
                            PartyFollowData.Direction newDir = PartyFollowData.Direction.RIGHT;

                            if (newDir != currentDir)
                            {
                                if (currentDir == PartyFollowData.Direction.UP || currentDir == PartyFollowData.Direction.DOWN)
                                {
                                    previousListener.SetZPriority(true);
                                }
                                currentDir = newDir;
                            }
                        }
                    }
                    else
                    {
                        // A member with neither link returns from FollowPath at once.
                        FollowPath();
                    }
                }
            }
            else
            {
                // When not following, or while the player is frozen, the idle trigger for the
                // current facing is reset and set again every physics step.
                UpdateAnimation();
            }
        }
      
    }
    /// <summary>
    /// The member ahead calls this when it turns. True means GoTo closes z before x.
    /// </summary>
    public void SetZPriority(bool priority)
    {
        priotizeZ = priority;
    }
    /// <summary>
    /// Aims at the point followDistance behind the member ahead, opposite its facing, at this
    /// member's own height. It walks only when more than followDistance from that point and more
    /// than 1 unit from the player, and otherwise stops once and shows idle. With followDistance 1
    /// and the member ahead at (5,0,0) facing RIGHT, the point is (4,y,0): from x 2.5 the gap is
    /// 1.5 and it walks, while from x 3 the gap is 1 and it stops.
    /// </summary>
    void FollowPath()
    {
        if (nextListener == null)
        {
            return;
        }
        Vector3 followPosition = Vector3.zero;
        switch (nextListener.currentDir)
        {
            case PartyFollowData.Direction.RIGHT:
                // Subtracting the facing vector puts the point behind the member ahead. LEFT and
                // DOWN subtract negative axes, giving +x and +z offsets.
                followPosition = nextListener.transform.position - (Vector3.right * followDistance);
                break;
            case PartyFollowData.Direction.LEFT:
                followPosition = nextListener.transform.position - (Vector3.left * followDistance);
                break;
            case PartyFollowData.Direction.DOWN:
                followPosition = nextListener.transform.position - (Vector3.back * followDistance);
                break;
            case PartyFollowData.Direction.UP:
                followPosition = nextListener.transform.position - (Vector3.forward * followDistance);
                break;
        }
        // Copying its own y keeps height differences out of both the distance check and the
        // target.
        followPosition.y = transform.position.y;
        if (Vector3.Distance(transform.position, followPosition) > followDistance && Vector3.Distance(transform.position, Player2_5D.player.transform.position) > 1f)
        {
            GoTo(followPosition, walkSpeed);
            stopped = false;
        }
        else if (!stopped)
        {
            // Idle is set only on the first step of a stop. stopped is cleared whenever the member
            // walks again.
            UpdateAnimation();
            stopped = true;
        }
    }

    /// <summary>
    /// Clears all eight walk and idle triggers so no queued trigger fires afterward, then sets the
    /// idle trigger for the current facing, with DOWN mapping to _idlef and UP to _idleb. It is
    /// skipped for an object named friendo in any letter case.
    /// </summary>
    public void UpdateAnimation()
    {
        if (GetComponent<Animator>() != null)
        {
            if (gameObject.name.ToLower() != "friendo")
            {
                GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_idlef");
                GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_idleb");
                GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_idlel");
                GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_idler");
                GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkf");
                GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkb");
                GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkl");
                GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkr");
                switch (currentDir)
                {
                    case PartyFollowData.Direction.DOWN:
                        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idlef");
                        break;
                    case PartyFollowData.Direction.UP:
                        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idleb");
                        break;
                    case PartyFollowData.Direction.LEFT:
                        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idlel");
                        break;
                    case PartyFollowData.Direction.RIGHT:
                        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idler");
                        break;
                }
            }
            
        }
    }

    /// <summary>
    /// Measures distance in the x-z plane with y zeroed on both points. For example, (0,5,0) and
    /// (3,0,4) give 5.
    /// </summary>
    float GetDistance(Vector3 a, Vector3 b)
    {
        Vector3 newA = new Vector3(a.x, 0, a.z); Vector3 newB = new Vector3(b.x, 0, b.z);
        return Vector3.Distance(newA, newB);
    }
    /// <summary>
    /// Sets the member to follow. A member with this null and a previous member set acts as the
    /// leader.
    /// </summary>
    public void SetNextListener(PartyFollower next)
    {
        nextListener = next;
    }
    public void SetPreviousListener(PartyFollower previous)
    {
        previousListener = previous;
    }
    /// <summary>
    /// Sets facing directly, without the z-priority update that GoTo and the leader's input give
    /// the member behind.
    /// </summary>
    public void SetCurrentDirection(PartyFollowData.Direction dir)
    {
        currentDir = dir;
    }

    public PartyFollower GetNextListener()
    {
        return nextListener;
    }
    public PartyFollower GetPreviousListener()
    {
        return previousListener;
    }
    public PartyFollowData.Direction GetCurrentDirection()
    {
        return currentDir;
    }
    /// <summary>
    /// While touching a stairs collider, a member with someone ahead takes that member's y each
    /// physics step, so it climbs with the chain. The leader is untouched.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (nextListener != null)
        {
            if (other.gameObject.GetComponent<StairsController>() != null)
            {
                transform.position = new Vector3(transform.position.x, nextListener.transform.position.y, transform.position.z);
            }
        }
    }
}
