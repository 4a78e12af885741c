/*
 * Drives a door in a chase sequence. It swings open when the player is within 2.5 units on the
 * horizontal plane, or whenever forceOpening is set. The first time it opens, it asks
 * ChaseHouseBuilder.builder to add a room of myRoomType at the door. Once the player is no longer
 * in front of it, the door locks and closes. After it has fully closed, it moves the player and
 * itself into newRoom, destroys the old room and sends the buddy hand to it. BuddyForceOpen lets
 * the buddy hand open it regardless of distance.
 */
using UnityEngine;

public class ChaseDoor3D : MonoBehaviour
{
    private bool opening;
    private float startTime;
    private float openSpeed = 7.75f;
    private float originalRot;
    private bool hasOpened;
    public bool forceOpening, forceClosing;

    public ChaseHouseBuilder.RoomType myRoomType;

    public bool addedRoom;

    private bool locked;
    
    [SerializeField]
    private bool playerCheck = true;
    private float openDistance = 2.5f;

    public bool isStartDoor;

    /// <summary>
    /// This holds the open angle, which is originalRot plus or minus 90 degrees, with the sign
    /// picked from which side the player is on.
    /// </summary>
    private float targetRot;

    public Transform newRoom, replacingDoor;

    private bool buddyAtDoor;

    // Start is called before the first frame update
    void Start()
    {
        originalRot = transform.eulerAngles.y;
    }

    // Update is called once per frame
    void Update()
    {
        // A locked door is driven toward closed every frame, and its collider is switched on so it
        // blocks the doorway.
        if(locked)
        {
            Close();
            this.GetComponent<BoxCollider>().enabled = true;
        }
        if (!forceOpening)
        {
            // Heights are zeroed, so only horizontal distance decides opening.
            Vector3 mePos = transform.position;
            mePos.y = 0;
            Vector3 playerPos = Player3D.player.transform.position;
            playerPos.y = 0;
            float dist = Vector3.Distance(mePos, playerPos);

            if (dist < openDistance)
            {
                Open();
            }
            else
            {
                Close();
            }
        }
        else
        {
            Open();
        }
    }

    private bool PlayerInFront()
    {
        Vector3 dist = Player3D.player.transform.position - transform.position;
        // A positive dot product with transform.forward means the player is on the forward side.
        // Exactly zero counts as not in front.
        float dotted = Vector3.Dot(dist, transform.forward);
        if(dotted > 0)
        {
            return true;
        }
        return false;
    }

    public void BuddyForceOpen()
    {
        // Repeat calls are ignored once forced, so the swing direction is not picked again.
        if (forceOpening)
            return;

        // For the same player side, the sign is the reverse of the one Open picks.
        if(!PlayerInFront())
        {
            targetRot = originalRot + 90;
        }
        else
        {
            targetRot = originalRot - 90;
        }

        forceOpening = true;
        locked = false;
    }

    private void Open()
    {
        // The room is requested only once per door, on the first Open.
        if(!addedRoom)
        {
            ChaseHouseBuilder.builder.AddRoomAtDoor(this.transform, myRoomType);
            addedRoom = true;
        }

        
        hasOpened = true;
        // The swing direction is fixed when an opening starts, so the door does not flip while the
        // player walks through it.
        if(!opening)
        {
            if (PlayerInFront())
            {
                targetRot = originalRot + 90;
            }
            else
            {
                targetRot = originalRot - 90;
            }
            startTime = 0;
            opening = true;
        }

        // startTime is the Lerp factor, from 0 (closed) to 1 (open). At speed 7.75 a swing takes
        // about 0.13 seconds, and Lerp clamps the slight overshoot past 1.
        transform.eulerAngles = new Vector3(0, Mathf.Lerp(originalRot, targetRot, startTime), 0);

        
       
            if (startTime < 1)
                startTime += Time.deltaTime * openSpeed;
        
    }

    private void Close()
    {
        // Lerp clamps a negative startTime to 0, so the door lands exactly on originalRot before
        // opening clears.
        if (opening)
        {
            transform.eulerAngles = new Vector3(0, Mathf.Lerp(originalRot, targetRot, startTime), 0);
        }

        if (startTime > 0)
        {
            startTime -= Time.deltaTime * openSpeed;
        }
        else
            opening = false;

        // After a room was added, the door locks as soon as the player is not in front of it.
        // CheckAbyss is called only on that transition.
        if(addedRoom && !PlayerInFront())
        {
            BuddyHandController3D.buddyHand.doorArmChunk.GetComponent<MeshRenderer>().enabled = false;
            if(!locked)
            {
                locked = true;
                ChaseHouseBuilder.builder.CheckAbyss();
            }
        }
        // The room swap waits until startTime has run back to 0, meaning the door is fully closed.
        if(locked && startTime <= 0)
        {
            BuddyHandController3D.buddyHand.originalThem.enabled = false;
            Transform previousRoom = null;
            // The door's grandparent is taken as the room it belongs to.
            if(transform.parent != null)
                previousRoom = transform.parent.parent;

            if(newRoom != null)
            {
                // The player is unparented when entering a room whose name contains Abyss.
                // Otherwise the player becomes a child of newRoom and moves with it.
                if (newRoom.gameObject.name.Contains("Abyss"))
                    Player3D.player.transform.parent = null;
                else
                    Player3D.player.transform.parent = newRoom;

                // The door is reparented before the old room is destroyed, so destroying the
                // previous room does not also destroy this door.
                transform.parent = newRoom;

                if (previousRoom != null)
                    Destroy(previousRoom.gameObject);

                if(newRoom.GetComponent<RoomColorShift>() != null)
                {
                    // Colour shifts follow the builder's roomCount: black-and-white at 8 and 12,
                    // and back to colour at 9.
                    if(ChaseHouseBuilder.builder.roomCount == 8)
                    {
                        newRoom.GetComponent<RoomColorShift>().ShiftToBW();
                    }
                    if (ChaseHouseBuilder.builder.roomCount == 9)
                    {
                        newRoom.GetComponent<RoomColorShift>().ShiftToColor();
                    }
                    if (ChaseHouseBuilder.builder.roomCount == 12)
                    {
                        newRoom.GetComponent<RoomColorShift>().ShiftToBW();
                    }
                }
            }


            // buddyAtDoor makes this block run once. A Hallway door also marks the final door,
            // hides the buddy hand and sets fog to run from 20 to 65. Any other door disables this
            // component so Update stops.
            if (!buddyAtDoor)
            {
                if(myRoomType == ChaseHouseBuilder.RoomType.Hallway)
                {
                    BuddyHandController3D.buddyHand.atFinalDoor = true;
                    BuddyHandController3D.buddyHand.gameObject.SetActive(false);
                    RenderSettings.fogEndDistance = 65;
                    RenderSettings.fogStartDistance = 20;
                }
                else
                {
                    this.enabled = false;
                }
                BuddyHandController3D.buddyHand.SendToDoor(this.transform);
                buddyAtDoor = true;
            }
        }
    }
}
