/*
 * Holds one party member's health, shield, equipment and modifiers, and saves each to ZPlayerPrefs
 * under keys built from the object's sibling index, so the member's position among its siblings
 * decides which saved data it gets. Start loads equipment before health, because the maximum
 * health depends on the equipped item. Health changes go through SetHealth or AddHealth, which
 * save the value and set the sprite interpolator to health over maximum. Start copies that value
 * to the NPC portrait and any extra portraits. Talk and SayThankYou fill the attached NPC's
 * dialogue and start it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyMember : MonoBehaviour
{
    [SerializeField]
    private string titleName;
    [SerializeField]
    private Sprite healthySprite;
    [SerializeField]
    private Sprite hurtSprite;
    [SerializeField]
    private Sprite dyingSprite;
    [SerializeField]
    private EquipmentManager.EquipmentList currentEquipment;
    [SerializeField]
    private int maxHealth;
    [SerializeField]
    private int currentHealth;
    /// <summary>
    /// SetShield keeps this within 0 to GetMaxHealth().
    /// </summary>
    private int currentShield = 0;
    /// <summary>
    /// Created in Start; RemoveModifier, HasModifier and SaveModifiers read it, so they rely on
    /// Start having run.
    /// </summary>
    private List<Modifier> appliedMods;

    [SerializeField]
    public List<PartyMemberConversation> conversations;
    [SerializeField]
    public CharacterSpriteInterpolater charInterpolater;
    [SerializeField]
    private GameObject[] additionalPortraits;


    [SerializeField]
    public List<NPCMessage> ComplimentThankYou;
    [SerializeField]
    public List<NPCMessage> RecoveryThankYou;
    [SerializeField]
    public List<NpcDialougeChain> AngryResponses;

    // Start is called before the first frame update
    void Start()
    {
        appliedMods = new List<Modifier>();
        // The object named friendo, in any letter case, gets no interpolator from this check.
        // SetHealth repeats the same check because OnEnable, which runs before Start, can call it
        // first.
        if(charInterpolater == null && gameObject.name.ToLower() != "friendo")
        {
            gameObject.AddComponent<CharacterSpriteInterpolater>();
            gameObject.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1.0f);
            charInterpolater = GetComponent<CharacterSpriteInterpolater>();
        }
        // Equipment loads first because GetMaxHealth adds a bonus for some items, and LoadHealth
        // clamps and divides by that maximum.
        LoadEquipment();
        LoadHealth();
        LoadModifiers();


        // Each portrait interpolator starts at 0, then takes this member's current interpolation,
        // with copyFrom pointing back at this object's interpolator.
        if (GetComponent<NPC>() != null && GetComponent<NPC>().getPortrait() != null)
            {
                GameObject go = GetComponent<NPC>().getPortrait();
                if (go.GetComponent<CharacterSpriteInterpolater>() == null){
                    go.gameObject.AddComponent<CharacterSpriteInterpolater>();
                }
                CharacterSpriteInterpolater cs = go.GetComponent<CharacterSpriteInterpolater>();
                cs.SetStartInterpolation(0.0f);
                cs.copyFrom = GetComponent<CharacterSpriteInterpolater>();
                cs.SetInterpolation(GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
                cs.UpdateSprite();

                // Extra portraits get the same setup as the main NPC portrait.
                if(additionalPortraits != null)
                {
                    foreach(GameObject go2 in additionalPortraits){
                        if (go2.GetComponent<CharacterSpriteInterpolater>() == null){
                            go2.gameObject.AddComponent<CharacterSpriteInterpolater>();
                        }
                        CharacterSpriteInterpolater cs2 = go2.GetComponent<CharacterSpriteInterpolater>();
                        cs2.SetStartInterpolation(0.0f);
                        cs2.copyFrom = GetComponent<CharacterSpriteInterpolater>();
                        cs2.SetInterpolation(GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
                        cs2.UpdateSprite();
                    }
                }
            }


        // Flags every thank-you and angry message with usesPlayerVariable before Talk or
        // SayThankYou can show them.
        foreach(NPCMessage message in ComplimentThankYou)
        {
            message.usesPlayerVariable = true;
        }
        foreach(NPCMessage message in RecoveryThankYou)
        {
            message.usesPlayerVariable = true;
        }
        foreach(NpcDialougeChain chain in AngryResponses)
        {
            foreach(NPCMessage message in chain.dialogue)
            {
                message.usesPlayerVariable = true;
            }
        }
    }

    /// <summary>
    /// Reads the saved equipment name for this sibling index, lowercases it and maps it back
    /// through EquipmentManager. With no saved key, the serialized equipment stays. Equip and
    /// UnEquipCurrent write this key.
    /// </summary>
    private void LoadEquipment()
    {
        if(ZPlayerPrefs.HasKey("PartyMemberEquip" + transform.GetSiblingIndex().ToString()))
        {
            string loadEquip = ZPlayerPrefs.GetString("PartyMemberEquip" + transform.GetSiblingIndex().ToString());
            currentEquipment = EquipmentManager.GetEquipmentByName(loadEquip.ToLower());
        }
    }

    /// <summary>
    /// Each time the object is enabled, any member except the first sibling that is at zero health
    /// is set back to 20, and SetHealth clamps that to the maximum. On the first enable this runs
    /// before Start, so currentHealth still holds the serialized value.
    /// </summary>
    private void OnEnable()
    {
        if(transform.GetSiblingIndex() != 0 && currentHealth <= 0)
        {
            SetHealth(20);
        }
    }


    /// <summary>
    /// The key is the sibling index plus "_cooldown", e.g. "2_cooldown" for the third sibling, with
    /// no prefix, unlike the other keys here.
    /// </summary>
    public void ResetCooldowns()
    {
        ZPlayerPrefs.SetInt(transform.GetSiblingIndex().ToString() + "_cooldown", 0);
    }
    /// <summary>
    /// Splits the saved comma list and casts each number to a MODIFIER. A piece that fails to parse
    /// becomes 0, because TryParse sets its output to 0 on failure. Each value is added with save
    /// set to false, so loading does not write the key again.
    /// </summary>
    private void LoadModifiers()
    {
        if(ZPlayerPrefs.HasKey("PartyMemberMod" + transform.GetSiblingIndex().ToString()))
        {
            string loadMods = ZPlayerPrefs.GetString("PartyMemberMod" + transform.GetSiblingIndex().ToString());
            
            //Load all modifiers
            string[] mods = loadMods.Split(',');
            foreach(string mod in mods)
            {
                int iParse;
                int.TryParse(mod, out iParse);
                Modifier.MODIFIER eMod = (Modifier.MODIFIER)iParse;
                AddModifier(eMod, false);
            }
        }
    }

    /// <summary>
    /// Returns the list itself rather than a copy, so changes a caller makes apply to this member.
    /// </summary>
    public List<Modifier> GetModifiers()
    {
        return appliedMods;
    }

    /// <summary>
    /// Stores the enum numbers of the applied modifiers joined by commas, e.g. modifiers 3 and 7
    /// give "3,7". With no modifiers it stores an empty string under the same key.
    /// </summary>
    private void SaveModifiers()
    {
        string saveStr = string.Empty;
        //Save all modifiers
        foreach(Modifier mod in appliedMods)
        {
            saveStr += ((int)mod.modifier).ToString();
            saveStr += ",";
        }

        if(saveStr.Length > 0)
        {
            saveStr = saveStr.Substring(0, saveStr.Length-1); //Remove last comma
            ZPlayerPrefs.SetString("PartyMemberMod" + transform.GetSiblingIndex().ToString(), saveStr);
        }
        else
        {
            ZPlayerPrefs.SetString("PartyMemberMod" + transform.GetSiblingIndex().ToString(), string.Empty);
        }
    }

    public void SaveHealth()
    {
        print(gameObject.name + "'s health saved to " + currentHealth.ToString());
        ZPlayerPrefs.SetInt("PartyMemberHealth_" + transform.GetSiblingIndex().ToString(), currentHealth);
    }

    /// <summary>
    /// Debuffs are collected first and removed in a second loop, because removing from a List
    /// inside its own foreach throws.
    /// </summary>
    public void RemoveAllDebuffs()
    {
        List<Modifier> removals = new List<Modifier>();
        foreach(Modifier mod in appliedMods)
        {
            if(mod.buffType == Modifier.MODIFIER_TYPE.DEBUFF)
            {
                removals.Add(mod);
            }
        }
        foreach(Modifier removal in removals)
        {
            appliedMods.Remove(removal);
        }
        SaveModifiers();
    }


    /// <summary>
    /// Finds where the new item sits in the party's equipment list: the last match wins, 0 if it is
    /// absent, and -1 for None. That index goes to AddEquipment along with the item being given
    /// back. The new item is then saved by name and removed from the party's equipment.
    /// </summary>
    public void Equip(EquipmentManager.EquipmentList equipment)
    {
        int index = 0;

        for(int i = 0; i < PartyManager.GetPartyEquipment(false).Count; i++)
        {
            if(PartyManager.GetPartyEquipment(false)[i] == equipment)
            {
                index = i;
            }
        }

        if(equipment == EquipmentManager.EquipmentList.None)
        {
            index = -1;
        }

        //Add current item back to inventory
        if(currentEquipment != EquipmentManager.EquipmentList.None)
            PartyManager.AddEquipment(currentEquipment, false, true, index);

        // LoadEquipment later looks this name up again after lowercasing it.
        currentEquipment = equipment;
        ZPlayerPrefs.SetString("PartyMemberEquip" + transform.GetSiblingIndex().ToString(), EquipmentManager.GetEquipmentName(equipment));
        PartyManager.RemoveEquipment(equipment, false, true);
    }

    /// <summary>
    /// Returns the held item to the party with index -1 and saves the name of None. Nothing happens
    /// when no item is equipped.
    /// </summary>
    public void UnEquipCurrent()
    {
        if(currentEquipment != EquipmentManager.EquipmentList.None)
        {
            PartyManager.AddEquipment(currentEquipment, true, false, -1);
            currentEquipment = EquipmentManager.EquipmentList.None;
            ZPlayerPrefs.SetString("PartyMemberEquip" + transform.GetSiblingIndex().ToString(), EquipmentManager.GetEquipmentName(currentEquipment));
        }
    }

    public EquipmentManager.EquipmentList GetCurrentEquipment()
    {   
        return currentEquipment;
    }

    /// <summary>
    /// Uses the saved value, or the maximum if there is none, then repairs a zero: the first
    /// sibling is refilled to full and any other sibling is set to 20. For example, a saved 0 for
    /// sibling 2 with maximum 50 becomes 20.
    /// </summary>
    public void LoadHealth()
    {
        if(ZPlayerPrefs.HasKey("PartyMemberHealth_" + transform.GetSiblingIndex().ToString()))
        {
            SetHealth(ZPlayerPrefs.GetInt("PartyMemberHealth_" + transform.GetSiblingIndex().ToString()));
        }
        else
        {
            SetHealth(GetMaxHealth());
        }

        //Fix invalid health members
        if(transform.GetSiblingIndex() == 0 && currentHealth <= 0)
        {
            SetHealth(GetComponent<PartyMember>().GetMaxHealth());
        }
        else if(transform.GetSiblingIndex() != 0 && currentHealth <= 0)
        {
            SetHealth(20);
        }

        
        charInterpolater.SetInterpolation(((float)currentHealth / (float)GetMaxHealth()));
    }

    /// <summary>
    /// Creates the interpolator on demand, as Start does. Clamps health to 0 to GetMaxHealth(),
    /// saves it unless save is false, and sets the interpolator to the health fraction. For
    /// example, 70 with maximum 60 stores 60 and sets 1.0.
    /// </summary>
    public void SetHealth(int newHealth, bool save = true)
    {
        if(charInterpolater == null && gameObject.name.ToLower() != "friendo")
        {
            gameObject.AddComponent<CharacterSpriteInterpolater>();
            gameObject.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1.0f);
            charInterpolater = GetComponent<CharacterSpriteInterpolater>();
        }
        currentHealth = newHealth;
        if(currentHealth <= 0)
        {
            currentHealth = 0;
        }
        else if(currentHealth > GetMaxHealth())
        {
            currentHealth = GetMaxHealth();
        }

        if(save)
        {
            ZPlayerPrefs.SetInt("PartyMemberHealth_" + transform.GetSiblingIndex().ToString(), currentHealth);
        }
        charInterpolater.SetInterpolation(((float)currentHealth / (float)GetMaxHealth()));
    }

    /// <summary>
    /// Caps only at the maximum, not at zero, so a negative amount can leave health below zero,
    /// which the other checks here treat as down. It always saves.
    /// </summary>
    public void AddHealth(int amount)
    {
        currentHealth += amount;
        if(currentHealth > GetMaxHealth())
        {
            currentHealth = GetMaxHealth();
        }
        ZPlayerPrefs.SetInt("PartyMemberHealth_" + transform.GetSiblingIndex().ToString(), currentHealth);
        charInterpolater.SetInterpolation(((float)currentHealth / (float)GetMaxHealth()));
    }

    public int GetCurrentHealth()
    {
        return currentHealth;
    }

    /// <summary>
    /// Adds 10 for GlassOfWater and 20 for DeadGrandma to the serialized base, e.g. base 40 with
    /// DeadGrandma gives 60. Every clamp and health fraction in this class uses this value.
    /// </summary>
    public int GetMaxHealth()
    {
        if(currentEquipment == EquipmentManager.EquipmentList.GlassOfWater)
        {
            return maxHealth + 10;
        }
        else if(currentEquipment == EquipmentManager.EquipmentList.DeadGrandma)
        {
            return maxHealth + 20;
        }
        else
        {
            return maxHealth;
        }
    }

    /// <summary>
    /// Clamps the shield to 0 to GetMaxHealth() and saves it under its own key unless save is
    /// false.
    /// </summary>
    public void SetShield(int amount, bool save = true)
    {
        currentShield = amount;
        if(currentShield <= 0)
        {
            currentShield = 0;
        }
        else if(currentShield > GetMaxHealth())
        {
            currentShield = GetMaxHealth();
        }

        if(save)
        {
            ZPlayerPrefs.SetInt("PartyMemberShield_" + transform.GetSiblingIndex().ToString(), currentShield);
        }
    }

    public int GetShield()
    {
        return currentShield;
    }
    public void AddModifier(Modifier.MODIFIER mod, bool save = true)
    {
    }

    /// <summary>
    /// Removes only the last matching entry. With no match, removal stays null, List.Remove finds
    /// nothing, and the list is saved either way.
    /// </summary>
    public void RemoveModifier(Modifier.MODIFIER mod)
    {
        Modifier removal = null;
        foreach(Modifier m in appliedMods)
        {
            if(m.modifier == mod)
            {
                removal = m;
            }
        }
        appliedMods.Remove(removal);
        SaveModifiers();
    }

    public bool HasModifier(Modifier.MODIFIER mod)
    {
        foreach(Modifier m in appliedMods)
        {
            if(m.modifier == mod)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Float division keeps the quarter and half thresholds exact. With maximum 50, health 12 (at
    /// most 12.5) shows dying, 25 shows hurt and 26 shows healthy.
    /// </summary>
    public Sprite GetPortrait()
    {
        if(currentHealth <= GetMaxHealth()/4.0f)
        {
            return dyingSprite;
        }
        else if(currentHealth <= GetMaxHealth()/2.0f)
        {
            return hurtSprite;
        }
        else
        {
            return healthySprite;
        }
        
    }

    /// <summary>
    /// Health at or below zero picks the recovery lines, otherwise the compliment lines; then
    /// player prefs are parsed and the dialogue starts.
    /// </summary>
    public void SayThankYou()
    {
        if(currentHealth <= 0)
        {
            GetComponent<NPC>().ReplaceDialouge(RecoveryThankYou);
        }
        else
        {
            GetComponent<NPC>().ReplaceDialouge(ComplimentThankYou);
        }

        GetComponent<NPC>().ParsePlayerPrefs();
        GetComponent<NPC>().InitiateDialouge(false, true);
    }

    public void Talk()
    {
        List<NPCMessage> dialouge = new List<NPCMessage>();
        // The dialogue always begins with this empty PAUSE message of 0.05 seconds, which replaces
        // whatever the NPC held; one random conversation is appended after it.
        NPCMessage brackets = new NPCMessage();
        brackets.isEmpty = true;
        brackets.postPauseTime = 0.05f;
        brackets.text = "PAUSE";
        dialouge.Add(brackets);

        GetComponent<NPC>().ReplaceDialouge(dialouge);

        if(currentHealth <= 0)
        {
            // Random.Range with int bounds excludes the upper bound, so any index from 0 to
            // Count-1 can be picked.
            GetComponent<NPC>().AddDialouge(AngryResponses[Random.Range(0, AngryResponses.Count)].dialogue);
        }
        else
        {
            //Get the conversation in this region
            PartyMemberConversation currentRegionDialogue = null;
            foreach(PartyMemberConversation convo in conversations)
            {
                // Only the first conversation for the current region is used.
                if(convo.region == ConversationRegion.CURRENT_REGION)
                {
                    currentRegionDialogue = convo;
                    break;
                }
            }

            // Returning here leaves the NPC holding only the pause message, and the dialogue is
            // not started.
            if(currentRegionDialogue == null) //No conversation!
            {
                return;
            }

            GetComponent<NPC>().AddDialouge(currentRegionDialogue.conversations[Random.Range(0, currentRegionDialogue.conversations.Count)].dialogue);
        }
        
        GetComponent<NPC>().ParsePlayerPrefs();
        GetComponent<NPC>().InitiateDialouge(false, true);
    }
    
    /// <summary>
    /// The object named friendo, in any letter case, gets a fixed title instead of the serialized
    /// one.
    /// </summary>
    public string GetTitleName()
    {
        if(gameObject.name.ToLower() == "friendo")
        {
            return "The Best Friend";
        }
        else
            return titleName;
    }
}
