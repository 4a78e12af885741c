/*
 * Keeps the player's item list, shows it as a scrollable column of slot objects and drives it from
 * the keyboard. The list holds item prefabs. UpdateInventory destroys the displayed slots and
 * builds fresh copies under the first child transform, and every add or remove then writes the
 * list to ZPlayerPrefs as comma-separated item IDs. While open, Update freezes the player each
 * frame and moves a selection through the slots, wrapping at both ends and scrolling hidden slots
 * into view. Space opens a three-option submenu whose slots act on the item captured in
 * currentItem.
 */
using System;
using System.Collections.Generic;
using SharpAESCrypt;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.UI;

public class Player2DInventory : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The static save and load methods reach the list through it, so Awake must run
    /// before they are called.
    /// </summary>
    public static Player2DInventory Inventory;
    [SerializeField]
    private float yOffsetAmount;
    private Vector3 localInventorySlotPosition;
    private float currentYOffset;
    /// <summary>
    /// Index among the children of the slot container (child 0 of this transform).
    /// </summary>
    private int currentlySelectedSlot;
    /// <summary>
    /// Index of the highlighted submenu option, kept between 0 and 2 by MoveUp and MoveDown.
    /// </summary>
    private int currentSubMenuSlot;
    [SerializeField]
    private AudioClip openSound;
    [SerializeField]
    private AudioClip closeSound;
    [SerializeField]
    private AudioClip moveSound;
    [SerializeField]
    private AudioClip useSound;
    [SerializeField]
    private AudioSource inventoryAudioSource;
    [SerializeField]
    private GameObject subMenu;
    private GameObject GameObjectToUseWith;
    /// <summary>
    /// Slot component captured by OpenSubMenu; the submenu's Use and Examine act on it after the
    /// inventory has been closed.
    /// </summary>
    public Player2DInventoryItem currentItem;
    public GameObject itemMessageBoxObject;
    /// <summary>
    /// Item prefabs, newest first. The displayed slots are copies built from these.
    /// </summary>
    public List<GameObject> inventoryItems;
    private int itemCount;
    [Header("Default Item Interactions")]
    public List<DefaultInteraction> randomDefaultInteractions;
    public Player2D player;
    /// <summary>
    /// Set true in Awake and cleared one second later by DisableLockStart.
    /// </summary>
    public bool locked;
    private bool opened;
    [SerializeField]
    private GameObject topArrow;
    [SerializeField]
    private GameObject bottomArrow;
    private float curOffsetAmount;
    private bool subMenuOpened;

    void Awake()
    {
        // Unlocks ZPlayerPrefs before anything below reads saved values.
        SecureSaveSetup.Unlock();
        // Assigned before Setup because LoadInventory reaches this instance through the static
        // field.
        Inventory = this;
        locked = true;
        Setup();
        GetComponent<ItemDictionary>().allItems[2].id = ZPlayerPrefs.GetString("Buddy_Name") + "'s Breakfast";
        // The inventory starts hidden. Update, and with it all key handling, runs only while the
        // object is active.
        gameObject.SetActive(false);
        // Keeps locked true for one second after start.
        Invoke("DisableLockStart", 1f);
    }

    void DisableLockStart()
    {
        locked = false;
    }

    public void Setup()
    {
        LoadInventory();
        currentYOffset = 2.15f;
        currentlySelectedSlot = 0;
        currentSubMenuSlot = 0;

        UpdateInventory();
    }

    public void SetInteractableToUseWith(GameObject useWith)
    {
        GameObjectToUseWith = useWith;
    }

    public static void SaveInventory()
    {
        // Does nothing while GameController_2D.canSave is false, so changes made then stay only in
        // memory until a later save.
        if (GameController_2D.canSave)
        {
            string socialFoldersString = string.Empty;
            foreach (GameObject gameObj in Inventory.inventoryItems)
            {
                // Each item contributes its enum value and a comma, so items with IDs 3 and 7 give
                // "3,7," with a trailing comma.
                socialFoldersString += ((int)gameObj.GetComponent<Player2DInventoryItem>().itemID) + ",";
            }
            ZPlayerPrefs.SetString("Inventory2D", socialFoldersString);
        }
    }

    public static void LoadInventory()
    {
        // Without a saved key the list keeps whatever it already holds.
        if (ZPlayerPrefs.HasKey("Inventory2D"))
        {
            Inventory.clearInventory();
            // The saved string is read once here, so the saves triggered by each AddInventoryItem
            // below do not affect this loop.
            string[] inventoryStrings = ZPlayerPrefs.GetString("Inventory2D").Split(',');
            foreach (string invItemID in inventoryStrings)
            {
                // Skips blank entries, such as the empty one after the trailing comma.
                if (invItemID.Trim().Length > 0)
                {
                    int inventID = -1;
                    int.TryParse(invItemID, out inventID);
                    if (inventID == -1)
                        continue;

                    // AddInventoryItem inserts at the front, so "3,7," loads as [7, 3]. Each call
                    // also rebuilds the display and saves.
                    Inventory.AddInventoryItem(Inventory.GetComponent<ItemDictionary>().GetItem((ItemDictionary.item)inventID));
                }
            }
        }
    }

    private void clearInventory()
    {
        // Removes one entry at a time and rebuilds the display after each removal.
        while (inventoryItems.Count > 0)
        {
            inventoryItems.RemoveAt(0);
            UpdateInventory();
        }
    }

    public bool containsItem(ItemDictionary.item item)
    {
        foreach (GameObject obj in inventoryItems)
        {
            if (obj.GetComponent<Player2DInventoryItem>().itemID == item)
                return true;
        }
        return false;
    }

    public bool containsItem(string name)
    {
        foreach (GameObject obj in inventoryItems)
        {
            // Compares GameObject names ignoring case, not the itemName field.
            if (obj.name.ToLower().Equals(name.ToLower()))
                return true;
        }
        return false;
    }

    public GameObject GetInteractableToUseWith()
    {
        // Returns null both when no target was set and when the stored one is inactive in the
        // hierarchy.
        if (GameObjectToUseWith == null || !GameObjectToUseWith.activeInHierarchy)
        {
            return null;
        }
        return GameObjectToUseWith;
    }

    void Update()
    {
        if (opened)
        {
            // Called every frame while open to keep the player frozen. Close clears opened before
            // it unfreezes.
            Player2D.player.FreezePlayer(null);

        }

        inventoryAudioSource.volume = SoundVolumeManager.UIVolume;
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            // Pressing up on the first slot wraps to the last one. While the submenu is open,
            // MoveUp moves through the submenu instead.
            if (currentlySelectedSlot == 0 && !subMenuOpened)
            {
                JumpToBottom();
            }
            else
            {
                MoveUp();
            }
        }
        else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            // Pressing down on the last slot wraps to the first, mirroring the up key.
            if (currentlySelectedSlot == transform.GetChild(0).childCount - 1 && !subMenuOpened)
            {
                JumpToTop();
            }
            else
            {
                MoveDown();
            }
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            // The first press of Space opens the submenu for the selected item; a second press
            // runs the highlighted option.
            if (!subMenu.activeInHierarchy)
            {
                OpenSubMenu();
            }
            else
            {
                subMenu.transform.GetChild(currentSubMenuSlot).GetComponent<Player2DSubInventorySlot>().PerformAction();
            }
        }
    }

    private void UpdateArrows()
    {
        // The top arrow shows while the first slot is hidden, meaning the list has scrolled away
        // from its top; the bottom arrow tracks the last slot the same way. Both lookups need the
        // container to have at least one child.
        if (!transform.GetChild(0).GetChild(0).gameObject.activeSelf)
        {
            topArrow.SetActive(true);
        }
        else
        {
            topArrow.SetActive(false);
        }

        if (!transform.GetChild(0).GetChild(transform.GetChild(0).childCount - 1).gameObject.activeSelf)
        {
            bottomArrow.SetActive(true);
        }
        else
        {
            bottomArrow.SetActive(false);
        }
    }

    private void UpdateInventory()
    {
        // Object.Destroy takes effect at the end of the frame, so until then the old slots still
        // count as children of the container.
        foreach (Transform child in transform.GetChild(0))
        {
            Destroy(child.gameObject);
        }
        itemCount = 0;
        currentlySelectedSlot = 0;
        currentYOffset = 2.15f;
        foreach (GameObject obj in inventoryItems)
        {
            // Slots stack from local y 2.15 in steps of yOffsetAmount: for a step s, slot n sits
            // at 2.15 + n*s.
            localInventorySlotPosition = new Vector3(-1, currentYOffset, 1);
            // Instantiates a copy of the prefab, so the changes below touch the displayed slot and
            // not the entry in inventoryItems.
            GameObject item = Instantiate<GameObject>(obj, transform.GetChild(0));
            item.transform.localPosition = localInventorySlotPosition;

            //Hard-coded change based on buddy name.
            if (item.GetComponent<Player2DInventoryItem>().itemName == "Breakfast")
            {
                item.name = ZPlayerPrefs.GetString("Buddy_Name") + "'s Breakfast";
                item.GetComponent<Player2DInventoryItem>().itemName = ZPlayerPrefs.GetString("Buddy_Name") + "'s Breakfast";
            }

            if (itemCount == 0)
            {
                item.GetComponent<Player2DInventoryItem>().Select();
            }
            item.GetComponent<Player2DInventoryItem>().inventoryOrderID = itemCount;
            itemCount++;
            currentYOffset += yOffsetAmount;

            // itemCount has already been incremented, so the twelfth slot and later ones (order
            // IDs 11 and up) start hidden and are revealed by scrolling.
            if (itemCount > 11)
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    public void AddInventoryItem(GameObject newItem)
    {
        // New items go to the top of the list and become the first slot.
        inventoryItems.Insert(0, newItem);
        UpdateInventory();
        SaveInventory();
    }

    public void RemoveInventoryItem(int itemOrderID)
    {
        // itemOrderID indexes inventoryItems, and an out-of-range value makes RemoveAt throw.
        inventoryItems.RemoveAt(itemOrderID);
        UpdateInventory();
        SaveInventory();
    }

    public void RemoveInventoryItem(string itemName)
    {
        // Maps any two-word "<name> breakfast" other than "Spoiled Breakfast" to "Breakfast". For
        // example, "X's Breakfast" becomes "Breakfast", which is then compared with the itemName
        // of the entries in inventoryItems rather than with the renamed displayed copies.
        if (itemName.Split().Length > 1 && itemName.Split()[1].ToLower() == "breakfast" && itemName.Split()[0].ToLower() != "spoiled")
        {
            itemName = "Breakfast";
        }

        int itemOrderID = 0;
        bool found = false;

        print("ATTEMPTING TO REMOVED [" + itemName + " ] ");

        // Only the first entry whose itemName matches, ignoring case, is removed.
        foreach (GameObject obj in inventoryItems)
        {
            if (obj.GetComponent<Player2DInventoryItem>().itemName.ToLower().Equals(itemName.ToLower()))
            {
                found = true;
                break;
            }
            itemOrderID += 1;
        }

        if (found)
        {
            inventoryItems.RemoveAt(itemOrderID);
            UpdateInventory();
        }
        // Saves even when nothing matched.
        SaveInventory();
    }

    public void Open()
    {
        inventoryAudioSource.volume = SoundVolumeManager.UIVolume;
        opened = true;

        // Resets any scrolling left over from the previous session before the existing slots are
        // laid out again.
        transform.GetChild(0).localPosition = new Vector3(0.02f, 0.04f, 0);

        itemCount = 0;
        currentlySelectedSlot = 0;
        currentYOffset = 2.15f;
        // Repositions the slots already built instead of rebuilding them. Every slot is
        // reactivated, then those past the eleventh are hidden again.
        foreach (Transform child in transform.GetChild(0))
        {
            localInventorySlotPosition = new Vector3(-1, currentYOffset, 1);
            child.transform.localPosition = localInventorySlotPosition;
            if (itemCount == 0)
            {
                child.GetComponent<Player2DInventoryItem>().Select();
            }
            child.GetComponent<Player2DInventoryItem>().inventoryOrderID = itemCount;
            itemCount++;
            currentYOffset += yOffsetAmount;

            child.gameObject.SetActive(true);
            if (itemCount > 11)
            {
                child.gameObject.SetActive(false);
            }

        }
        // Expects at least one item, since both the list lookup here and the child lookup below
        // use position 0.
        inventoryItems[currentlySelectedSlot].GetComponent<Player2DInventoryItem>().Deselect();
        currentlySelectedSlot = 0;
        transform.GetChild(0).GetChild(currentlySelectedSlot).GetComponent<Player2DInventoryItem>().Select();

        inventoryAudioSource.PlayOneShot(openSound);
        UpdateArrows();
    }

    public void Close(bool unfreeze = true)
    {
        if (opened)
        {
            opened = false;
            // CloseSubMenu plays the close sound itself, so only one of the two paths plays it.
            if (subMenuOpened)
            {
                CloseSubMenu();
            }
            else
            {
                inventoryAudioSource.PlayOneShot(closeSound);
            }
            subMenu.SetActive(false);
            transform.GetChild(0).GetChild(currentlySelectedSlot).GetComponent<Player2DInventoryItem>().Deselect();
            currentlySelectedSlot = 0;
            // Leaves slot 0 selected so that the next Open starts from the top.
            transform.GetChild(0).GetChild(currentlySelectedSlot).GetComponent<Player2DInventoryItem>().Select();

            gameObject.SetActive(false);
            // Submenu actions pass false so the player stays frozen for the dialogue they start.
            if (unfreeze)
            {
                Player2D.player.UnfreezePlayer();
            }
        }
    }

    private void JumpToTop()
    {
        // Calls MoveUp silently childCount - 1 times, which is enough to reach slot 0 from any
        // slot and scrolls as it goes; one move sound plays at the end. With 5 slots, 4 calls take
        // slot 4 to slot 0.
        for (int i = 0; i < transform.GetChild(0).childCount - 1; ++i)
        {
            MoveUp(true);
        }
        inventoryAudioSource.PlayOneShot(moveSound);
    }

    private void JumpToBottom()
    {
        // Mirror of JumpToTop: MoveDown runs silently childCount - 1 times to reach the last slot.
        for (int i = 0; i < transform.GetChild(0).childCount - 1; ++i)
        {
            MoveDown(true);
        }
        inventoryAudioSource.PlayOneShot(moveSound);
    }

    private void MoveUp(bool ignoreSound = false)
    {
        if (!subMenu.activeInHierarchy)
        {
            if (!ignoreSound)
            {
                inventoryAudioSource.PlayOneShot(moveSound);
            }

            // The current slot is deselected first and the new one selected afterwards. The index
            // stays at 0 when it is already there.
            transform.GetChild(0).GetChild(currentlySelectedSlot).GetComponent<Player2DInventoryItem>().Deselect();

            if (currentlySelectedSlot > 0)
            {
                currentlySelectedSlot -= 1;
            }

            // If the newly selected slot is hidden, every slot shifts 0.41 world units, and any
            // slot whose local y falls outside -1.96 to 2.16 is hidden. The selected slot is then
            // shown.
            if (!transform.GetChild(0).GetChild(currentlySelectedSlot).gameObject.activeInHierarchy)
            {
                foreach (Transform child in transform.GetChild(0))
                {
                    child.transform.position -= new Vector3(0, 0.41f, 0);
                    curOffsetAmount -= 0.41f;

                    if (child.localPosition.y > 2.16f || child.localPosition.y < (-3.19f + 1.23f))
                    {
                        child.gameObject.SetActive(false);
                    }
                }

                transform.GetChild(0).GetChild(currentlySelectedSlot).gameObject.SetActive(true);
            }
            transform.GetChild(0).GetChild(currentlySelectedSlot).GetComponent<Player2DInventoryItem>().Select();

            UpdateArrows();
        }
        else if (currentSubMenuSlot > 0)
        {
            inventoryAudioSource.PlayOneShot(moveSound);
            subMenu.transform.GetChild(currentSubMenuSlot).GetComponent<Player2DSubInventorySlot>().Deselect();
            currentSubMenuSlot -= 1;
            subMenu.transform.GetChild(currentSubMenuSlot).GetComponent<Player2DSubInventorySlot>().Select();
        }
    }

    private void MoveDown(bool ignoreSound = false)
    {
        if (!subMenu.activeInHierarchy)
        {
            if (!ignoreSound)
            {
                inventoryAudioSource.PlayOneShot(moveSound);
            }
            transform.GetChild(0).GetChild(currentlySelectedSlot).GetComponent<Player2DInventoryItem>().Deselect();

            if (currentlySelectedSlot < transform.GetChild(0).childCount - 1)
            {
                currentlySelectedSlot += 1;
            }

            if (!transform.GetChild(0).GetChild(currentlySelectedSlot).gameObject.activeInHierarchy)
            {
                foreach (Transform child in transform.GetChild(0))
                {
                    child.transform.position += new Vector3(0, 0.41f, 0);
                    curOffsetAmount += 0.41f;

                    if (child.localPosition.y > 2.16f || child.localPosition.y < (-3.19f + 1.23f))
                    {
                        child.gameObject.SetActive(false);
                    }
                }

                transform.GetChild(0).GetChild(currentlySelectedSlot).gameObject.SetActive(true);
            }
            transform.GetChild(0).GetChild(currentlySelectedSlot).GetComponent<Player2DInventoryItem>().Select();

            UpdateArrows();
        }
        else if (currentSubMenuSlot < 2)
        {
            inventoryAudioSource.PlayOneShot(moveSound);
            subMenu.transform.GetChild(currentSubMenuSlot).GetComponent<Player2DSubInventorySlot>().Deselect();
            currentSubMenuSlot += 1;
            subMenu.transform.GetChild(currentSubMenuSlot).GetComponent<Player2DSubInventorySlot>().Select();
        }
    }

    public void OpenSubMenu()
    {
        subMenuOpened = true;
        // Captures the displayed slot so that submenu actions still use it after Close resets the
        // selection.
        currentItem = transform.GetChild(0).GetChild(currentlySelectedSlot).GetComponent<Player2DInventoryItem>();
        currentSubMenuSlot = 0;
        inventoryItems[currentlySelectedSlot].GetComponent<Player2DInventoryItem>().Deselect();
        subMenu.SetActive(true);
        subMenu.transform.GetChild(currentSubMenuSlot).GetComponent<Player2DSubInventorySlot>().Select();
        inventoryAudioSource.PlayOneShot(openSound);
    }
    public void CloseSubMenu()
    {
        subMenuOpened = false;
        subMenu.transform.GetChild(currentSubMenuSlot).GetComponent<Player2DSubInventorySlot>().Deselect();
        subMenu.SetActive(false);
        inventoryAudioSource.PlayOneShot(closeSound);
        inventoryItems[currentlySelectedSlot].GetComponent<Player2DInventoryItem>().Select();
    }

    void Localize()
    {
        // Fills each default interaction's dialogue from the "Random Interactions" table, using
        // the keys "Random Interaction 0", "Random Interaction 1" and so on by list position.
        for (int i = 0; i < randomDefaultInteractions.Count; ++i)
            LocalizationManager.Localize(ref randomDefaultInteractions[i].npcDialouge, 3, "Random Interactions", "Random Interaction " + i.ToString(), 0);
    }
}

/// <summary>
/// Pairs a name with dialogue for using an item. In an item's usableDialouges, otherObjectName is
/// the target object's name; in a target's NPCDialougeCustomizer.specificItemInteraction, it is
/// compared with the item's name.
/// </summary>
[System.Serializable]
public class Usable
{
    public string otherObjectName;
    public List<NPCMessage> interactionDialouge;
    public bool requiresPlayerPref;
    public string playerPref;
    public int newID;
}
