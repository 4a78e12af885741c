/*
 * Sets up and runs the replies NPCs give when handed Toot's Tonic. Start copies the animation
 * trigger, idle trigger and read speed of the first message in the NPCDialougeCustomizer's first
 * chain onto every prepared reply. It also fills in localized text for objects named Botley and
 * Scroobert. Ticking addItem registers a Toot's Tonic interaction whose first message points back
 * to this component, so DoEvent runs when the tonic is used. DoEvent queues a reply chosen from a
 * saved per-NPC flag and the shared TootCount counter.
 */
using System.Collections.Generic;
using UnityEngine;


[ExecuteInEditMode]
public class TonicResponseController : NPC_Event
{
    /// <summary>
    /// Replies used once this NPC's Tonic_ flag is set; one is picked at random each time.
    /// </summary>
    [SerializeField]
    public List<NpcDialougeChain> alreadyTriedDialouges;

    /// <summary>
    /// Replies for a first tonic, indexed by the shared TootCount value rather than picked at
    /// random.
    /// </summary>
    [SerializeField]
    public List<NpcDialougeChain> hasNotTriedDialouges;

    [SerializeField]
    private MessageBox descriptionBox;

    [SerializeField]
    private bool addItem;

	// Use this for initialization
	void Start ()
    {
        // Every message, including the first, is styled and may be relabelled here; the first
        // message of each chain is then overridden after the inner loop.
        foreach(NpcDialougeChain chain in hasNotTriedDialouges)
        {
            foreach (NPCMessage message in chain.dialogue)
            {
                message.animationTrigger = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].animationTrigger;
                message.idleTrigger = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].idleTrigger;
                message.readSpeed = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].readSpeed;
                if (this.gameObject.name.Equals("Botley"))
                {
                    message.text = LocalizationManager.GetTextList(3, "Toot's Tonic", "Botley Response")[0];
                }

                if (this.gameObject.name.Equals("Scroobert"))
                {
                    message.text = LocalizationManager.GetTextList(3, "Toot's Tonic", "Scroobert Yes Response")[0];
                }
            }

            // The first message of each chain becomes an object description: localized text shown
            // in descriptionBox at a fixed read speed of 0.02, with both triggers set to the idle
            // trigger.
            chain.dialogue[0].text = LocalizationManager.GetTextList(3, "Toot's Tonic", "Yes Response 1")[0];
            chain.dialogue[0].specificMessageBox = descriptionBox;
            chain.dialogue[0].isObject = true;
            chain.dialogue[0].readSpeed = 0.02f;
            chain.dialogue[0].animationTrigger = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].idleTrigger;
            chain.dialogue[0].idleTrigger = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].idleTrigger;
        }

        foreach (NpcDialougeChain chain in alreadyTriedDialouges)
        {
            foreach (NPCMessage message in chain.dialogue)
            {
                message.animationTrigger = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].animationTrigger;
                message.idleTrigger = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].idleTrigger;
                message.readSpeed = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].readSpeed;

                // Only Scroobert gets localized text for repeat replies; other names keep their
                // serialized text.
                if (this.gameObject.name.Equals("Scroobert"))
                {
                    message.text = LocalizationManager.GetTextList(3, "Toot's Tonic", "Scroobert No Response")[0];
                }
            }
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Each time the flag is set, another interaction is appended; nothing checks for an
        // existing Toot's Tonic entry.
        if (addItem)
        {
            Usable item = new Usable();
            item.otherObjectName = "Toot's Tonic";
            NPCMessage response1 = new NPCMessage();
            response1.text = "Event [Tonic Response]";
            response1.animationTrigger = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].idleTrigger;
            response1.idleTrigger = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].idleTrigger;
            response1.readSpeed = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].readSpeed;
            // Links this message to DoEvent on this component.
            response1.eventToPerform = this;

            NPCMessage response2 = new NPCMessage();
            response2.text = "SKIP";
            response2.animationTrigger = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].idleTrigger;
            response2.idleTrigger = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].idleTrigger;
            response2.readSpeed = this.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[0].readSpeed;
            // The second message is flagged empty and carries placeholder text.
            response2.isEmpty = true;

            item.interactionDialouge = new List<NPCMessage>();
            item.interactionDialouge.Add(response1);
            item.interactionDialouge.Add(response2);

            this.GetComponent<NPCDialougeCustomizer>().specificItemInteraction.Add(item);
            addItem = false;
        }
    }

    public override void DoEvent()
    {
        UpdateResponse();
        EndEvent();
    }

    private void UpdateResponse()
    {
        // A saved value of 1 means this NPC already got a tonic, so no item is taken and the
        // counter does not advance.
        if(ZPlayerPrefs.GetInt("Tonic_" + this.gameObject.name) == 1)
        {
            this.GetComponent<NPC>().AddDialouge(alreadyTriedDialouges[Random.Range(0, alreadyTriedDialouges.Count)].dialogue);
            return;
        }

        Player2DInventory.Inventory.RemoveInventoryItem("toot's tonic");
        // TootCount is shared by all NPCs. The first NPC given a tonic reads index 0 and moves the
        // count to 1, and the next reads index 1. So hasNotTriedDialouges needs an entry for every
        // count at which this NPC can be reached.
        int index = ZPlayerPrefs.GetInt("TootCount");
        this.GetComponent<NPC>().AddDialouge(hasNotTriedDialouges[index].dialogue);
        ZPlayerPrefs.SetInt("TootCount", index + 1);
        ZPlayerPrefs.SetInt("Tonic_" + this.gameObject.name, 1);
    }
}
