/*
 * Grows the chase-level house one room at a time around a single static instance that Awake stores
 * in builder. Each door the player goes through calls AddRoomAtDoor, which advances the counters,
 * picks the next room type and hands off to one of the Add…To… methods. Each of those methods
 * instantiates a prefab from rooms and briefly parents it under the current room so fixed local
 * offsets line it up with the door. It then hides the matching door in the new room, links both
 * rooms through the clicked ChaseDoor3D, records the room in allRooms and unparents it.
 * prevRoomCount, roomCount and dialogueIndex together decide when furniture, black-and-white
 * rooms, chase dialogue, the forced hallway and the abyss appear.
 */
using Kino;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Builds doors 3D house for Chase level</summary>
public class ChaseHouseBuilder : MonoBehaviour
{
    /// <summary>
    /// Building static reference.
    /// </summary>
    public static ChaseHouseBuilder builder;

    /// <summary>
    /// Prefabs indexed as the Add methods use them: 0 living room, 1 bedroom, 2 hallway, 3 abyss,
    /// so the array needs at least four entries.
    /// </summary>
    [SerializeField]
    private GameObject[] rooms;

    /// <summary>
    /// Enumeration of all possible room types.
    /// </summary>
    public enum RoomType
    {
        Bedroom,
        BedroomFlipped,
        BedroomUpsideDown,
        LivingRoom,
        LivingRoomFlipped,
        LivingRoomUpsideDown,
        StairsDown,
        StairsUp,
        Hallway,
        Abyss
    }
    //we currently have two types of rooms, living room and bed room. may add more later.
    private RoomType previousRoom;

    /// <summary>
    /// Number of rooms generated.
    /// </summary>
    public int roomCount = 0;

    /// <summary>Total rooms needed to end the game.</summary>
    [SerializeField]
    private int totalEndCount = 10;

    /// <summary>At what point the rooms start actually generating</summary>
    private int minRoomRequired = 4;

    /// <summary>
    /// The blocker in the corner.
    /// </summary>
    public MeshRenderer tallMan;

    private bool colored = true;

    /// <summary>
    /// If the builder is still moving into place.
    /// </summary>
    private bool movingIntoPlace = false;

    /// <summary>
    /// Number of rooms generated till you start getting the abyss.
    /// </summary>
    public int prevRoomCount = 0;


    /// <summary>
    /// Played in order by SayNextChaseLine, at most one entry per added room; dialogueIndex tracks
    /// the next entry and stops advancing at the end of the list.
    /// </summary>
    [SerializeField]
    private List<NpcDialougeChain> chaseDialouge;
    /// <summary>
    /// Swapped into the NPC by CheckAbyss, which guards with enteredAbyss so it is played once.
    /// </summary>
    [SerializeField]
    private List<NPCMessage> enterAbyssLine;

    /// <summary>
    /// If the player has entered the abyss yet.
    /// </summary>
    public bool enteredAbyss = false;

    /// <summary>
    /// Index of the next chaseDialouge entry; it only moves forward when a line actually starts.
    /// </summary>
    private int dialogueIndex = 0;

    /// <summary>
    /// Instantiated once per abyss room; AddAbyssToHallway expects it to carry
    /// Event_WaitForTortleyLine, Event_InitiateDialouge, Event_EnableDisableObject and NPC
    /// components.
    /// </summary>
    [SerializeField]
    private GameObject buddyEndTrigger;

    /// <summary>
    /// All rooms generated so far.
    /// </summary>
    public List<GameObject> allRooms;

    [SerializeField]
    private DowngradeTransition3D bwTransition;

    [SerializeField]
    private DowngradeTransition3D colorTransition;


    /// <summary>
    /// Runs before any Start, so builder is set before ClearAllRooms or other static access can use
    /// it; if several instances wake, the last one wins.
    /// </summary>
    private void Awake()
    {
        movingIntoPlace = true;
        builder = this;
    }

    // Update is called once per frame
    private void Update()
    {
        if (movingIntoPlace)
        {
            // Translate works in the object's own space here, so the builder slides along its
            // local -x at 100 units per second until its local z drops below 100.
            transform.Translate(-Vector3.right * Time.deltaTime * 100);

            if (transform.localPosition.z < 100)
            {
                movingIntoPlace = false;
            }
        }

        // While the attached NPC's dialogue is running, the first two grandchildren of its message
        // box are re-shaken every frame, so they keep shaking for as long as the dialogue lasts.
        if (GetComponent<NPC>().initiated)
        {
            GetComponent<NPC>().MessageBoxObject.transform.GetChild(0).GetChild(0).GetComponent<ObjectShaker>().InitiateShake(0.1f, true);
            GetComponent<NPC>().MessageBoxObject.transform.GetChild(0).GetChild(1).GetComponent<ObjectShaker>().InitiateShake(0.1f, true);
        }
    }

    /// <summary>
    /// Adds a room to the supplied door.
    /// </summary>
    /// <param name="door">Door to add room to.</param>
    /// <param name="currentType">Type of the room the door belongs to.</param>
    public void AddRoomAtDoor(Transform door, RoomType currentType)
    {
        // Warm-up phase. With minRoomRequired 4, the first four calls raise prevRoomCount from 0
        // to 4 and leave roomCount alone; the fifth call takes the else branch and makes roomCount
        // 1.
        if (prevRoomCount < minRoomRequired) //this needs to be at least 3 because of starting room.
        {
            prevRoomCount++;
        }
        else
        {
            // Once real counting begins, the corner blocker is hidden for good; nothing in this
            // class turns it back on.
            tallMan.enabled = false;
            roomCount++;

            // From the ninth counted room on, the glitch manager is allowed to tear the screen.
            if (roomCount > 8)
            {
                Game3DGlitchManager.manager.canTear = true;
            }
        }

        // This check also runs on warm-up calls, so if ResetRoomCount leaves roomCount above 8,
        // tearing stays enabled through the next warm-up.
        if (roomCount > 8)
        {
            Game3DGlitchManager.manager.canTear = true;
        }

        RoomType randomChance = RoomType.LivingRoom;
        // Integer Random.Range excludes the upper bound, so this yields 0 or 1: an even split
        // between living room and bedroom.
        int random = UnityEngine.Random.Range(0, 2);

        if (random == 0)
        {
            randomChance = RoomType.LivingRoom;
        }
        else if (random == 1)
        {
            randomChance = RoomType.Bedroom;
        }


        //Handles ending and abyss spawning.
        if (prevRoomCount >= minRoomRequired && roomCount > 2)
        {
            // Starts from the third counted room; on the fourth warm-up call prevRoomCount has
            // just reached 4, so a line can already play there if roomCount is above 2.
            SayNextChaseLine();
        }

        if (prevRoomCount >= minRoomRequired)
        {
            // With the default totalEndCount of 10, the call that brings roomCount to 10 forces a
            // hallway and the next one, at 11, forces the abyss. The random choice is ignored on
            // those calls.
            if (roomCount == totalEndCount)
            {
                randomChance = RoomType.Hallway;
            }
            if (roomCount == totalEndCount + 1)
            {
                randomChance = RoomType.Abyss;
            }
        }

        // Dispatch is on the type of the room being left. Only Bedroom, LivingRoom and Hallway
        // lead anywhere: a hallway only accepts Abyss, and the bedroom and living room branches
        // have no Abyss case, so those combinations add no room.
        switch (currentType)
        {
            case RoomType.Bedroom:
                switch (randomChance)
                {
                    case RoomType.Bedroom:
                        // The door's sibling index under its parent picks the placement offset, so
                        // the order of door objects in each room prefab matters.
                        AddBedroomToBedroom(door, door.GetSiblingIndex());
                        break;
                    case RoomType.LivingRoom:
                        AddLivingRoomToBedRoom(door, door.GetSiblingIndex());
                        break;
                    case RoomType.Hallway:
                        AddHallwayToBedRoom(door, door.GetSiblingIndex());
                        break;
                }
                break;
            case RoomType.LivingRoom:
                switch (randomChance)
                {
                    case RoomType.Bedroom:
                        AddBedroomToLivingRoom(door, door.GetSiblingIndex());
                        break;
                    case RoomType.LivingRoom:
                        AddLivingRoomToLivingRoom(door, door.GetSiblingIndex());
                        break;
                    case RoomType.Hallway:
                        AddHallwayToLivingRoom(door, door.GetSiblingIndex());
                        break;
                }
                break;
            case RoomType.Hallway:
                switch (randomChance)
                {
                    case RoomType.Abyss:
                        AddAbyssToHallway(door, door.GetSiblingIndex());
                        break;

                }
                break;
        }
    }

    /// <summary>
    /// Checks whether the generated room should be black and white or not.
    /// </summary>
    /// <param name="room">Room to check for.</param>
    private void CheckColor(GameObject room)
    {
        // Furniture appears from the third counted room on, and the prefab must carry
        // ChaseRoomFurniture3D by then. Color is dropped at exactly 9 and again above 12, so
        // counted rooms 10 to 12 keep their color. Hallway and abyss rooms skip this method.
        if (roomCount > 2)
        {
            room.GetComponent<ChaseRoomFurniture3D>().SpawnFurniture();
        }

        if (roomCount == 9 && room.GetComponent<RoomColorShift>() != null)
        {
            room.GetComponent<RoomColorShift>().EnableBW();
        }

        if (roomCount > 12 && room.GetComponent<RoomColorShift>() != null)
        {
            room.GetComponent<RoomColorShift>().EnableBW();
        }
    }

    /// <summary>
    /// Generates a hallway room using the living room door as reference.
    /// </summary>
    /// <param name="originalDoor">Door clicked, otherwise current door.</param>
    /// <param name="doorIndex">What index is the door you've walked through.</param>
    private void AddHallwayToLivingRoom(Transform originalDoor, int doorIndex)
    {
        // Room-building pattern shared by every Add method; the steps below rely on the prefab's
        // last child holding its doors.
        GameObject newRoom = (GameObject)Instantiate(rooms[2]);
        // Parenting under the grandparent of the door, the room the door belongs to, makes the
        // local position and rotation set below relative to the current room.
        newRoom.transform.parent = originalDoor.parent.parent;
        originalDoor.GetComponent<ChaseDoor3D>().newRoom = newRoom.transform;

        int hallDoorIndex = 0;

        // The new room's door facing the one just used is hidden and handed to the clicked
        // ChaseDoor3D as replacingDoor; here the hallway always uses its first door.
        newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(hallDoorIndex).gameObject.SetActive(false);
        originalDoor.GetComponent<ChaseDoor3D>().replacingDoor = newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(hallDoorIndex);

        // Each of the living room's three doors has its own fixed offset and rotation; any other
        // index leaves the hallway where instantiation put it.
        if (doorIndex == 0)
        {
            newRoom.transform.localPosition = new Vector3(-160.2f, -30.25f, 78.15f);
            newRoom.transform.localEulerAngles = new Vector3(0, 90, 0);
        }

        if (doorIndex == 1)
        {
            newRoom.transform.localPosition = new Vector3(-81.25f, -30.25f, -165.9f);
            newRoom.transform.localEulerAngles = new Vector3(0, 0, 0);
        }

        if (doorIndex == 2)
        {
            newRoom.transform.localPosition = new Vector3(156.2f, -23.75f, -72.1f);
            newRoom.transform.localEulerAngles = new Vector3(0, -90, 0);
        }

        // Recorded so ClearAllRooms can destroy it later.
        allRooms.Add(newRoom);
        // Assigning parent keeps the world pose, so the room stays in place but no longer follows
        // the previous room.
        newRoom.transform.parent = null;
    }

    /// <summary>
    /// This is cause the end trigger fires before the room generation sometimes... needed to prevent spawning after ending
    /// </summary>
    public void CheckAbyss()
    {
        // Fires only once: after the abyss is due (roomCount at or past totalEndCount + 1, default
        // 11) and only outside warm-up. enteredAbyss then blocks both this method and
        // SayNextChaseLine.
        if (!enteredAbyss && prevRoomCount >= minRoomRequired && roomCount >= totalEndCount + 1)
        {
            if (GetComponent<NPC>().initiated)
            {
                // A running dialogue is ended first so the abyss line replaces it instead of
                // queuing behind it.
                GetComponent<NPC>().EndDialogue();
            }
            GetComponent<NPC>().ReplaceDialouge(enterAbyssLine);
            GetComponent<NPC>().InitiateDialouge(false, true);
            enteredAbyss = true;
        }
    }

    /// <summary>
    /// Plays the next chase line through the attached NPC and advances dialogueIndex only when a
    /// line actually starts.
    /// </summary>
    private void SayNextChaseLine()
    {
        if (enteredAbyss)
        {
            return;
        }

        if (dialogueIndex >= chaseDialouge.Count)
        {
            return;
        }

        // If the NPC is still talking, the line is not skipped: dialogueIndex stays put and the
        // same line is tried on a later room.
        if (GetComponent<NPC>().initiated)
        {
            return;
        }

        GetComponent<NPC>().ReplaceDialouge(chaseDialouge[dialogueIndex].dialogue);
        GetComponent<NPC>().InitiateDialouge(false, true);
        dialogueIndex++;
    }

    /// <summary>
    /// Generates a hallway room using the bedroom door as reference.
    /// </summary>
    /// <param name="originalDoor">Door clicked, otherwise current door.</param>
    /// <param name="doorIndex">What index is the door you've walked through.</param>
    private void AddHallwayToBedRoom(Transform originalDoor, int doorIndex)
    {
        GameObject newRoom = (GameObject)Instantiate(rooms[2]);
        newRoom.transform.parent = originalDoor.parent.parent;
        originalDoor.GetComponent<ChaseDoor3D>().newRoom = newRoom.transform;

        int hallDoorIndex = 0;

        newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(hallDoorIndex).gameObject.SetActive(false);

        originalDoor.GetComponent<ChaseDoor3D>().replacingDoor = newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(hallDoorIndex);

        // Only the bedroom's two doors are handled; other indices skip placement.
        if (doorIndex == 0) //Door 1
        {
            newRoom.transform.localPosition = new Vector3(-160.4f, -24.75f, 105.015f);
            newRoom.transform.localEulerAngles = new Vector3(0, 90, 0);
        }

        if (doorIndex == 1) //Door 2
        {
            newRoom.transform.localPosition = new Vector3(-160.4f, -24.75f, 91.9f);
            newRoom.transform.localEulerAngles = new Vector3(0, 90, 0);
        }

        allRooms.Add(newRoom);
        newRoom.transform.parent = null;
    }

    /// <summary>
    /// Generates an abyss room using the hallway door as reference.
    /// </summary>
    /// <param name="originalDoor">Door clicked, otherwise current door.</param>
    /// <param name="doorIndex">What index is the door you've walked through.</param>
    private void AddAbyssToHallway(Transform originalDoor, int doorIndex)
    {
        // The abyss has a single fixed placement regardless of doorIndex.
        GameObject newRoom = (GameObject)Instantiate(rooms[3]);
        newRoom.transform.parent = originalDoor.parent.parent;
        originalDoor.GetComponent<ChaseDoor3D>().newRoom = newRoom.transform;

        int hallDoorIndex = 0;

        newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(hallDoorIndex).gameObject.SetActive(false);

        originalDoor.GetComponent<ChaseDoor3D>().replacingDoor = newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(hallDoorIndex);

        newRoom.transform.localPosition = new Vector3(19.8f, 4.14f, -2.84f);
        newRoom.transform.localEulerAngles = new Vector3(0, 0, 0);

        allRooms.Add(newRoom);
        newRoom.transform.parent = null;

        // This wiring uses fixed child positions: the abyss prefab's second child holds an NPC,
        // its second-to-last child is what the trigger toggles, and the player's first child must
        // have at least eight children.
        GameObject triggerReal = (GameObject)Instantiate(buddyEndTrigger);
        triggerReal.GetComponent<Event_WaitForTortleyLine>().tortleyMsgBox = newRoom.transform.GetChild(1).GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>();
        newRoom.transform.GetChild(1).GetComponent<NPC>().GetComponent<Event_EnableDisableObject>().Set(Player3D.player.transform.GetChild(0).GetChild(7).gameObject);
        triggerReal.gameObject.GetComponent<Event_InitiateDialouge>().SetNPC(newRoom.transform.GetChild(1).GetComponent<NPC>());
        triggerReal.transform.parent = newRoom.transform;
        triggerReal.transform.localPosition = new Vector3(-34.68f, 7.54f, 47.34f);
        triggerReal.transform.localEulerAngles = new Vector3(0, -90, 0);
        // The trigger becomes child 0, so the room's other children each shift down by one.
        // Counting from the end, childCount - 2 below still points at the same child it did before
        // the trigger was added.
        triggerReal.transform.SetAsFirstSibling();
        triggerReal.gameObject.GetComponent<Event_EnableDisableObject>().Set(newRoom.transform.GetChild(newRoom.transform.childCount - 2).gameObject);
        triggerReal.GetComponent<NPC>().MessageBoxObject = Player3D.player.transform.GetChild(0).GetChild(2).gameObject;

        // Camera background and fog get the same color so distant geometry fades into the
        // background.
        Player3D.player.transform.GetChild(0).GetComponent<Camera>().backgroundColor = new Color(0.098f, 0.098f, 0.098f);
        RenderSettings.fogColor = new Color(0.098f, 0.098f, 0.098f);
    }

    /// <summary>
    /// Generates a living room using the living room door as reference.
    /// </summary>
    /// <param name="originalDoor">Door clicked, otherwise current door.</param>
    /// <param name="doorIndex">What index is the door you've walked through.</param>
    private void AddLivingRoomToLivingRoom(Transform originalDoor, int doorIndex)
    {
        GameObject newRoom = (GameObject)Instantiate(rooms[0]);
        newRoom.transform.parent = originalDoor.parent.parent;
        originalDoor.GetComponent<ChaseDoor3D>().newRoom = newRoom.transform;

        // Picks one of the new living room's three doors (0–2) to line up with the clicked door.
        // With three source doors this gives nine offset and rotation pairs below.
        int livingRoomDoorIndex = UnityEngine.Random.Range(0, 3);

        newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(livingRoomDoorIndex).gameObject.SetActive(false);

        originalDoor.GetComponent<ChaseDoor3D>().replacingDoor = newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(livingRoomDoorIndex);


        // The inline labels name the clicked door and the new room's aligned door; each pair has
        // its own hand-set pose.
        if (doorIndex == 0) //Door 3
        {
            if (livingRoomDoorIndex == 0) //Hall
            {
                newRoom.transform.localPosition = new Vector3(-21.08f, 0, 4.66f);
                newRoom.transform.localEulerAngles = new Vector3(0, 180, 0);
            }

            if (livingRoomDoorIndex == 1) //Bedroom
            {
                newRoom.transform.localPosition = new Vector3(-26.9f, 0, 7.73f);
                newRoom.transform.localEulerAngles = new Vector3(0, -90, 0);
            }

            if (livingRoomDoorIndex == 2) //Upstairs
            {
                newRoom.transform.localPosition = new Vector3(-17.31f, -6.45f, -1.48f);
                newRoom.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        if (doorIndex == 1) //Door 4
        {
            if (livingRoomDoorIndex == 0) //Hall
            {
                newRoom.transform.localPosition = new Vector3(-7.73f, 0, -26.84f);
                newRoom.transform.localEulerAngles = new Vector3(0, 90, 0);
            }

            if (livingRoomDoorIndex == 1) //Bedroom
            {
                newRoom.transform.localPosition = new Vector3(-10.88f, 0f, -32.7f);
                newRoom.transform.localEulerAngles = new Vector3(0, 180, 0);
            }

            if (livingRoomDoorIndex == 2) //Upstairs
            {
                newRoom.transform.localPosition = new Vector3(-1.89f, -6.6f, -23.31f);
                newRoom.transform.localEulerAngles = new Vector3(0, -90, 0);
            }
        }

        if (doorIndex == 2) //Door 5
        {
            if (livingRoomDoorIndex == 0) //Hall
            {
                newRoom.transform.localPosition = new Vector3(17.23f, 6.51f, 1.45f);
                newRoom.transform.localEulerAngles = new Vector3(0, 0, 0);
            }

            if (livingRoomDoorIndex == 1) //Bedroom
            {
                newRoom.transform.localPosition = new Vector3(23.06f, 6.51f, -1.73f);
                newRoom.transform.localEulerAngles = new Vector3(0, 90, 0);
            }

            if (livingRoomDoorIndex == 2) //Upstairs
            {
                newRoom.transform.localPosition = new Vector3(13.41f, 0f, 7.42f);
                newRoom.transform.localEulerAngles = new Vector3(0, 180, 0);
            }
        }

        allRooms.Add(newRoom);
        CheckColor(newRoom);
        newRoom.transform.parent = null;
    }


    /// <summary>
    /// Restarts the warm-up and pulls roomCount back to one below the end count. With the default
    /// of 10, a roomCount of 11 becomes 9: after four warm-up calls, the fifth call raises it to 10
    /// and forces the hallway again.
    /// </summary>
    public void ResetRoomCount()
    {
        prevRoomCount = 0;

        if (roomCount >= totalEndCount)
        {
            roomCount = totalEndCount - 1;
        }
    }


    /// <summary>
    /// Generates a bedroom using the living room door as reference.
    /// </summary>
    /// <param name="originalDoor">Door clicked, otherwise current door.</param>
    /// <param name="doorIndex">What index is the door you've walked through.</param>
    private void AddBedroomToLivingRoom(Transform originalDoor, int doorIndex)
    {
        GameObject newRoom = (GameObject)Instantiate(rooms[1]);
        newRoom.transform.parent = originalDoor.parent.parent;
        originalDoor.GetComponent<ChaseDoor3D>().newRoom = newRoom.transform;

        // Bedrooms have two doors, so only indices 0 and 1 are chosen.
        int bedroomDoorIndex = UnityEngine.Random.Range(0, 2);

        newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(bedroomDoorIndex).gameObject.SetActive(false);

        originalDoor.GetComponent<ChaseDoor3D>().replacingDoor = newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(bedroomDoorIndex);

        if (doorIndex == 0) //Door 3
        {
            if (bedroomDoorIndex == 0) //Living Room
            {
                newRoom.transform.localPosition = new Vector3(-21.43f, -5.56f, 31.52f);
                newRoom.transform.localEulerAngles = new Vector3(0, -180, 0);
            }

            if (bedroomDoorIndex == 1) //Bedroom
            {
                newRoom.transform.localPosition = new Vector3(-21.43f, -5.56f, 18.42f);
                newRoom.transform.localEulerAngles = new Vector3(0, -180, 0);
            }
        }

        if (doorIndex == 1) //Door 4
        {
            if (bedroomDoorIndex == 0) //Living Room
            {
                newRoom.transform.localPosition = new Vector3(-34.6f, -5.56f, -27.16f);
                newRoom.transform.localEulerAngles = new Vector3(0, 90, 0);
            }

            if (bedroomDoorIndex == 1) //Bedroom
            {
                newRoom.transform.localPosition = new Vector3(-21.64f, -5.56f, -27.16f);
                newRoom.transform.localEulerAngles = new Vector3(0, 90, 0);
            }
        }

        if (doorIndex == 2) //Door 5
        {
            if (bedroomDoorIndex == 0) //Living Room
            {
                newRoom.transform.localPosition = new Vector3(17.6f, 0.94f, -25.5f);
                newRoom.transform.localEulerAngles = new Vector3(0, 0, 0);
            }

            if (bedroomDoorIndex == 1) //Bedroom
            {
                newRoom.transform.localPosition = new Vector3(17.6f, 0.94f, -12.36f);
                newRoom.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        allRooms.Add(newRoom);
        CheckColor(newRoom);
        newRoom.transform.parent = null;
    }

    /// <summary>
    /// Generates a bedroom using the bedroom door as reference.
    /// </summary>
    /// <param name="originalDoor">Door clicked, otherwise current door.</param>
    /// <param name="doorIndex">What index is the door you've walked through.</param>
    private void AddBedroomToBedroom(Transform originalDoor, int doorIndex)
    {
        GameObject newRoom = (GameObject)Instantiate(rooms[1]);
        newRoom.transform.parent = originalDoor.parent.parent;
        originalDoor.GetComponent<ChaseDoor3D>().newRoom = newRoom.transform;

        int bedroomDoorIndex = UnityEngine.Random.Range(0, 2);

        newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(bedroomDoorIndex).gameObject.SetActive(false);

        originalDoor.GetComponent<ChaseDoor3D>().replacingDoor = newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(bedroomDoorIndex);


        // Only the bedroom's two doors are handled here; a doorIndex of 2 skips placement.
        if (doorIndex == 0) //Door 1
        {
            if (bedroomDoorIndex == 0) //Living Room
            {
                newRoom.transform.localPosition = new Vector3(-21.69f, 0, 58.46f);
                newRoom.transform.localEulerAngles = new Vector3(0, 180, 0);
            }

            if (bedroomDoorIndex == 1) //Bedroom
            {
                newRoom.transform.localPosition = new Vector3(-21.69f, 0f, 45.21f);
                newRoom.transform.localEulerAngles = new Vector3(0, 180, 0);
            }
        }

        if (doorIndex == 1) //Door 2
        {
            if (bedroomDoorIndex == 0) //Living Room
            {
                newRoom.transform.localPosition = new Vector3(-21.69f, 0f, 45.21f);
                newRoom.transform.localEulerAngles = new Vector3(0, 180, 0);
            }

            if (bedroomDoorIndex == 1) //Bedroom
            {
                newRoom.transform.localPosition = new Vector3(-21.69f, 0f, 32.15f);
                newRoom.transform.localEulerAngles = new Vector3(0, 180, 0);
            }
        }

        allRooms.Add(newRoom);
        CheckColor(newRoom);
        newRoom.transform.parent = null;
    }

    /// <summary>
    /// Generates a living room using the bedroom door as reference.
    /// </summary>
    /// <param name="originalDoor">Door clicked, otherwise current door.</param>
    /// <param name="doorIndex">What index is the door you've walked through.</param>
    private void AddLivingRoomToBedRoom(Transform originalDoor, int doorIndex)
    {
        GameObject newRoom = (GameObject)Instantiate(rooms[0]);
        newRoom.transform.parent = originalDoor.parent.parent;
        originalDoor.GetComponent<ChaseDoor3D>().newRoom = newRoom.transform;

        // Picks one of the living room's three doors, as in AddLivingRoomToLivingRoom, but from a
        // bedroom's two doors, giving six poses.
        int livingRoomDoorIndex = UnityEngine.Random.Range(0, 3);

        newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(livingRoomDoorIndex).gameObject.SetActive(false);

        originalDoor.GetComponent<ChaseDoor3D>().replacingDoor = newRoom.transform.GetChild(newRoom.transform.childCount - 1).GetChild(livingRoomDoorIndex);

        if (doorIndex == 0) //Door 1
        {
            if (livingRoomDoorIndex == 0) //Hall
            {
                newRoom.transform.localPosition = new Vector3(-21.4f, 5.5f, 31.48f);
                newRoom.transform.localEulerAngles = new Vector3(0, 180, 0);
            }

            if (livingRoomDoorIndex == 1) //Bedroom
            {
                newRoom.transform.localPosition = new Vector3(-27.16f, 5.5f, 34.68f);
                newRoom.transform.localEulerAngles = new Vector3(0, -90, 0);
            }

            if (livingRoomDoorIndex == 2) //Upstairs
            {
                newRoom.transform.localPosition = new Vector3(-17.69f, -0.93f, 25.55f);
                newRoom.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        if (doorIndex == 1) //Door 2
        {
            if (livingRoomDoorIndex == 0) //Hall
            {
                newRoom.transform.localPosition = new Vector3(-21.4f, 5.5f, 18.37f);
                newRoom.transform.localEulerAngles = new Vector3(0, 180, 0);
            }

            if (livingRoomDoorIndex == 1) //Bedroom
            {
                newRoom.transform.localPosition = new Vector3(-27.16f, 5.5f, 21.5f);
                newRoom.transform.localEulerAngles = new Vector3(0, -90, 0);
            }

            if (livingRoomDoorIndex == 2) //Upstairs
            {
                newRoom.transform.localPosition = new Vector3(-17.69f, -0.93f, 12.39f);
                newRoom.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        CheckColor(newRoom);
        allRooms.Add(newRoom);
        newRoom.transform.parent = null;
    }

    /// <summary>
    /// Clears all generated rooms.
    /// </summary>
    public static void ClearAllRooms()
    {
        // Needs builder to be set by Awake. Rooms already destroyed compare equal to null in Unity
        // and are skipped.
        for (int i = 0; i < builder.allRooms.Count; i++)
        {
            if (builder.allRooms[i] != null)
            {
                Destroy(builder.allRooms[i].gameObject);
            }
        }

        // A fresh list replaces the old one, so later Add calls start with an empty history.
        builder.allRooms = new List<GameObject>();
    }

    public static void GlitchSwap()
    {
    }
}
