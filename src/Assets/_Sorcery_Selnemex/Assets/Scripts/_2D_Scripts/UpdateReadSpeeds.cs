using UnityEngine;

// REMINDER:
// Execute in edit, for updating whenever the values of the dialouge changes
[ExecuteInEditMode]
public class UpdateReadSpeeds : MonoBehaviour
{
    /// <summary>
    /// Each bool acts as an inspector button: Update runs its pass once, then clears it.
    /// </summary>
    [SerializeField] private bool updateBuddySpeeds;
    [SerializeField] private float newBuddySpeed;
    [SerializeField] private bool updateObjectSpeeds;
    [SerializeField] private float newObjectSpeed;
    [SerializeField] private bool updateNPCSpeeds;
    [SerializeField] private float newNPCSpeed;

    /// <summary>
    /// Objects listed here also get their inventory item lines updated, which the scene-wide pass
    /// never touches.
    /// </summary>
    [SerializeField] private GameObject[] items;

    /// <summary>
    /// In edit mode Update runs when the editor repaints or the scene changes, not every frame.
    /// </summary>
    void Update()
    {
        if (updateBuddySpeeds)
        {
            UpdateBuddy();
            // The flag is cleared after the pass, so if the pass throws, the flag stays set and
            // the pass retries on the next Update.
            updateBuddySpeeds = false;
        }

        if (updateObjectSpeeds)
        {
            UpdateObjects();
            updateObjectSpeeds = false;
        }

        if(updateNPCSpeeds)
        {
            UpdateNPC();
            updateNPCSpeeds = false;
        }
    }

    /// <summary>
    /// This sets newBuddySpeed on every buddy-flagged line, first in the listed items and then in
    /// every GameObject FindObjectsOfTypeAll returns, which includes prefabs and inactive objects.
    /// </summary>
    private void UpdateBuddy()
    {
        // Grab all game objects
        object[] list = Resources.FindObjectsOfTypeAll(typeof(GameObject));

        // Look through all game objects that are in the game (inventory items)
        foreach (GameObject g in items)
        {
            // If object has Player2DInventory Script modify examine and usables
            if (g.GetComponent<Player2DInventoryItem>() != null)
            {
                // Examine, self-use and item-on-item lines all live on the item component.
                Player2DInventoryItem pos = g.GetComponent<Player2DInventoryItem>();

                // Modify what the player says when they examine the object
                foreach (NPCMessage d in pos.examineDialouge)
                {
                    // Only lines flagged isBuddy change, and all other lines keep their speed.
                    if (d.isBuddy)
                        d.readSpeed = newBuddySpeed;
                }

                // Modify what the player says when they use the object on themself
                foreach (NPCMessage d in pos.usableDialougeNoObject)
                {
                    if (d.isBuddy)
                        d.readSpeed = newBuddySpeed;
                }
                
                // Modify what the player says when they use an object with another object
                // and also how the other object responds
                foreach (Usable d in pos.usableDialouges)
                {
                    // Each Usable holds both sides of the exchange, so the other object's flagged
                    // lines change too.
                    foreach (NPCMessage m in d.interactionDialouge)
                    {
                        if (m.isBuddy)
                            m.readSpeed = newBuddySpeed;
                    }
                }
            }

            // If the object has event promot decisions, modify those two choices
            foreach (Event_PromptDecision d in g.GetComponents<Event_PromptDecision>())
            {
                // Every Event_PromptDecision on the object is covered, and both choice chains must
                // be set or the loop throws.
                foreach (NPCMessage m in d.choiceADialouge.dialogue)
                {
                    if (m.isBuddy)
                        m.readSpeed = newBuddySpeed;
                }

                foreach (NPCMessage m in d.choiceBDialouge.dialogue)
                {
                    if (m.isBuddy)
                        m.readSpeed = newBuddySpeed;
                }
            }

            // If the object has an NPC component
            if (g.GetComponent<NPC>() != null)
            {
                NPC n = g.GetComponent<NPC>();

                foreach (NPCMessage m in n.GetDialogue())
                {
                    if (m.isBuddy)
                        m.readSpeed = newBuddySpeed;
                }
            }

            // If the object has NPC dialouge customizer
            if (g.GetComponent<NPCDialougeCustomizer>() != null)
            {
                NPCDialougeCustomizer cus = g.GetComponent<NPCDialougeCustomizer>();

                // Change normal dialouge snippets
                foreach (NpcDialougeChain d in cus.dialougeList)
                {
                    // The customizer's regular chains, item-specific reactions and default item
                    // reactions are all covered.
                    foreach (NPCMessage m in d.dialogue)
                    {
                        if (m.isBuddy)
                            m.readSpeed = newBuddySpeed;
                    }
                }

                // Change specific item interactions
                foreach (Usable d in cus.specificItemInteraction)
                {
                    foreach (NPCMessage m in d.interactionDialouge)
                    {
                        if (m.isBuddy)
                            m.readSpeed = newBuddySpeed;
                    }
                }

                // Change default item interactions
                foreach (NpcDialougeChain d in cus.defaultItemInteractions)
                {
                    foreach (NPCMessage m in d.dialogue)
                    {
                        if (m.isBuddy)
                            m.readSpeed = newBuddySpeed;
                    }
                }
            }
        }

        // Loop through all loaded game objects
        foreach (object o in list)
        {
            // The cast holds because the search asked for GameObject only. An object in items that
            // is also found here just gets the same speed again.
            GameObject g = (GameObject)o;

            // If the object has event promot decisions, modify those two choices
            foreach (Event_PromptDecision d in g.GetComponents<Event_PromptDecision>())
            {
                foreach (NPCMessage m in d.choiceADialouge.dialogue)
                {
                    if (m.isBuddy)
                        m.readSpeed = newBuddySpeed;
                }

                foreach (NPCMessage m in d.choiceBDialouge.dialogue)
                {
                    if (m.isBuddy)
                        m.readSpeed = newBuddySpeed;
                }
            }

            // If the object has an NPC component
            if (g.GetComponent<NPC>() != null)
            {
                NPC n = g.GetComponent<NPC>();

                foreach (NPCMessage m in n.GetDialogue())
                {
                    if (m.isBuddy)
                        m.readSpeed = newBuddySpeed;
                }
            }

            // If the object has NPC dialouge customizer
            if (g.GetComponent<NPCDialougeCustomizer>() != null)
            {
                NPCDialougeCustomizer cus = g.GetComponent<NPCDialougeCustomizer>();

                // Change normal dialouge snippets
                foreach (NpcDialougeChain d in cus.dialougeList)
                {
                    foreach (NPCMessage m in d.dialogue)
                    {
                        if (m.isBuddy)
                            m.readSpeed = newBuddySpeed;
                    }
                }

                // Change specific item interactions
                foreach (Usable d in cus.specificItemInteraction)
                {
                    foreach (NPCMessage m in d.interactionDialouge)
                    {
                        if (m.isBuddy)
                            m.readSpeed = newBuddySpeed;
                    }
                }

                // Change default item interactions
                foreach (NpcDialougeChain d in cus.defaultItemInteractions)
                {
                    foreach (NPCMessage m in d.dialogue)
                    {
                        if (m.isBuddy)
                            m.readSpeed = newBuddySpeed;
                    }
                }
            }
        }

        print("UPDATED BUDDY'S READ SPEED TO: " + newBuddySpeed);
    }

    /// <summary>
    /// This mirrors UpdateBuddy but matches isObject and sets newObjectSpeed, so sources added to
    /// one should be added to the other.
    /// </summary>
    private void UpdateObjects()
    {
        // Grab all game objects
        object[] list = Resources.FindObjectsOfTypeAll(typeof(GameObject));

        // Look through all game objects that are in the game (inventory items)
        foreach (GameObject g in items)
        {
            // If object has Player2DInventory Script modify examine and usables
            if (g.GetComponent<Player2DInventoryItem>() != null)
            {
                Player2DInventoryItem pos = g.GetComponent<Player2DInventoryItem>();

                // Modify what the player says when they examine the object
                foreach (NPCMessage d in pos.examineDialouge)
                {
                    // A line flagged both buddy and object takes the speed of the last pass. When
                    // both run in one Update, this one runs second and wins.
                    if (d.isObject)
                        d.readSpeed = newObjectSpeed;
                }

                // Modify what the player says when they use the object on themself
                foreach (NPCMessage d in pos.usableDialougeNoObject)
                {
                    if (d.isObject)
                        d.readSpeed = newObjectSpeed;
                }
                
                // Modify what the player says when they use an object with another object
                // and also how the other object responds
                foreach (Usable d in pos.usableDialouges)
                {
                    foreach (NPCMessage m in d.interactionDialouge)
                    {
                        if (m.isObject)
                            m.readSpeed = newObjectSpeed;
                    }
                }
            }

            // If the object has event promot decisions, modify those two choices
            foreach (Event_PromptDecision d in g.GetComponents<Event_PromptDecision>())
            {
                foreach (NPCMessage m in d.choiceADialouge.dialogue)
                {
                    if (m.isObject)
                        m.readSpeed = newObjectSpeed;
                }

                foreach (NPCMessage m in d.choiceBDialouge.dialogue)
                {
                    if (m.isObject)
                        m.readSpeed = newObjectSpeed;
                }
            }

            // If the object has an NPC component
            if (g.GetComponent<NPC>() != null)
            {
                NPC n = g.GetComponent<NPC>();

                foreach (NPCMessage m in n.GetDialogue())
                {
                    if (m.isObject)
                        m.readSpeed = newObjectSpeed;
                }
            }

            // If the object has NPC dialouge customizer
            if (g.GetComponent<NPCDialougeCustomizer>() != null)
            {
                NPCDialougeCustomizer cus = g.GetComponent<NPCDialougeCustomizer>();

                // Change normal dialouge snippets
                foreach (NpcDialougeChain d in cus.dialougeList)
                {
                    foreach (NPCMessage m in d.dialogue)
                    {
                        if (m.isObject)
                            m.readSpeed = newObjectSpeed;
                    }
                }

                // Change specific item interactions
                foreach (Usable d in cus.specificItemInteraction)
                {
                    foreach (NPCMessage m in d.interactionDialouge)
                    {
                        if (m.isObject)
                            m.readSpeed = newObjectSpeed;
                    }
                }

                // Change default item interactions
                foreach (NpcDialougeChain d in cus.defaultItemInteractions)
                {
                    foreach (NPCMessage m in d.dialogue)
                    {
                        if (m.isObject)
                            m.readSpeed = newObjectSpeed;
                    }
                }
            }
        }

        // Loop through all loaded game objects
        foreach (object o in list)
        {
            GameObject g = (GameObject)o;

            // If the object has event promot decisions, modify those two choices
            foreach (Event_PromptDecision d in g.GetComponents<Event_PromptDecision>())
            {
                foreach (NPCMessage m in d.choiceADialouge.dialogue)
                {
                    if (m.isObject)
                        m.readSpeed = newObjectSpeed;
                }

                foreach (NPCMessage m in d.choiceBDialouge.dialogue)
                {
                    if (m.isObject)
                        m.readSpeed = newObjectSpeed;
                }
            }

            // If the object has an NPC component
            if (g.GetComponent<NPC>() != null)
            {
                NPC n = g.GetComponent<NPC>();

                foreach (NPCMessage m in n.GetDialogue())
                {
                    if (m.isObject)
                        m.readSpeed = newObjectSpeed;
                }
            }

            // If the object has NPC dialouge customizer
            if (g.GetComponent<NPCDialougeCustomizer>() != null)
            {
                NPCDialougeCustomizer cus = g.GetComponent<NPCDialougeCustomizer>();

                // Change normal dialouge snippets
                foreach (NpcDialougeChain d in cus.dialougeList)
                {
                    foreach (NPCMessage m in d.dialogue)
                    {
                        if (m.isObject)
                            m.readSpeed = newObjectSpeed;
                    }
                }

                // Change specific item interactions
                foreach (Usable d in cus.specificItemInteraction)
                {
                    foreach (NPCMessage m in d.interactionDialouge)
                    {
                        if (m.isObject)
                            m.readSpeed = newObjectSpeed;
                    }
                }

                // Change default item interactions
                foreach (NpcDialougeChain d in cus.defaultItemInteractions)
                {
                    foreach (NPCMessage m in d.dialogue)
                    {
                        if (m.isObject)
                            m.readSpeed = newObjectSpeed;
                    }
                }
            }
        }

        print("UPDATED DEFAULT OBJECT READ SPEED TO: " + newObjectSpeed);
    }

    private void UpdateNPC()
    {

    }
}
