/*
 * Recruits a character into the party with a split-glitch effect and keeps the recruiting NPC's
 * scene objects in step with party membership. Shortly after Start, CheckForRemoval hides the NPC
 * and flips its linked objects if the character id is already in the party, or restores them if
 * not. DoEvent places the character in the next free slot, or over an existing member when
 * targetReplaceSlot is set. It then glitches out toward that slot and grants the party item if the
 * party lacks it. Spawn reverses the visual side, glitching the character and any extras back in.
 */
using System.Collections.Generic;
using UnityEngine;

public class Event_JoinParty : NPC_Event
{
    /// <summary>
    /// This effect is moved to the new party slot and animated there. DoEvent uses it without a
    /// null check, while Spawn checks for null.
    /// </summary>
    [SerializeField]
    public SplitGlitch splitGlitcher;
    private Transform followTransform;
    [SerializeField]
    public FriendlyEncounterActorInfo.CharacterID id;
    /// <summary>
    /// 0 means the recruit joins at the next free slot. Any other value is the PartyManager child
    /// index to replace, such as 1 or 2 as set by Event_CheckCanJoinParty.
    /// </summary>
    public int targetReplaceSlot;
    /// <summary>
    /// objectsToToggle are active while the character is outside the party and inactive once it
    /// joins. objectsToEnable follow the opposite state.
    /// </summary>
    [SerializeField]
    public GameObject[] objectsToToggle;
    [SerializeField]
    public GameObject[] objectsToEnable;
    [SerializeField]
    public EquipmentManager.EquipmentList partyItem;
    [SerializeField]
    private GameObject[] extraMembers;
    [SerializeField]
    public SplitGlitch[] extraGlitchers;
    /// <summary>
    /// These are deactivated only when the character is already in the party; nothing here
    /// reactivates them.
    /// </summary>
    [SerializeField]
    public GameObject[] disableIfInParty;
    [SerializeField]
    private bool recruitable = true;

    void Start()
    {
        // Invoke calls the method by its name string after 0.1 seconds, so this string must stay
        // in step with the method's name.
        Invoke("CheckForRemoval", .1f);
    }

    private void CheckForRemoval()
    {
        if(recruitable)
        {
            // When ZPlayerPrefs marks the party as locked, a recruitable NPC switches its
            // NPCDialougeCustomizer to entry 2. That component must be present.
            if(ZPlayerPrefs.GetInt("PartyLocked") == 1)
            {
                GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(2);
            }
        }

        if(PartyManager.manager.ContainsMember(id))
        {
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<BoxCollider>().enabled = false;

            if (objectsToToggle != null)
            {
                foreach (GameObject obj in objectsToToggle) //reverse
                {
                    obj.gameObject.SetActive(false);
                }
            }

            if (objectsToEnable != null)
            {
                foreach (GameObject obj in objectsToEnable) //reverse
                {
                    obj.gameObject.SetActive(true);
                }
            }


            if (disableIfInParty != null)
            {
                foreach(GameObject obj in disableIfInParty)
                {
                    obj.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            GetComponent<SpriteRenderer>().enabled = true;
            GetComponent<BoxCollider>().enabled = true;
            if (objectsToToggle != null)
            {
                foreach (GameObject obj in objectsToToggle) //reverse
                {
                    obj.gameObject.SetActive(true);
                }
            }

            if (objectsToEnable != null)
            {
                foreach (GameObject obj in objectsToEnable) //reverse
                {
                    obj.gameObject.SetActive(false);
                }
            }


        }
    }

    /// <summary>
    /// Extra glitchers and extra members are revealed unconditionally. The main character glitches
    /// in only when splitGlitcher exists and is active in the hierarchy; otherwise the linked
    /// objects and this sprite are restored at once.
    /// </summary>
    public void Spawn()
    {
        if (extraGlitchers != null)
        {
            foreach (SplitGlitch glictch in extraGlitchers)
            {
                glictch.GlitchIn();
            }
        }

        if (extraMembers != null)
        {
            foreach (GameObject extraMember in extraMembers)
            {
                extraMember.GetComponent<SpriteRenderer>().enabled = true;

                // Extra members may lack a collider; only the SpriteRenderer is required.
                if (extraMember.GetComponent<BoxCollider>() != null)
                {
                    extraMember.GetComponent<BoxCollider>().enabled = true;
                }
            }
        }

        if (splitGlitcher != null && splitGlitcher.gameObject.activeInHierarchy)
        {
            splitGlitcher.GlitchIn();
        }
        else 
        {
            if (objectsToToggle != null)
            {
                foreach (GameObject obj in objectsToToggle) //reverse
                {
                    obj.gameObject.SetActive(true);
                }
            }

            if (objectsToEnable != null)
            {
                foreach (GameObject obj in objectsToEnable) //reverse
                {
                    obj.gameObject.SetActive(false);
                }
            }

            GetComponent<SpriteRenderer>().enabled = true;
            if (GetComponent<BoxCollider>() != null)
            {
                GetComponent<BoxCollider>().enabled = true;
            }
        }
    }

    public override void DoEvent()
    {
        // Slot example: with two members, partyCount is 2, so with targetReplaceSlot at 0 the
        // recruit goes to child 2.
        int partyCount = PartyManager.manager.GetPartyCount();
        if (targetReplaceSlot != 0)
        {
            print("SWAPPING WITH " + targetReplaceSlot);
            // The child at the target slot is captured before SwapPartyMember, and its position is
            // later handed to the glitch effect through SetNextPosition.
            followTransform = PartyManager.manager.transform.GetChild(targetReplaceSlot);
            // splitGlitcher is handed this event before the swap starts.
            splitGlitcher.SetJoinPartyEvent(this);
            PartyManager.manager.SwapPartyMember(targetReplaceSlot, id);
            // The party member object at the slot is hidden and this NPC's sprite and collider are
            // turned off, so only the glitch effect is visible during the transition.
            PartyManager.manager.transform.GetChild(targetReplaceSlot).gameObject.SetActive(false);
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<BoxCollider>().enabled = false;
            splitGlitcher.gameObject.SetActive(true);
            splitGlitcher.SetNewTransform(PartyManager.manager.transform.GetChild(targetReplaceSlot));
            splitGlitcher.GlitchOut();


            if (extraGlitchers != null)
            {
                foreach (SplitGlitch glictch in extraGlitchers)
                {
                    glictch.gameObject.SetActive(true);
                    glictch.GlitchOut();
                }
            }
            splitGlitcher.SetNextPosition(followTransform.position);

            // The item is granted only if the party does not already hold it; otherwise no message
            // is queued.
            if (!PartyManager.ContainsEquipment(partyItem))
            {
                GiveEquipment();
            }
        }
        else
        {
            followTransform = PartyManager.manager.transform.GetChild(partyCount);
            splitGlitcher.SetJoinPartyEvent(this);
            PartyManager.manager.SwapPartyMember(partyCount, id);
            PartyManager.manager.transform.GetChild(partyCount).gameObject.SetActive(false);
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<BoxCollider>().enabled = false;
            splitGlitcher.gameObject.SetActive(true);
            splitGlitcher.SetNewTransform(PartyManager.manager.transform.GetChild(partyCount));
            splitGlitcher.GlitchOut();
            splitGlitcher.SetNextPosition(followTransform.position);

            if (extraGlitchers != null)
            {
                foreach (SplitGlitch glictch in extraGlitchers)
                {
                    glictch.gameObject.SetActive(true);
                    glictch.GlitchOut();
                }
            }

            if (!PartyManager.ContainsEquipment(partyItem))
            {
                GiveEquipment();
            }
        }

        // After either branch, the linked objects are set to the in-party state, matching what
        // CheckForRemoval applies on later loads.
        if (objectsToToggle != null)
        {
            foreach (GameObject obj in objectsToToggle) //reverse
            {
                obj.gameObject.SetActive(false);
            }
        }

        if (objectsToEnable != null)
        {
            foreach (GameObject obj in objectsToEnable) //reverse
            {
                obj.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Adds the item and queues a one-line notice, read at .02 and shown in the MessageBox found
    /// under the main camera's child 0, child 1. For example, an item named "lamp" shows as LAMP
    /// added to inventory.
    /// </summary>
    private void GiveEquipment()
    {
        PartyManager.AddEquipment(partyItem);
        NPCMessage giveItemMessage = new NPCMessage();
        giveItemMessage.text = EquipmentManager.GetEquipmentName(partyItem).ToUpper() + " added to inventory";
        giveItemMessage.readSpeed = .02f;
        giveItemMessage.isObject = true;
        giveItemMessage.specificMessageBox = Camera.main.transform.GetChild(0).GetChild(1).GetComponent<MessageBox>();

        List<NPCMessage> giveItemDialouge = new List<NPCMessage>();
        giveItemDialouge.Add(giveItemMessage);
        GetComponent<NPC>().AddDialouge(giveItemDialouge);
    }
}
