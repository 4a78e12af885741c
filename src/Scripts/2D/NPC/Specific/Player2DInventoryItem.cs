/*
 * Shows one inventory item as a TextMesh label and runs its dialogue through the NPC component on
 * the same object. The label gets a ">" marker when selected. A name longer than 12 characters
 * shows a 12-character window, and while the item is selected Update slides that window one letter
 * every 0.25 seconds. useItem first lets a usable target with an NPCDialougeCustomizer handle the
 * item. Otherwise it takes a matching Usable from this item, then a random default interaction
 * with its [ITEM] and [OBJECT] placeholders filled, and finally the dialogue for using the item on
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Player2DInventoryItem : MonoBehaviour
{
    private bool isSelected;
    [SerializeField]
    private TextMesh textMesh;

    [Header("Item Customization")]
    public string itemName;
    public string localizedItemName;
    public string the_localizedItemName;
	private NPC myNPC;

    [Header("Item Examine Output")]
    public List<NPCMessage> examineDialouge;
    [Header("Item Use Output")]
    public List<Usable> usableDialouges;
    [Header("Item Use Output (No Object)")]
    public List<NPCMessage> usableDialougeNoObject;
    private Player2DInventory myInventory;
    /// <summary>
    /// Enum value the inventory writes into its save string.
    /// </summary>
    public ItemDictionary.item itemID;
    /// <summary>
    /// Position in the displayed list, set by the inventory each time the slots are laid out.
    /// </summary>
    public int inventoryOrderID;
    private bool setup;
    /// <summary>
    /// Start index of the 12-character window shown for long names.
    /// </summary>
    private int currentFirstLetter;
    private bool pannable;
    private bool keepingFrozen;
    /// <summary>
    /// Seconds left before the window advances by one letter.
    /// </summary>
    private float panTime = 0.25f;
    private bool localized;
    public enum Type { Examine, Use, Use_Self }
    /// <summary>
    /// Item names that get no leading "the " in filled-in messages, compared ignoring case. Awake
    /// replaces the empty entry at index 8 with the stored buddy name.
    /// </summary>
    private string[] removeTheTerms = new string[] { "Ja", "Sa", "Toot", "Grin", "Lloyd", "Tortley", "Cauldron", "Morton", string.Empty, "Skewer", "The Sword", "Phoney" };

    void Awake()
    {
        myNPC = GetComponent<NPC>();
        textMesh.text = " " + itemName;

        if (!localized)
            localizedItemName = itemName;

        // The slot sits under the slot container, which sits under the inventory, hence two
        // parents up. Item messages are shown in the inventory's message box.
        myInventory = transform.parent.parent.GetComponent<Player2DInventory>();
        myNPC.MessageBoxObject = myInventory.itemMessageBoxObject;

        removeTheTerms[8] = ZPlayerPrefs.GetString("Buddy_Name");

        if (transform.parent != null)
        {
            Setup();
        }
    }

    public void Setup()
    {
        // Draws the label above other sprites.
        textMesh.GetComponent<Renderer>().sortingOrder = 100;

        //Hard-coded change based on buddy name.
        if (itemName.ToLower() == "breakfast")
            itemName = ZPlayerPrefs.GetString("Buddy_Name") + "'s Breakfast";

        localizedItemName = itemName;

        // A long name starts by showing its first 12 characters, and Select and Update take over
        // the scrolling from there.
        if (localizedItemName.Length > 12)
        {
            pannable = true;
            currentFirstLetter = 0;
            textMesh.text = " " + itemName.Substring(0, 12);
            panTime = 0.25f;
        }
        else
        {
            textMesh.text = " " + itemName;
        }

        setup = true;
    }

    public void useItem()
    {
        GameObject gameObjecToUseWith = myInventory.GetInteractableToUseWith();
        // The target handles the item itself only if it has an NPCDialougeCustomizer and its NPC
        // is not locked.
        if (gameObjecToUseWith != null && gameObjecToUseWith.GetComponent<NPCDialougeCustomizer>() != null && !gameObjecToUseWith.GetComponent<NPC>().locked)
        {
            if (gameObjecToUseWith.GetComponent<NPC>().ignoreFreeze)
            {
                Player2D.player.UnfreezePlayer();
            }

            bool hasInteraction = false;
            foreach (Usable use in gameObjecToUseWith.GetComponent<NPCDialougeCustomizer>().specificItemInteraction)
            {
                if (use.otherObjectName.ToLower().Equals(itemName.ToLower()))
                {
                    hasInteraction = true;
                }
            }
            // Any default interaction on the target counts, even without an entry for this item.
            if (gameObjecToUseWith.GetComponent<NPCDialougeCustomizer>().defaultItemInteractions.Count > 0)
            {
                hasInteraction = true;
            }
            // For the object named Phoney while its stored dialogue ID equals 7, the target's own
            // handling is skipped and the item's dialogue is used instead.
            if (gameObjecToUseWith.name == "Phoney" && ZPlayerPrefs.GetInt("Phoney_DialougeID") == 7)
                hasInteraction = false;

            if (hasInteraction)
            {
                gameObjecToUseWith.GetComponent<NPCDialougeCustomizer>().InitiateItemInteraction(itemName);
                return;
            }
        }

        // Falls back to a default interaction when the item has nothing for the current target or
        // blocking object.
        List<NPCMessage> itemDialouge = GetItemToNPCDialouge();
        if (itemDialouge != null)
        {
            myNPC.ReplaceDialouge(itemDialouge);
        }
        else
        {
            myNPC.ReplaceDialouge(FetchDefaultDialouge());
        }

        myNPC.ParsePlayerPrefs();
        myNPC.InitiateDialouge(false, true);
    }

    public void examineItem()
    {
        myNPC.ReplaceDialouge(examineDialouge);
        myNPC.ParsePlayerPrefs();
        myNPC.InitiateDialouge(false, true);
    }

    public void SetItem(string name)
    {
        itemName = name;
        Deselect();
    }

    /// <summary>
    /// Only the Examine and Use_Self lists are edited; Type.Use changes nothing. dialogueNumber
    /// must be a valid index into the chosen list.
    /// </summary>
    public void ReplaceDialouge(Type t, int dialogueNumber, string newText)
    {
        switch (t)
        {
            case Type.Examine:
                {
                    examineDialouge[dialogueNumber].text = newText;
                    break;
                }
            case Type.Use_Self:
                {
                    usableDialougeNoObject[dialogueNumber].text = newText;
                    break;
                }
        }
    }

    public void Select()
    {
        Localize();
        isSelected = true;
        // Selecting an item restarts its scroll from the first letter.
        if (localizedItemName.Length > 12)
        {
            pannable = true;
            currentFirstLetter = 0;
            textMesh.text = ">" + localizedItemName.Substring(0, 12);
            panTime = 0.25f;
        }
        else
        {
            textMesh.text = ">" + localizedItemName;
        }
    }

    void Update()
    {
        if (pannable)
        {
            if (isSelected)
            {
                panTime -= Time.deltaTime;
                // Example with a 15-letter name: the window starts at 0, 1, 2 and 3 for 0.25
                // seconds each. At 4, 4 + 12 exceeds 15, so it wraps back to 0.
                textMesh.text = ">" + localizedItemName.Substring(currentFirstLetter, 12);
                if (panTime <= 0)
                {
                    currentFirstLetter += 1;
                    if (currentFirstLetter + 12 > localizedItemName.Length)
                    {
                        currentFirstLetter = 0;
                    }
                    panTime = 0.25f;
                }
            }
            else
            {
                currentFirstLetter = 0;
                textMesh.text = " " + localizedItemName.Substring(0, 12);
                panTime = 0.25f;
            }
        }
    }

    public void Deselect()
    {
        Localize();
        isSelected = false;
        if (localizedItemName.Length > 12)
        {
            textMesh.text = " " + localizedItemName.Substring(0, 12);
        }
        else
        {
            textMesh.text = " " + localizedItemName;
        }
    }

    private List<NPCMessage> FetchDefaultDialouge()
    {
        List<NPCMessage> npcDialouge = new List<NPCMessage>();
        // Random.Range with integers excludes its upper bound, so the last entry is never picked.
        // The chosen entry is then swapped into that last place, which keeps the same interaction
        // from being drawn twice in a row.
        int randomIndex = UnityEngine.Random.Range(0, myInventory.randomDefaultInteractions.Count - 1);
        foreach (NPCMessage dialouge in myInventory.randomDefaultInteractions[randomIndex].npcDialouge)
        {
            // Messages are copied so that filling in placeholders below leaves the shared pool
            // untouched.
            NPCMessage message = new NPCMessage();
            message.text = dialouge.text;
            message.isObject = dialouge.isObject;
            message.readSpeed = dialouge.readSpeed;
            message.isEmpty = dialouge.isEmpty;
            message.isBuddy = dialouge.isBuddy;
            message.eventToPerform = dialouge.eventToPerform;

            npcDialouge.Add(message);
        }

        DefaultInteraction swap = myInventory.randomDefaultInteractions[myInventory.randomDefaultInteractions.Count - 1];
        myInventory.randomDefaultInteractions[myInventory.randomDefaultInteractions.Count - 1] = myInventory.randomDefaultInteractions[randomIndex];
        myInventory.randomDefaultInteractions[randomIndex] = swap;

        // Shovel, any breakfast and lantern always use their own no-object dialogue, and the
        // copies built above are dropped.
        if (itemName.ToLower() == "shovel" || itemName.ToLower().Contains("breakfast") || itemName.ToLower() == "lantern")
        {
            npcDialouge = usableDialougeNoObject;
        }
        else if (myInventory.GetInteractableToUseWith() != null)
        {
            foreach (NPCMessage message in npcDialouge)
            {
                // The object name starts from Player2D.blockingObject, which must not be null
                // here. A name containing "[" loses its last whitespace-separated word, so "crate
                // [2]" becomes "crate".
                string name = Player2D.blockingObject.name.ToLower();
                if (name.Contains("flower garden")) name = "flower garden";
                if (name.Contains("["))
                {
                    string[] names = name.Split();
                    name = string.Empty;
                    for (int i = 0; i < names.Length - 1; ++i)
                    {
                        name += names[i];
                        if (i != names.Length - 2) name += " ";
                    }
                }

                // This replaces the item's stored itemName, not only the text of this message.
                if (itemName.Contains("tonic")) itemName = "Toot's Tonic";

                // For targets whose NPC localization type is 0, the name comes from the localized
                // "Name" entry or else from the object's own name, and "the " is added when
                // missing.
                if (myInventory.GetInteractableToUseWith().GetComponent<NPC>() != null && (int)myInventory.GetInteractableToUseWith().GetComponent<NPC>().GetLocalizationType() == 0)
                {
                    if (myInventory.GetInteractableToUseWith().GetComponent<NPCDialougeCustomizer>() != null)
                    {
                        if (LocalizationManager.GetTextList(3, myInventory.GetInteractableToUseWith().name, "Name", 0) != null)
                            name = "the " + LocalizationManager.GetTextList(3, myInventory.GetInteractableToUseWith().name, "Name", 0)[0].ToLower();
                        else
                            name = myInventory.GetInteractableToUseWith().name;
                    }
                    else
                        name = myInventory.GetInteractableToUseWith().GetComponent<NPC>().gameObject.name;

                    if (!name.ToLower().Contains("the"))
                        name = "the " + name.ToLower();

                }
                if (name.Contains("phoney")) name = "Phoney";

                // Items named in removeTheTerms keep their name as it is; other items become "the
                // " plus the lowercased name.
                bool removeTheTerm = false;
                foreach (string s in removeTheTerms)
                {
                    if (s.ToLower() == itemName.ToLower())
                    {
                        removeTheTerm = true;
                        break;
                    }
                }

                string nameOfItem = itemName;

                if (!removeTheTerm)
                    nameOfItem = "the " + itemName.ToLower();

                if (name.ToLower() == "dog")
                {
                    name = "the " + NPC.animal;
                }
                message.text = message.text.Replace("[ITEM]", nameOfItem).Replace("[OBJECT]", name);

            }
        }
        else if (Player2D.blockingObject != null && Player2D.blockingObject.activeInHierarchy)
        {
            foreach (NPCMessage message in npcDialouge)
            {

                string name = Player2D.blockingObject.gameObject.name.ToLower();
                // Without a target, the blocking object's name is looked up in the "World Objects"
                // table, and the raw lowercased name is kept when there is no entry.
                List<string> textList = LocalizationManager.GetTextList(3, "World Objects", name.ToLower(), 0);
                if (textList != null)
                {
                    name = textList[0];
                }

                if (name.ToLower() == "dog")
                {
                    name = "the " + NPC.animal;
                }
                if (name.Contains("phoney")) name = "Phoney";

                bool removeTheTerm = false;
                foreach (string s in removeTheTerms)
                {
                    if (s.ToLower() == itemName.ToLower())
                    {
                        removeTheTerm = true;
                        break;
                    }
                }

                string nameOfItem = itemName;

                if (!removeTheTerm)
                    nameOfItem = "the " + itemName.ToLower();

                message.text = message.text.Replace("[ITEM]", nameOfItem).Replace("[OBJECT]", name);
            }
        }
        else
        {
            npcDialouge = usableDialougeNoObject;
        }

        return npcDialouge;
    }

    private string firstCharToUpper(string n)
    {
        // Throws on an empty string, since it reads the first character.
        return n[0].ToString().ToUpper() + n.Substring(1, n.Length - 1);
    }

    private List<NPCMessage> GetItemToNPCDialouge()
    {
        // Returns the matching Usable's own list, not a copy. The Phoney check mirrors the one in
        // useItem.
        if (myInventory.GetInteractableToUseWith() != null)
        {
            if (myInventory.GetInteractableToUseWith().name != "Phoney" || (myInventory.GetInteractableToUseWith().name == "Phoney" && ZPlayerPrefs.GetInt("Phoney_DialougeID") != 7))
            {
                foreach (Usable usable in usableDialouges)
                {
                    if (usable.otherObjectName.ToLower().Equals(myInventory.GetInteractableToUseWith().name.ToLower()))
                    {
                        return usable.interactionDialouge;
                    }
                }
            }
        }


        // With no matching Usable but an active blocking object, a filled-in default interaction
        // is returned. Otherwise it returns null, and useItem then calls FetchDefaultDialouge
        // itself.
        if (Player2D.blockingObject != null && Player2D.blockingObject.activeInHierarchy)
        {
            return FetchDefaultDialouge();
        }

        return null;

    }
    void Localize()
    {

    }
	
	public string GetLocalizedName()
	{
		// Looks up "<itemName> Name" in the "Inventory Items" table, strips "the " and puts the
		// buddy name in place of [BUDDY].
		string newName = LocalizationManager.GetTextList(3, "Inventory Items", this.itemName + " Name", 0)[0].Replace("the ", string.Empty);
    newName = newName.Replace("[BUDDY]", ZPlayerPrefs.GetString("Buddy_Name"));
		return newName;
	}
}
