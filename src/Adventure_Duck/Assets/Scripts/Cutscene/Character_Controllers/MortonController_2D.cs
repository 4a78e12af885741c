/*
 * Runs a dialogue NPC whose lines depend on the trigger region it stands in, and keeps its room,
 * spot and visibility across loads in ZPlayerPrefs. OnTriggerStay2D records the overlapped region
 * and adopts that region's parent. DoEvent then picks the matching location chain and edits
 * entries 0 and 5 of the NPC's dialogue. It inserts the chain, resets the region to DEFAULT and
 * ends the event. On load, Start restores the saved room parent and schedules CheckDisable, which
 * hides the object or restores its saved position and sets the quest icons from saved dialogue
 * progress.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MortonController_2D : NPC_Event
{
    
    /// <summary>
    /// Awake and OnEnable both overwrite this, so it holds the instance that most recently woke or
    /// was enabled.
    /// </summary>
    public static MortonController_2D morton;
    [SerializeField]
    private BoxCollider2D stumpCollider;
    [SerializeField]
    private GameObject finalQuestIcon;
    [SerializeField]
    private NpcDialougeChain defaultPlace;
    [SerializeField]
    private NpcDialougeChain weirdPlace;
    [SerializeField]
    private NpcDialougeChain covePlace;
    [SerializeField]
    private NpcDialougeChain inHousePlace;
    [SerializeField]
    private NpcDialougeChain inSewerPlace;
    [SerializeField]
    private NpcDialougeChain nearDundeePlace;
    [SerializeField]
    private NpcDialougeChain playerHousePlace;
    [SerializeField]
    private NpcDialougeChain spookyPlace;
    [SerializeField]
    private NpcDialougeChain tavernPlace;
    [SerializeField]
    private NpcDialougeChain nopePlace;
    [SerializeField]
    private NpcDialougeChain blockPlace;
    [SerializeField]
    private Event_QuestComplete questCompleteEvent;
    /// <summary>
    /// Set only by OnTriggerStay2D and put back to DEFAULT after every DoEvent, so a conversation
    /// uses the default chain unless a region trigger reported in since the last one.
    /// </summary>
    private MortonRegion.Area region;

    private void Awake()
    {
        morton = this;
        region = MortonRegion.Area.DEFAULT;
    }

    private void OnEnable()
    {
        morton = this;
        region = MortonRegion.Area.DEFAULT;
    }

    // Start is called before the first frame update
    void Start()
    {
        ZPlayerPrefs.SetInt("InventoryOpen", 1);
        // Invoke looks the method up by its string name, so renaming CheckDisable would silently
        // stop this call; the 0.2 s delay runs it after Start has finished.
        Invoke("CheckDisable", .2f);
        
        if (ZPlayerPrefs.HasKey("MortonRoom"))
        {
            // The saved value, written by SaveRoom from a camera roomID, is used directly as an
            // index into RoomManager.manager.rooms.
            transform.parent = RoomManager.manager.rooms[ZPlayerPrefs.GetInt("MortonRoom")].transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so once the NPC has been initiated the final-quest icon stays hidden
        // even though CheckDisable may have shown it.
        if (GetComponent<NPC>().initiated)
            finalQuestIcon.SetActive(false);
    }

    private void CheckDisable()
    {
        // The object is hidden when the player already holds the morton item, or when a saved
        // MortonScene names a build index other than the current scene.
        if (Player2DInventory.Inventory.containsItem(ItemDictionary.item.morton) || (ZPlayerPrefs.HasKey("MortonScene") && ZPlayerPrefs.GetInt("MortonScene") != SceneManager.GetActiveScene().buildIndex))
            gameObject.SetActive(false);
        else if (ZPlayerPrefs.HasKey("MortonSpot"))
        {
            Vector3 val;
            var valTemp = ZPlayerPrefs.GetString("MortonSpot");
            // MortonSpot is stored as "x/y", as written by DoEvent; for example "3.5/-2" becomes
            // (3.5, -2, 1), with z always 1.
            string[] saver = valTemp.Split('/');
            val = new Vector3(float.Parse(saver[0], NumberStyles.Float), float.Parse(saver[1], NumberStyles.Float), 1);
            transform.position = val;
        }

        // From dialogue ID 4 upward, the second child is turned off.
        if (ZPlayerPrefs.GetInt("Morton_DialougeID") >= 4)
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }

        // The final-quest icon appears at ID 4, or at ID 5 only while the_sword is in the
        // inventory.
        if (ZPlayerPrefs.GetInt("Morton_DialougeID") == 4 || (ZPlayerPrefs.GetInt("Morton_DialougeID") == 5 && Player2DInventory.Inventory.containsItem(ItemDictionary.item.the_sword)))
            finalQuestIcon.SetActive(true);
    }

    /// <summary>
    /// Builds a new list on each call, always in this order of eleven entries (default, weird,
    /// cove, in house, sewer, near Dundee, player house, spooky, tavern, nope, block), so any
    /// caller indexing it depends on that order.
    /// </summary>
    public List<NpcDialougeChain> GetAllLocationDialogue()
    {
        List<NpcDialougeChain> allLoc = new List<NpcDialougeChain>();

        allLoc.Add(defaultPlace);
        allLoc.Add(weirdPlace);
        allLoc.Add(covePlace);
        allLoc.Add(inHousePlace);
        allLoc.Add(inSewerPlace);
        allLoc.Add(nearDundeePlace);
        allLoc.Add(playerHousePlace);
        allLoc.Add(spookyPlace);
        allLoc.Add(tavernPlace);
        allLoc.Add(nopePlace);
        allLoc.Add(blockPlace);

        return allLoc;
    }

    private void SaveRoom()
    {
        // Saves the camera's current room ID, which Start later uses as the rooms index.
        ZPlayerPrefs.SetInt("MortonRoom", CameraController.currentRoomObject.GetComponent<CameraController>().roomID);
    }

    public override void DoEvent()
    {
        // In build index 1 the region is forced to SEWER whatever trigger was hit, and no room or
        // position is saved.
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            region = MortonRegion.Area.SEWER;
        }
        else
        {
            // Adopts the camera's current room as parent, saves the room 0.25 s later, and saves
            // the position now as "x/y" in the current culture's number format.
            transform.parent = CameraController.currentRoomObject.transform;
            Invoke("SaveRoom", 0.25f);
            ZPlayerPrefs.SetString("MortonSpot", transform.position.x.ToString() + "/" + transform.position.y.ToString());
        }

        // The COVE, DUNDEE, WEIRD, HOUSE, PLAYER_HOUSE and TAVERN cases and the default case
        // attach questCompleteEvent to entry 5. SCARY, SEWER, NOPE and BLOCK instead blank entries
        // 0 and 5 with a 0.1 s pause. Every branch needs the NPC's dialogue to have at least six
        // entries. The quest branches leave entry 0 as it is.
        switch (region)
        {
            case MortonRegion.Area.COVE:
                GetComponent<NPC>().GetDialogue()[5].eventToPerform = questCompleteEvent;
                GetComponent<NPC>().GetDialogue()[5].isEmpty = false;
                GetComponent<NPC>().InsertDialouge(covePlace.dialogue);
                break;
            case MortonRegion.Area.DUNDEE:
                GetComponent<NPC>().GetDialogue()[5].eventToPerform = questCompleteEvent;
                GetComponent<NPC>().GetDialogue()[5].isEmpty = false;
                GetComponent<NPC>().InsertDialouge(nearDundeePlace.dialogue);
                break;
            case MortonRegion.Area.WEIRD:
                GetComponent<NPC>().GetDialogue()[5].eventToPerform = questCompleteEvent;
                GetComponent<NPC>().GetDialogue()[5].isEmpty = false;
                GetComponent<NPC>().InsertDialouge(weirdPlace.dialogue);
                break;
            case MortonRegion.Area.HOUSE:
                GetComponent<NPC>().GetDialogue()[5].eventToPerform = questCompleteEvent;
                GetComponent<NPC>().GetDialogue()[5].isEmpty = false;
                GetComponent<NPC>().InsertDialouge(inHousePlace.dialogue);
                break;
            case MortonRegion.Area.PLAYER_HOUSE:
                GetComponent<NPC>().GetDialogue()[5].eventToPerform = questCompleteEvent;
                GetComponent<NPC>().GetDialogue()[5].isEmpty = false;
                GetComponent<NPC>().InsertDialouge(playerHousePlace.dialogue);
                break;
            case MortonRegion.Area.SCARY:
                GetComponent<NPC>().GetDialogue()[0].eventToPerform = null;
                GetComponent<NPC>().GetDialogue()[0].isEmpty = true;
                GetComponent<NPC>().GetDialogue()[0].postPauseTime = 0.1f;
                GetComponent<NPC>().GetDialogue()[5].eventToPerform = null;
                GetComponent<NPC>().GetDialogue()[5].isEmpty = true;
                GetComponent<NPC>().GetDialogue()[5].postPauseTime = 0.1f;
                GetComponent<NPC>().InsertDialouge(spookyPlace.dialogue);
                break;
            case MortonRegion.Area.TAVERN:
                GetComponent<NPC>().GetDialogue()[5].eventToPerform = questCompleteEvent;
                GetComponent<NPC>().GetDialogue()[5].isEmpty = false;
                GetComponent<NPC>().InsertDialouge(tavernPlace.dialogue);
                break;
            case MortonRegion.Area.SEWER:
                GetComponent<NPC>().GetDialogue()[0].eventToPerform = null;
                GetComponent<NPC>().GetDialogue()[0].isEmpty = true;
                GetComponent<NPC>().GetDialogue()[0].postPauseTime = 0.1f;
                GetComponent<NPC>().GetDialogue()[5].eventToPerform = null;
                GetComponent<NPC>().GetDialogue()[5].isEmpty = true;
                GetComponent<NPC>().GetDialogue()[5].postPauseTime = 0.1f;
                GetComponent<NPC>().InsertDialouge(inSewerPlace.dialogue);
                break;
            case MortonRegion.Area.NOPE:
                GetComponent<NPC>().GetDialogue()[0].eventToPerform = null;
                GetComponent<NPC>().GetDialogue()[0].isEmpty = true;
                GetComponent<NPC>().GetDialogue()[0].postPauseTime = 0.1f;
                GetComponent<NPC>().GetDialogue()[5].eventToPerform = null;
                GetComponent<NPC>().GetDialogue()[5].isEmpty = true;
                GetComponent<NPC>().GetDialogue()[5].postPauseTime = 0.1f;
                GetComponent<NPC>().InsertDialouge(nopePlace.dialogue);
                break;
            case MortonRegion.Area.BLOCK:
                GetComponent<NPC>().GetDialogue()[0].eventToPerform = null;
                GetComponent<NPC>().GetDialogue()[0].isEmpty = true;
                GetComponent<NPC>().GetDialogue()[0].postPauseTime = 0.1f;
                GetComponent<NPC>().GetDialogue()[5].eventToPerform = null;
                GetComponent<NPC>().GetDialogue()[5].isEmpty = true;
                GetComponent<NPC>().GetDialogue()[5].postPauseTime = 0.1f;
                GetComponent<NPC>().InsertDialouge(blockPlace.dialogue);
                break;
            default:
                GetComponent<NPC>().GetDialogue()[5].eventToPerform = questCompleteEvent;
                GetComponent<NPC>().GetDialogue()[5].isEmpty = false;
                GetComponent<NPC>().InsertDialouge(defaultPlace.dialogue);
                break;
        }
        // Resetting here keeps the region used for this conversation from carrying into the next
        // one unless a trigger sets it again.
        region = MortonRegion.Area.DEFAULT;

        // The customizer is only updated when a QuestController exists: it uses index 4 once
        // AGrandAdventure has started, otherwise 3.
        if (QuestController.qc != null)
        {
            if(QuestController.isStarted(QuestName.AGrandAdventure))
                GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(4);
            else
                GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(3);
        }

        // Called last, after the chosen chain has been inserted and the dialogue entries adjusted.
        EndEvent();

    }

    /// <summary>
    /// Fires on every physics step while overlapping, so with several regions overlapping, the one
    /// reported last in the step decides the region.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "MortonRegion")
        {
            region = other.gameObject.GetComponent<MortonRegion>().areaName;
            transform.parent = other.transform.parent;
        }
    }

    /// <summary>
    /// Each chain is localized from table 3 under this object's name and the chain's own id.
    /// </summary>
    void Localize()
    {
        
        LocalizationManager.Localize(ref defaultPlace, 3, gameObject.name,  defaultPlace.id);
        LocalizationManager.Localize(ref weirdPlace, 3, gameObject.name,     weirdPlace.id);
        LocalizationManager.Localize(ref covePlace, 3, gameObject.name, covePlace.id);
        LocalizationManager.Localize(ref inHousePlace, 3, gameObject.name, inHousePlace.id);
        LocalizationManager.Localize(ref nearDundeePlace, 3, gameObject.name, nearDundeePlace.id);
        LocalizationManager.Localize(ref playerHousePlace, 3, gameObject.name, playerHousePlace.id);
        LocalizationManager.Localize(ref spookyPlace, 3, gameObject.name, spookyPlace.id);
        LocalizationManager.Localize(ref tavernPlace, 3, gameObject.name, tavernPlace.id);
        LocalizationManager.Localize(ref nopePlace, 3, gameObject.name, nopePlace.id);
        LocalizationManager.Localize(ref blockPlace, 3, gameObject.name, blockPlace.id);
        // In build index 1 only entry 1 of the sewer chain is replaced, using the first string
        // from Morton/Hub; the rest of that chain keeps its existing text.
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            inSewerPlace.dialogue[1].text = LocalizationManager.GetTextList(3, "Morton", "Hub", 0)[0];
        }
        else  
            LocalizationManager.Localize(ref inSewerPlace, 3, gameObject.name, inSewerPlace.id);
    }
}
