/*
 * Keeps the party's shared equipment pool, compliment count, follower roster and map positions,
 * and stores them all in ZPlayerPrefs. The scene instance registers itself in the static manager
 * field during Awake, and the static methods reach all state through it, so they only work after
 * Awake has run. Start calls LoadParty, which converts an older inventory string to equipment
 * once, then restores followers, child positions, equipment and compliments; SaveAll writes them
 * back. Children of this object are the party in a fixed order: index 0 is the player, 1 and 2 are
 * the followers. Items a member is wearing live on that member's PartyMember component rather than
 * in partyEquipment, so lookups check both places.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;

public class PartyManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Every static method dereferences it, so calling one before any instance has
    /// woken throws a NullReferenceException.
    /// </summary>
    public static PartyManager manager = null;

    private bool encounterInitiated = false;
    /// <summary>
    /// Unworn items only, saved as comma-separated enum integers under "PartyEquipment". It can be
    /// null until LoadParty or one of the add or remove methods creates it.
    /// </summary>
    private List<EquipmentManager.EquipmentList> partyEquipment;
    /// <summary>
    /// Written only through SetCompliments, which clamps negatives to 0. GetComplimentCount caps it
    /// at 3 unless a living member wears SeveredTongue.
    /// </summary>
    private int complimentCount = 0;
    /// <summary>
    /// Static, so once Awake sets it from the "SavingDisabled" key it stays true across scene
    /// loads; nothing here clears it.
    /// </summary>
    public static bool quitSavingDisabled = false;
    /// <summary>
    /// Guards LoadEquipment and LoadParty so each runs at most once per instance. Without them a
    /// second LoadParty would instantiate the saved followers again.
    /// </summary>
    private bool loadedEquipment = false;
    private bool loaded = false;
    /// <summary>
    /// Static flag flipped by EnableUI and DisableUI.
    /// </summary>
    public static bool UILocked = false;

    /// <summary>
    /// Inspector references toggled by EnableUI and DisableUI.
    /// </summary>
    [SerializeField] private GameObject blackBars, partyMenu;

    private void Awake()
    {
        // Runs before any ZPlayerPrefs call in this class.
        SecureSaveSetup.Unlock();
        manager = this;

        //Reset player position if this is the first time we are playing since the demo
        if (ZPlayerPrefs.GetInt("ResetPlayerInfo") != 1)
        {
            // Runs on a single launch only, because the flag set next makes the check fail on
            // later launches.
            ZPlayerPrefs.DeleteKey("PlayerPosition");
            ZPlayerPrefs.SetInt("ResetPlayerInfo", 1);
        }
        //Disable save functionality if we set this variable
        if(ZPlayerPrefs.GetInt("SavingDisabled") == 1)
        {
            quitSavingDisabled = true;
        }
        if (ZPlayerPrefs.GetInt("SnoodlewonkerFight2") == 1)
        {
            // Hides both follower children while this flag is set; LoadParty also skips restoring
            // the saved roster in that case.
            this.transform.GetChild(1).gameObject.SetActive(false);
            this.transform.GetChild(2).gameObject.SetActive(false);
        }
    }

    //Resets everyone's HP to is max
    public static void HealAll()
    {
        // Passing -2 resets compliments to the default: 4 if a living member wears SeveredTongue,
        // otherwise 3.
        manager.SetCompliments(-2);
        foreach (Transform child in manager.transform)
        {
            if(child.GetComponent<PartyMember>() != null)
            {
                child.GetComponent<PartyMember>().SetHealth(child.GetComponent<PartyMember>().GetMaxHealth(), true);
            }
        }
    }

    /// <summary>
    /// Runs after every Awake, so manager is already assigned when loading starts.
    /// </summary>
    private void Start()
    {
        LoadParty();
    }

    /// <summary>
    /// Walks every enum value below Max except ScabbedHands. AddEquipment filters duplicates and
    /// invalid values, and because its save flag defaults to true, the pool is written to prefs
    /// once per item.
    /// </summary>
    public static void AddAllEquipment()
    {
        for (int i = 0; i < (int)EquipmentManager.EquipmentList.Max; i++)
        {
            if (i != (int)EquipmentManager.EquipmentList.ScabbedHands)
            {
                AddEquipment((EquipmentManager.EquipmentList)i);
            }
        }
    }

    public void ConvertInventoryToEquipment()
    {
        // Outside the party scene the conversion is skipped, yet the flag is still set, so it will
        // not be attempted again on a later load.
        if (SceneManager.GetActiveScene().buildIndex != (int)Main.SceneID.PARTY) {
            ZPlayerPrefs.SetInt("LoadedFirstEquipment", 1);
            return;
        }
        if (manager.partyEquipment == null)
            manager.partyEquipment = new List<EquipmentManager.EquipmentList>();



        // Convert Everyone's Inventory
        if(ZPlayerPrefs.HasKey("Inventory2D")) {
            // Each entry is an ItemDictionary.item integer. Empty entries, such as the one after a
            // trailing comma, are skipped, while a non-numeric entry makes int.Parse throw.
            string str = ZPlayerPrefs.GetString("Inventory2D");
            string[] items = str.Split(',');
            foreach (var item in items)
            {
                if (item.Trim().Length > 0) 
                {
                    int num = int.Parse(item);
                    // Breakfast is renamed using the stored buddy name. Every other item ID has
                    // underscores turned into spaces and is lowercased, so an ID such as
                    // "Rusty_Key" is looked up as "rusty key". Names with no matching equipment
                    // come back as None and are dropped.
                    if (GetComponent<ItemDictionary>().GetItemID((ItemDictionary.item)num) == "Breakfast") {
                        AddEquipment(ZPlayerPrefs.GetString("Buddy_Name") + "'s Breakfast");
                    } else {
                        AddEquipment(GetComponent<ItemDictionary>().GetItemID((ItemDictionary.item)num).Replace("_", " ").ToLower());
                    }
                    // Owning a shovel also unlocks digging through the "CanDig" flag.
                    if (GetComponent<ItemDictionary>().GetItemID((ItemDictionary.item)num).Replace("_", " ").ToLower() == "shovel")
                        ZPlayerPrefs.SetInt("CanDig", 1);
                    print("Converted: " + ((ItemDictionary.item)num).ToString() + " to equipment.");
                }
            }
        }


        // Setting the flag stops LoadParty from converting again. SaveEquipment is needed at the
        // end because the string overload of AddEquipment does not save.
        ZPlayerPrefs.SetInt("LoadedFirstEquipment", 1);
        ResetAllCharacterDialouge();
        SaveEquipment();
    }
    /// <summary>
    /// Prints the items in the unworn pool, leaving a trailing ", " separator.
    /// </summary>
    public static void PrintEquipment()
    {
        string equipment = string.Empty;
        foreach(EquipmentManager.EquipmentList e in manager.partyEquipment)
        {
            equipment += e.ToString() + ", ";
        }
        print(equipment);
    }

    /// <summary>
    /// ZPlayerPrefs keys are exact strings, so only keys spelled exactly as written here are reset
    /// to 0.
    /// </summary>
    void ResetAllCharacterDialouge()
    {
        //Given all items to the party during the first load of a party item update.
        //Gives some grace to the player tutorially to say a few things they really mean during some memorable scenes
        ZPlayerPrefs.SetInt("Grin_DialougeID", 0);
        ZPlayerPrefs.SetInt("Bana_DialougeID", 0);
        ZPlayerPrefs.SetInt("Bean_DialougeID", 0);
        ZPlayerPrefs.SetInt("Cauldron_DialougeID", 0);
        ZPlayerPrefs.SetInt("France_DialougeID", 0);
        ZPlayerPrefs.SetInt("Scroobert_DialougeID", 0);
        ZPlayerPrefs.SetInt("Lloyd_DialougeID", 0);
        ZPlayerPrefs.SetInt("Phoney_DialougeID", 0);
        ZPlayerPrefs.SetInt("Toot_DialougeID", 0);
        ZPlayerPrefs.SetInt("Crank_DialougeID", 0);
        ZPlayerPrefs.SetInt("Lenox_DialougeID", 0);
        ZPlayerPrefs.SetInt("Morton_DialougeID", 0);
        ZPlayerPrefs.SetInt("Dundee_DialougeID", 0);
        ZPlayerPrefs.SetInt("Rudy_DialougeID", 0);
        ZPlayerPrefs.SetInt("Tortley_DialougeID", 0);
        ZPlayerPrefs.SetInt("Groncho_DialougeID", 0);
        ZPlayerPrefs.SetInt("Botley_DialougeID", 0);
        ZPlayerPrefs.SetInt("Novak_DialougeID", 0);
        ZPlayerPrefs.SetInt("Arbor_DialougeID", 0);
    }

    /// <summary>
    /// During the final fight all equipment checks report false, so equipment effects are switched
    /// off. Unlike the other overload, this one ignores the member's health. An index with no
    /// child, or a child without PartyMember, throws.
    /// </summary>
    public static bool MemberEquipped(int memberIndex, EquipmentManager.EquipmentList equipment)
    {
        if (ThemBattleController.isFinalFight)
            return false;

        if (manager.transform.GetChild(memberIndex).GetComponent<PartyMember>().GetCurrentEquipment() == equipment) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A member counts only if their health is above 0, so a downed member's equipment has no
    /// effect.
    /// </summary>
    public static bool MemberEquipped(EquipmentManager.EquipmentList equipment)
    {
        if (ThemBattleController.isFinalFight)
            return false;

        foreach (Transform child in manager.transform)
        {
            if (child.gameObject.GetComponent<PartyMember>() != null)
            {
                if (child.gameObject.GetComponent<PartyMember>().GetCurrentEquipment() == equipment && child.gameObject.GetComponent<PartyMember>().GetCurrentHealth() > 0) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns None during the final fight or when the child has no PartyMember. An order with no
    /// matching child throws.
    /// </summary>
    public static EquipmentManager.EquipmentList GetEquipped(int order)
    {
        if (ThemBattleController.isFinalFight)
            return EquipmentManager.EquipmentList.None;

        if (manager.transform.GetChild(order).GetComponent<PartyMember>() != null)
        {
            return manager.transform.GetChild(order).GetComponent<PartyMember>().GetCurrentEquipment();
        }
        
        return EquipmentManager.EquipmentList.None;
    }

    /// <summary>
    /// The order matters. Conversion saves its items to "PartyEquipment" before LoadEquipment reads
    /// that key, and the duplicate check in AddEquipment keeps items already in the fresh list from
    /// being added twice.
    /// </summary>
    public void LoadParty()
    {
        if (loaded)
            return;
        loaded = true;

        partyEquipment = new List<EquipmentManager.EquipmentList>();



        //Convert the old inventory to equipment
        if (ZPlayerPrefs.GetInt("LoadedFirstEquipment") != 1)
        {
            ConvertInventoryToEquipment();
        }

        if (ZPlayerPrefs.GetInt("SnoodlewonkerFight2") != 1)
        {
            //Loads the last saved party
            if (ZPlayerPrefs.HasKey("PartyMember1"))
            {
                // Full health is not set here, so members keep the health saved for them. A saved
                // slot 2 is moved into slot 1 if slot 1 is empty.
                SwapPartyMember(1, (FriendlyEncounterActorInfo.CharacterID)ZPlayerPrefs.GetInt("PartyMember1"), false);
            }

            if (ZPlayerPrefs.HasKey("PartyMember2"))
            {
                SwapPartyMember(2, (FriendlyEncounterActorInfo.CharacterID)ZPlayerPrefs.GetInt("PartyMember2"), false);
            }
        }

        //Snap our character to their last location on the map
        if (ZPlayerPrefs.HasKey("PlayerPosition"))
        {
            // The format is "x/y/z", written by SavePartyMemberLocations. For example, "1.5/0/-3"
            // becomes (1.5, 0, -3). Fewer than three parts throws IndexOutOfRangeException.
            string[] savedstring = ZPlayerPrefs.GetString("PlayerPosition").Split('/');
            Vector3 location = new Vector3();

            location.x = float.Parse(savedstring[0], NumberStyles.Float);
            location.y = float.Parse(savedstring[1], NumberStyles.Float);
            location.z = float.Parse(savedstring[2], NumberStyles.Float);

            // The position is local, so it is relative to this object.
            transform.GetChild(0).transform.localPosition = location;
        }

        //Snap party member to their last location on the map
        if (ZPlayerPrefs.HasKey("PartyMember1_Pos"))
        {
            string[] savedstring = ZPlayerPrefs.GetString("PartyMember1_Pos").Split('/');
            Vector3 location = new Vector3();

            location.x = float.Parse(savedstring[0], NumberStyles.Float);
            location.y = float.Parse(savedstring[1], NumberStyles.Float);
            location.z = float.Parse(savedstring[2], NumberStyles.Float);

            transform.GetChild(1).transform.localPosition = location;
        }

        if (ZPlayerPrefs.HasKey("PartyMember2_Pos"))
        {
            string[] savedstring = ZPlayerPrefs.GetString("PartyMember2_Pos").Split('/');
            Vector3 location = new Vector3();

            location.x = float.Parse(savedstring[0], NumberStyles.Float);
            location.y = float.Parse(savedstring[1], NumberStyles.Float);
            location.z = float.Parse(savedstring[2], NumberStyles.Float);

            transform.GetChild(2).transform.localPosition = location;
        }

        // Runs after the followers are restored, so items they wear are skipped by AddEquipment's
        // member check.
        LoadEquipment();

        if (ZPlayerPrefs.HasKey("Compliments"))
        {
            // SetCompliments clamps the saved value, so a negative value loads as 0.
            SetCompliments(ZPlayerPrefs.GetInt("Compliments"));
        }
    }

    /// <summary>
    /// Writes the equipment pool, then the player and follower positions, then the roster and each
    /// member's health.
    /// </summary>
    public static void SaveAll()
    {
        manager.SaveEquipment();
        manager.SavePartyMemberLocations();
        manager.SaveParty();
    }

    /// <summary>
    /// -2 is a marker meaning "use the default." Other negative values are clamped to 0, so
    /// SetCompliments(-5) stores 0. Values above the cap are stored as given, so SetCompliments(7)
    /// saves 7.
    /// </summary>
    public void SetCompliments(int amount = -2)
    {
        if (MemberEquipped(EquipmentManager.EquipmentList.SeveredTongue) && amount == -2)
        {
            amount = 4;
        } else if(amount == -2)
        {
            amount = 3;
        }

        if (amount < 0)
        {
            amount = 0;
        }

        complimentCount = amount;
        ZPlayerPrefs.SetInt("Compliments", amount);
    }

    /// <summary>
    /// Lowering the cap changes the field but not the saved "Compliments" value. After
    /// SetCompliments(7) without the tongue, this returns 3 while the prefs still hold 7.
    /// </summary>
    public int GetComplimentCount()
    {
        //Lowers the amount of compliments to the max amount if the player doesn't have the TONUG
        if (!MemberEquipped(EquipmentManager.EquipmentList.SeveredTongue) && complimentCount > 3)
        {
            complimentCount = 3;
        }

        return complimentCount;
    }

    /// <summary>
    /// This overload saves only the two followers and leaves the player's stored position
    /// unchanged.
    /// </summary>
    public void SavePartyMemberLocations(Vector3 member1, Vector3 member2)
    {
        ZPlayerPrefs.SetString("PartyMember1_Pos", member1.x.ToString() + "/" + member1.y.ToString() + "/" + member1.z.ToString());
        ZPlayerPrefs.SetString("PartyMember2_Pos", member2.x.ToString() + "/" + member2.y.ToString() + "/" + member2.z.ToString());
    }

    public void SavePartyMemberLocations()
    {
        // Children 0, 1 and 2 are assumed to exist. Fewer than three children throws.
        Vector3 playerPos = transform.GetChild(0).localPosition;
        Vector3 member1 = transform.GetChild(1).localPosition;
        Vector3 member2 = transform.GetChild(2).localPosition;

        ZPlayerPrefs.SetString("PlayerPosition", playerPos.x.ToString() + "/" + playerPos.y.ToString() + "/" + playerPos.z.ToString());
        ZPlayerPrefs.SetString("PartyMember1_Pos", member1.x.ToString() + "/" + member1.y.ToString() + "/" + member1.z.ToString());
        ZPlayerPrefs.SetString("PartyMember2_Pos", member2.x.ToString() + "/" + member2.y.ToString() + "/" + member2.z.ToString());
    }

    /// <summary>
    /// Slot 2 is read from the last child rather than index 2; with three children these are the
    /// same object. Both children must have a PartyFollower.
    /// </summary>
    public void SaveParty()
    {
        ZPlayerPrefs.SetInt("PartyMember1", (int)transform.GetChild(1).GetComponent<PartyFollower>().ID);
        ZPlayerPrefs.SetInt("PartyMember2", (int)transform.GetChild(transform.childCount - 1).GetComponent<PartyFollower>().ID);

        foreach (Transform child in transform)
        {
            if(child.GetComponent<PartyMember>() != null)
            {
                child.GetComponent<PartyMember>().SaveHealth();
            }
        }
    }

    /// <summary>
    /// The same health save as SaveParty, without rewriting the roster keys.
    /// </summary>
    public void SavePartyHealth()
    {
        foreach (Transform child in transform)
        {
            if (child.GetComponent<PartyMember>() != null)
            {
                child.GetComponent<PartyMember>().SaveHealth();
            }
        }
    }

    /// <summary>
    /// Parses the saved pool. TryParse leaves num at 0 on failure, and 0 entries are skipped, so
    /// "3,,x,7" adds only 3 and 7. Passing save as false avoids rewriting the key while reading it.
    /// </summary>
    public void LoadEquipment()
    {
        if (loadedEquipment)
            return;
        loadedEquipment = true;

        if (ZPlayerPrefs.HasKey("PartyEquipment"))
        {
            string str = ZPlayerPrefs.GetString("PartyEquipment");
            string[] items = str.Split(',');

            foreach(string item in items)
            {
                int num;
                int.TryParse(item, out num);
                if(num != 0)
                {
                    AddEquipment((EquipmentManager.EquipmentList) num, false);
                }
            }
        }

    }

    /// <summary>
    /// Builds "a,b,c" by appending a comma after every item and then cutting the last one. An empty
    /// pool stores an empty string. It reads manager rather than this instance and throws if the
    /// pool is null.
    /// </summary>
    public void SaveEquipment()
    {
        string saveStr = string.Empty;

        foreach (EquipmentManager.EquipmentList e in manager.partyEquipment)
        {
            saveStr += (int) e;
            saveStr += ",";
        }

        if (saveStr.Length > 0)
        {
            saveStr = saveStr.Substring(0, saveStr.Length - 1);
            ZPlayerPrefs.SetString("PartyEquipment", saveStr);
        } else {
            ZPlayerPrefs.SetString("PartyEquipment", string.Empty);
        }
    }

    /// <summary>
    /// Adds the item only if it is valid and not already in the pool. Unless ignoreMembers is true,
    /// it is also rejected when a member is wearing it. A specificIndex of -1 appends; any other
    /// index inserts there and throws if it is past Count. The pool is saved even when nothing was
    /// added.
    /// </summary>
    public static void AddEquipment(EquipmentManager.EquipmentList equipment, bool save = true, bool ignoreMembers = false, int specificIndex = -1)
    {
        if (manager.partyEquipment == null)
            manager.partyEquipment = new List<EquipmentManager.EquipmentList>();

        if(!ContainsEquipment(equipment, ignoreMembers) && EquipmentManager.EquipmentValid(equipment))
        {
            if (specificIndex == -1)
            {
                manager.partyEquipment.Add(equipment);
            } else
            {
                manager.partyEquipment.Insert(specificIndex, equipment);
            }
        }

        if(save)
        {
            manager.SaveEquipment();
        }
    }

    /// <summary>
    /// Only the unworn pool is checked for duplicates, not members' equipment, and nothing is
    /// saved. Callers such as ConvertInventoryToEquipment must call SaveEquipment themselves.
    /// </summary>
    public static void AddEquipment(string equipmentName)
    {
        if (manager.partyEquipment == null)
            manager.partyEquipment = new List<EquipmentManager.EquipmentList>();

        EquipmentManager.EquipmentList e = EquipmentManager.GetEquipmentByName(equipmentName.ToLower());
        if(!manager.partyEquipment.Contains(e) && e != EquipmentManager.EquipmentList.None)
        {
            manager.partyEquipment.Add(e);
        }
    }

    /// <summary>
    /// Replaces only the first match, in place, so the item keeps its position. Nothing happens if
    /// original is absent, and nothing is saved.
    /// </summary>
    public static void ReplaceEquipment(EquipmentManager.EquipmentList original, EquipmentManager.EquipmentList newItem)
    {
        for(int i = 0; i < manager.partyEquipment.Count; i++)
        {
            if (manager.partyEquipment[i] == original)
            {
                manager.partyEquipment[i] = newItem;
                return;
            }
        }
    }

    /// <summary>
    /// Takes the item off any member wearing it, then drops one copy from the pool, then saves
    /// unless ignoreSave is set.
    /// </summary>
    public static void RemoveEquipment(EquipmentManager.EquipmentList equipment, bool removeFromMember = true, bool ignoreSave = false)
    {
        if (manager.partyEquipment == null)
            manager.partyEquipment = new List<EquipmentManager.EquipmentList>();

        if (removeFromMember)
        {
            foreach (Transform child in manager.transform)
            {
                if (child.GetComponent<PartyMember>() != null)
                {
                    if (child.GetComponent<PartyMember>().GetCurrentEquipment() == equipment)
                    {
                        child.GetComponent<PartyMember>().UnEquipCurrent();
                    }
                }
            }
        }

        if (manager.partyEquipment.Contains(equipment))
        {
            manager.partyEquipment.Remove(equipment);
        }

        if (!ignoreSave) {
            manager.SaveEquipment();
        }
    }

    /// <summary>
    /// No duplicate or validity check and no save, so callers must keep the pool consistent
    /// themselves.
    /// </summary>
    public static void InsertEquipment(EquipmentManager.EquipmentList equipment, int index)
    {
        manager.partyEquipment.Insert(index, equipment);
    }

    /// <summary>
    /// Checks members' equipment first, unless ignoreMembers is set, then the pool. It throws if
    /// the pool is still null.
    /// </summary>
    public static bool ContainsEquipment(EquipmentManager.EquipmentList equipment, bool ignoreMembers = false)
    {
        bool alreadyEquipped = false;
        if (!ignoreMembers)
        {
            foreach (Transform child in manager.transform)
            {
                if (child.GetComponent<PartyMember>() != null)
                {
                    if (child.GetComponent<PartyMember>().GetCurrentEquipment() == equipment)
                    {
                        alreadyEquipped = true;
                    }
                }
            }
        }

        if (manager.partyEquipment.Contains(equipment))
        {
            alreadyEquipped = true;
        }

        return alreadyEquipped;
    }

    public static List<EquipmentManager.EquipmentList> GetPartyEquipment(bool includeEquipped = false)
    {
        // Without includeEquipped, the live list is returned, so changes made by the caller change
        // the pool itself.
        if (!includeEquipped)
        {
            return manager.partyEquipment;
        } else {
            // With includeEquipped, a new list is built: the pool first, then each item a member
            // is wearing.
            List<EquipmentManager.EquipmentList> listCopy = new List<EquipmentManager.EquipmentList>();
            foreach( EquipmentManager.EquipmentList e in manager.partyEquipment)
            {
                listCopy.Add(e);
            }

            foreach (Transform child in manager.transform)
            {
                if (child.GetComponent<PartyMember>() != null)
                {
                    if (child.GetComponent<PartyMember>().GetCurrentEquipment() != EquipmentManager.EquipmentList.None)
                    {
                        listCopy.Add(child.GetComponent<PartyMember>().GetCurrentEquipment());
                    }
                }
            }

            return listCopy;
        }
    }

    /// <summary>
    /// Every child, the player included, must have a PartyFollower, or this throws.
    /// </summary>
    public bool ContainsMember(FriendlyEncounterActorInfo.CharacterID id)
    {
        foreach(Transform child in this.transform)
        {
            if (child.GetComponent<PartyFollower>().ID == id)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Child 0 is counted too, so the count includes the player as well as followers whose ID is
    /// not NONE.
    /// </summary>
    public int GetPartyCount()
    {
        int i = 0;

        foreach (Transform child in this.transform)
        {
            if(child.GetComponent<PartyFollower>().ID != FriendlyEncounterActorInfo.CharacterID.NONE)
                i++;
        }

        return i;
    }

    /// <summary>
    /// Only slots 1 and 2 are accepted. Asking for slot 2 while slot 1 is NONE fills slot 1
    /// instead, so followers stay contiguous.
    /// </summary>
    public void SwapPartyMember(int slot, FriendlyEncounterActorInfo.CharacterID charID, bool setToFull = true)
    {
        if (slot > 2 || slot <= 0) {
            print("SLOT INVALID");
            return;
        }

        if(slot == 2 && transform.GetChild(1).GetComponent<PartyFollower>().ID == FriendlyEncounterActorInfo.CharacterID.NONE)
        {
            slot = 1;
        }


        GameObject oldPartyMember;

        if (slot == 1)
        {
            oldPartyMember = transform.GetChild(slot).gameObject;
        }
        else
        {
            // For slot 2 the last child is used, matching how SaveParty reads slot 2.
            oldPartyMember = transform.GetChild(transform.childCount - 1).gameObject;
        }

        GameObject newPartyMember = PartyMemberDictionary.GetPartyMemberInstance(charID);
        newPartyMember.transform.position = oldPartyMember.transform.position;

        //Setup listeners and re-assign them to part members after swapping
        newPartyMember.transform.parent = transform;

        // The new member takes over the old member's links and facing direction, so the follow
        // chain continues without a gap.
        newPartyMember.GetComponent<PartyFollower>().SetNextListener(oldPartyMember.GetComponent<PartyFollower>().GetNextListener());
        newPartyMember.GetComponent<PartyFollower>().SetPreviousListener(oldPartyMember.GetComponent<PartyFollower>().GetPreviousListener());
        newPartyMember.GetComponent<PartyFollower>().SetCurrentDirection(oldPartyMember.GetComponent<PartyFollower>().GetCurrentDirection());


        //Enable the current character in the scene if it exists
        GameObject originalPartyMember = PartyMemberDictionary.GetOriginalPartyMember(oldPartyMember.GetComponent<PartyFollower>().ID);
        // If the departing character has a copy placed in the scene, it is shown, made collidable
        // and respawned so it can be met again.
        if (originalPartyMember != null)
        {
            originalPartyMember.GetComponent<BoxCollider>().enabled = true;
            originalPartyMember.GetComponent<SpriteRenderer>().enabled = true;
            originalPartyMember.GetComponent<Event_JoinParty>().Spawn();
        }


        //Destroy the original party member
        oldPartyMember.transform.SetParent(null);
        // Unparenting first matters because Destroy takes effect later. Without it the old object
        // would still shift the child indices used below.
        Destroy(oldPartyMember.gameObject);


        //Put each party member in the right order
        newPartyMember.transform.SetSiblingIndex(slot);
        // Relinks the chain. For slot 1, the player's previous link and child 2's next link point
        // to the new member. For slot 2, only child 1's previous link changes.
        if (slot == 1)
        {
            transform.GetChild(0).GetComponent<PartyFollower>().SetPreviousListener(newPartyMember.GetComponent<PartyFollower>());
            transform.GetChild(2).GetComponent<PartyFollower>().SetNextListener(newPartyMember.GetComponent<PartyFollower>());

            ZPlayerPrefs.SetInt("PartyMember1", (int)charID);
        }
        else
        {
            transform.GetChild(1).GetComponent<PartyFollower>().SetPreviousListener(newPartyMember.GetComponent<PartyFollower>());

            ZPlayerPrefs.SetInt("PartyMember2", (int)charID);
        }

        if (setToFull)
        {
            newPartyMember.GetComponent<PartyMember>().SetHealth(newPartyMember.GetComponent<PartyMember>().GetMaxHealth(), true);
        }
    }

    /// <summary>
    /// Shows the black bars and unlocks the UI, but does not reopen the party menu.
    /// </summary>
    public static void EnableUI()
    {
        UILocked = false;
        manager.blackBars.gameObject.SetActive(true);
    }
    /// <summary>
    /// Locks the UI and hides both the black bars and the party menu.
    /// </summary>
    public static void DisableUI()
    {
        UILocked = true;
        manager.blackBars.gameObject.SetActive(false);
        manager.partyMenu.gameObject.SetActive(false);
    }

    public void RemovePartyMember(int slot)
    {
        // Removing a member means putting a NONE placeholder in the slot. SaveParty then rewrites
        // both roster keys and the members' health.
        SwapPartyMember(slot, FriendlyEncounterActorInfo.CharacterID.NONE, false);

        SaveParty();
    }
}

/// <summary>
/// Marked serializable so Unity can store it on components and edit it in the inspector. It groups
/// a list of dialogue chains under an id and a region.
/// </summary>
[System.Serializable]
public class PartyMemberConversation
{
    public string id;
    public ConversationRegion.Region region;

    public List<NpcDialougeChain> conversations;
}
