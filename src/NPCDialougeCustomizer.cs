/*
 * Holds several alternative dialogue chains for one NPC, plus item-use dialogues, and chooses
 * which one the NPC component plays. The chosen chain index is saved under the object's name plus
 * "_DialougeID", so UpdateCurrentDialouge's choice persists and NPC.InitiateDialouge rereads it.
 * On Start it makes sure the key exists, fills placeholders in every chain from NPC's shared
 * static values, and pushes the current chain to the NPC through ReplaceDialouge. Using an item
 * picks a matching Usable entry or a random default chain, then starts the NPC's dialogue without
 * letting it restore the saved chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One dialogue sequence that the customizer can hand to NPC.ReplaceDialouge.
/// </summary>
[Serializable]
public class NpcDialougeChain
{
    public string id;
    public List<NPCMessage> dialogue;
    public bool usesPlayerPrefs;
}

public class NPCDialougeCustomizer : MonoBehaviour
{
    [Header("Character Interaction Customization")]
    public int currentDialougeID;
    public List<NpcDialougeChain> dialougeList;


    [Header("Item Interaction Customization")]
    public List<Usable> specificItemInteraction;
    public List<NpcDialougeChain> defaultItemInteractions;
    /// <summary>
    /// Name of the last item passed to InitiateItemInteraction, exposed through getItemBeingUsed.
    /// </summary>
    string itemBeingUsed;
    [SerializeField]
    private bool ignoreLocalize;

    // Use this for initialization
    void Start()
    {

        
        // A missing key is created as 0; otherwise the saved ID replaces the inspector value.
        if (!ZPlayerPrefs.HasKey(gameObject.name + "_DialougeID"))
        {
            ZPlayerPrefs.SetInt(gameObject.name + "_DialougeID", 0);
        }
        else
        {
            currentDialougeID = ZPlayerPrefs.GetInt(gameObject.name + "_DialougeID");
        }

        // Loads NPC's static names even if no NPC has been enabled yet, because ParsePlayerPrefs
        // reads them.
        if (NPC.loadedData == false)
        {
            NPC.LoadData();
        }

        ParsePlayerPrefs();

        SetupDialogue();
    }

    /// <summary>
    /// Replaces placeholders in every chain in place, as NPC.ParsePlayerPrefs does. Item dialogues
    /// read ZPlayerPrefs directly and handle fewer tokens; there [ANIMAL] is lowercased and [GREET]
    /// is not, the reverse of how the chains get them.
    /// </summary>
    void ParsePlayerPrefs()
    {
        foreach (NpcDialougeChain chain in dialougeList)
        {
            foreach (NPCMessage msg in chain.dialogue)
            {
                if (msg.usesPlayerVariable)
                {
                    msg.text = msg.text.Replace("[PLAYER]", NPC.playerName);
                    msg.text = msg.text.Replace("[ANIMAL]", NPC.animal);
                    msg.text = msg.text.Replace("[ANIMAL NAME]", NPC.animalName);
                    msg.text = msg.text.Replace("[THE ANIMAL]", "the " + NPC.animal);
                    msg.text = msg.text.Replace("[GREET]", NPC.greeting);
                    msg.text = msg.text.Replace("[COLOR]", NPC.colorName);
                    msg.text = msg.text.Replace("[BUDDY]", NPC.buddyName);
                    msg.text = msg.text.Replace("[BUDDY_UP]", NPC.buddyName.ToUpper());
                    msg.text = msg.text.Replace("[SEASON]", NPC.season);
                    msg.text = msg.text.Replace("[SONG]", NPC.bimmySong);
                    msg.text = msg.text.Replace("[PLAYER_UP]", NPC.playerName.ToUpper());

                    if (msg.text.Contains("[MAYOR]"))
                    {
                        if (ZPlayerPrefs.HasKey("Player_Friend"))
                        {
                            msg.text = msg.text.Replace("[MAYOR]", NPC.friendName);
                        }
                        else
                        {
                            msg.text = msg.text.Replace("[MAYOR]", "Palchum");
                        }
                    }

                    if (GetComponent<Player2DInventoryItem>() != null)
                    {
                        msg.text = msg.text.Replace("[ITEM]", GetComponent<Player2DInventoryItem>().itemName);
                    }
                }
                // These spelling substitutions apply to every chain message, whether or not it
                // uses player variables.
                msg.text = msg.text.Replace("Dead Grandma", "Dead Gwandma");
                msg.text = msg.text.Replace("Numbley", "Numbly");
            }
        }

        foreach(Usable u in specificItemInteraction)
        {
            foreach (NPCMessage msg in u.interactionDialouge)
            {
                if (msg.usesPlayerVariable)
                {
                    msg.text = msg.text.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));
                    msg.text = msg.text.Replace("[ANIMAL]", ZPlayerPrefs.GetString("Player_Animal").ToLower());
                    msg.text = msg.text.Replace("[GREET]", ZPlayerPrefs.GetString("Player_Greet"));
                    msg.text = msg.text.Replace("[COLOR]", ZPlayerPrefs.GetString("Player_Color"));
                    msg.text = msg.text.Replace("[BUDDY]", ZPlayerPrefs.GetString("Buddy_Name"));
                    msg.text = msg.text.Replace("[SEASON]", ZPlayerPrefs.GetString("Player_Season"));

                    if (GetComponent<Player2DInventoryItem>() != null)
                    {
                        msg.text = msg.text.Replace("[ITEM]", GetComponent<Player2DInventoryItem>().itemName);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Matches item names case-insensitively. The first matching Usable whose condition holds wins:
    /// either it needs no pref, or the saved int equals newID. Otherwise a random default chain is
    /// used; integer Random.Range excludes its upper bound, so any of the Count chains can be
    /// picked.
    /// </summary>
    public void InitiateItemInteraction(string itemName)
    {
        itemBeingUsed = itemName;
        foreach (Usable u in specificItemInteraction)
        {
            if (u.otherObjectName.ToLower().Equals(itemName.ToLower()))
            {
                if (!u.requiresPlayerPref || (u.requiresPlayerPref && ZPlayerPrefs.GetInt(u.playerPref) == u.newID))
                {
                    GetComponent<NPC>().ReplaceDialouge(u.interactionDialouge);
                    // withItem true stops InitiateDialouge from putting the saved chain back over
                    // the item dialogue.
                    GetComponent<NPC>().InitiateDialouge(true);
                    return;
                }
                
            }
        }

        GetComponent<NPC>().ReplaceDialouge(defaultItemInteractions[UnityEngine.Random.Range(0,defaultItemInteractions.Count)].dialogue);
        GetComponent<NPC>().InitiateDialouge(true);


    }

    public void SetupDialogue()
    {
        // Gives the NPC a new list holding the selected chain's message objects.
        GetComponent<NPC>().ReplaceDialouge(dialougeList[currentDialougeID].dialogue);
    }


    public string getItemBeingUsed()
    {
        return itemBeingUsed;
    }
    /// <summary>
    /// Sets the chain in memory and saves it, so the next initiation that loads from save uses it.
    /// </summary>
    public void UpdateCurrentDialouge(int newID)
    {
        currentDialougeID = newID;
        ZPlayerPrefs.SetInt(gameObject.name + "_DialougeID", newID);
    }

    #region Localization


    /// <summary>
    /// Localizes all chains under the object name, collapsing any name containing "Flower Garden"
    /// to that text so every such variant uses one set of entries. Only the first default item
    /// chain is localized, and each specific item is keyed by its other object's name.
    /// </summary>
    private void Localize()
    {
        if (ignoreLocalize)
        {
            return;
        }

        int localizeIndex = 0;
        if (SceneManager.GetActiveScene().buildIndex <= 3)
        {
            localizeIndex = 3;
        }

        string characterVariant = gameObject.name;
        if (characterVariant.Contains("Flower Garden"))
        {
            characterVariant = "Flower Garden";
        }
        LocalizationManager.Localize(ref dialougeList, localizeIndex, characterVariant);
        if(defaultItemInteractions!=null && defaultItemInteractions.Count > 0)
        {
            LocalizationManager.Localize(ref defaultItemInteractions[0].dialogue, localizeIndex, gameObject.name, "Default Item", 0);
        }
        if (specificItemInteraction != null)
        {
            foreach (Usable usable in specificItemInteraction)
            {
                LocalizationManager.Localize(ref usable.interactionDialouge, localizeIndex, gameObject.name, usable.otherObjectName, 0);
            }
        }

        
    }
    


    #endregion
}
