/*
 * Rewrites dialogue lines that announce an item being added to or removed from the inventory. The
 * item name becomes uppercase with no brackets, followed by a fixed phrase. Ticking the fix box in
 * the Inspector makes the next Update run Fix once. Fix walks the message lists of the listed
 * objects, then those of every GameObject that Resources.FindObjectsOfTypeAll returns. Each
 * matching text goes through UpdatedLine and is written back in place; a second rewrite gives the
 * same text, so objects reached by both passes end up unchanged the second time.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChangeInventoryName : MonoBehaviour
{
    /// <summary>
    /// These objects have their Player2DInventoryItem, Event_PromptDecision, NPC and
    /// NPCDialougeCustomizer messages rewritten. Player2DInventoryItem dialogue is covered only for
    /// objects in this list, because the second pass does not look at that component.
    /// </summary>
    [SerializeField]
    private GameObject[] items;

    /// <summary>
    /// Inspector trigger: setting it to true requests one Fix run, and Update clears it afterwards.
    /// </summary>
    [SerializeField]
    private bool fix;

    private void Update()
    {
        if (fix)
        {
            Fix();
            // Cleared after Fix so the rewrite runs once per tick of the box, not again on every
            // later Update.
            fix = false;
        }
    }

    private void Fix()
    {
        // Gathered before the first pass. FindObjectsOfTypeAll can return GameObjects that are not
        // in an open scene, such as loaded prefab assets, so their messages are rewritten as well.
        Object[] allItems = Resources.FindObjectsOfTypeAll(typeof(GameObject));

        // Each entry is dereferenced directly, so a null slot in items throws part way through and
        // leaves the earlier edits in place.
        foreach (GameObject item in items)
        {
            // An inventory item has three message sources: the examine lines, the lines used when
            // there is no target object, and the lines of each Usable interaction.
            if (item.GetComponent<Player2DInventoryItem>() != null)
            {
                foreach (NPCMessage message in item.GetComponent<Player2DInventoryItem>().examineDialouge)
                {
                    if (message.text.Contains("added to inventory"))
                    {
                        message.text = UpdatedLine(message.text, true);
                    }

                    // This check runs on the text as it stands after the previous if, so a line
                    // just rewritten as added is tested again against the removal phrase.
                    if (message.text.Contains("removed from inventory"))
                    {
                        message.text = UpdatedLine(message.text, false);
                    }
                }

                foreach (NPCMessage message in item.GetComponent<Player2DInventoryItem>().usableDialougeNoObject)
                {
                    if (message.text.Contains("added to inventory"))
                    {
                        message.text = UpdatedLine(message.text, true);
                    }

                    if (message.text.Contains("removed from inventory"))
                    {
                        message.text = UpdatedLine(message.text, false);
                    }
                }

                foreach (Usable usable in item.GetComponent<Player2DInventoryItem>().usableDialouges)
                {
                    foreach (NPCMessage message in usable.interactionDialouge)
                    {
                        if (message.text.Contains("added to inventory"))
                        {
                            message.text = UpdatedLine(message.text, true);
                        }

                        if (message.text.Contains("removed from inventory"))
                        {
                            message.text = UpdatedLine(message.text, false);
                        }
                    }
                }
            }

            // GetComponents covers several prompt decisions on one object, and both the choice A
            // and choice B lines are rewritten.
            foreach (Event_PromptDecision eventDecision in item.GetComponents<Event_PromptDecision>())
            {
                foreach (NPCMessage message in eventDecision.choiceADialouge.dialogue)
                {
                    if (message.text.Contains("added to inventory"))
                    {
                        message.text = UpdatedLine(message.text, true);
                    }

                    if (message.text.Contains("removed from inventory"))
                    {
                        message.text = UpdatedLine(message.text, false);
                    }
                }

                foreach (NPCMessage message in eventDecision.choiceBDialouge.dialogue)
                {
                    if (message.text.Contains("added to inventory"))
                    {
                        message.text = UpdatedLine(message.text, true);
                    }

                    if (message.text.Contains("removed from inventory"))
                    {
                        message.text = UpdatedLine(message.text, false);
                    }
                }
            }

            // NPC dialogue comes from GetDialogue(), and the loop writes into the message objects
            // it returns.
            if(item.GetComponent<NPC>() != null)
            {
                NPC npc = item.GetComponent<NPC>();
                foreach (NPCMessage message in npc.GetDialogue())
                {
                    if (message.text.Contains("added to inventory"))
                    {
                        message.text = UpdatedLine(message.text, true);
                    }

                    if (message.text.Contains("removed from inventory"))
                    {
                        message.text = UpdatedLine(message.text, false);
                    }
                }
            }

            // Customizer messages live in three places: the regular dialogue chains, the per-item
            // Usable interactions and the default item interaction chains.
            if(item.GetComponent<NPCDialougeCustomizer>() != null)
            {
                NPCDialougeCustomizer interaction = item.GetComponent<NPCDialougeCustomizer>();
                foreach (NpcDialougeChain chain in interaction.dialougeList)
                {
                    foreach (NPCMessage message in chain.dialogue)
                    {
                        if (message.text.Contains("added to inventory"))
                        {
                            message.text = UpdatedLine(message.text, true);
                        }

                        if (message.text.Contains("removed from inventory"))
                        {
                            message.text = UpdatedLine(message.text, false);
                        }
                    }
                }

                foreach (Usable usable in interaction.specificItemInteraction)
                {
                    foreach (NPCMessage message in usable.interactionDialouge)
                    {
                        if (message.text.Contains("added to inventory"))
                        {
                            message.text = UpdatedLine(message.text, true);
                        }

                        if (message.text.Contains("removed from inventory"))
                        {
                            message.text = UpdatedLine(message.text, false);
                        }
                    }
                }

                foreach (NpcDialougeChain chain in interaction.defaultItemInteractions)
                {
                    foreach (NPCMessage message in chain.dialogue)
                    {
                        if (message.text.Contains("added to inventory"))
                        {
                            message.text = UpdatedLine(message.text, true);
                        }

                        if (message.text.Contains("removed from inventory"))
                        {
                            message.text = UpdatedLine(message.text, false);
                        }
                    }
                }
            }
        }

        // Second pass over every GameObject found earlier, applying the same prompt-decision, NPC
        // and customizer rewrites. Objects already in items are visited again, and their text
        // stays the same because the rewrite is stable.
        foreach (GameObject item in allItems)
        {
            foreach (Event_PromptDecision eventDecision in item.GetComponents<Event_PromptDecision>())
            {
                foreach (NPCMessage message in eventDecision.choiceADialouge.dialogue)
                {
                    if (message.text.Contains("added to inventory"))
                    {
                        message.text = UpdatedLine(message.text, true);
                    }

                    if (message.text.Contains("removed from inventory"))
                    {
                        message.text = UpdatedLine(message.text, false);
                    }
                }

                foreach (NPCMessage message in eventDecision.choiceBDialouge.dialogue)
                {
                    if (message.text.Contains("added to inventory"))
                    {
                        message.text = UpdatedLine(message.text, true);
                    }

                    if (message.text.Contains("removed from inventory"))
                    {
                        message.text = UpdatedLine(message.text, false);
                    }
                }
            }

            if (item.GetComponent<NPC>() != null)
            {
                NPC npc = item.GetComponent<NPC>();
                foreach (NPCMessage message in npc.GetDialogue())
                {
                    if (message.text.Contains("added to inventory"))
                    {
                        message.text = UpdatedLine(message.text, true);
                    }

                    if (message.text.Contains("removed from inventory"))
                    {
                        message.text = UpdatedLine(message.text, false);
                    }
                }
            }

            if (item.GetComponent<NPCDialougeCustomizer>() != null)
            {
                NPCDialougeCustomizer interaction = item.GetComponent<NPCDialougeCustomizer>();
                foreach (NpcDialougeChain chain in interaction.dialougeList)
                {
                    foreach (NPCMessage message in chain.dialogue)
                    {
                        if (message.text.Contains("added to inventory"))
                        {
                            message.text = UpdatedLine(message.text, true);
                        }

                        if (message.text.Contains("removed from inventory"))
                        {
                            message.text = UpdatedLine(message.text, false);
                        }
                    }
                }

                foreach (Usable usable in interaction.specificItemInteraction)
                {
                    foreach (NPCMessage message in usable.interactionDialouge)
                    {
                        if (message.text.Contains("added to inventory"))
                        {
                            message.text = UpdatedLine(message.text, true);
                        }

                        if (message.text.Contains("removed from inventory"))
                        {
                            message.text = UpdatedLine(message.text, false);
                        }
                    }
                }

                foreach (NpcDialougeChain chain in interaction.defaultItemInteractions)
                {
                    foreach (NPCMessage message in chain.dialogue)
                    {
                        if (message.text.Contains("added to inventory"))
                        {
                            message.text = UpdatedLine(message.text, true);
                        }

                        if (message.text.Contains("removed from inventory"))
                        {
                            message.text = UpdatedLine(message.text, false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds an announcement from the words before the first word containing "added" or
    /// "removed". Example: "[Shovel] added to inventory" splits into four words with the keyword at
    /// index 1. Word 0 becomes " Shovel " and then "SHOVEL ", giving "SHOVEL added to inventory".
    /// Words after the keyword are dropped and replaced by the phrase chosen by isAdded, so
    /// trailing text such as punctuation is lost.
    /// </summary>
    private string UpdatedLine(string line, bool isAdded)
    {
        // Split() with no arguments splits on any whitespace. Runs of spaces produce empty words,
        // and each one later adds an extra space to the name.
        string[] words = line.Split();
        string item = string.Empty;

        // Stays 0 when no word matches; then no name words are copied and the result is only the
        // fixed phrase.
        int itemIndex = 0;
        for (int i = 0; i < words.Length; i++)
        {
            // Substring match on each word: the first word that contains either keyword anywhere
            // ends the item name.
            if (words[i].Contains("added") || words[i].Contains("removed"))
            {
                itemIndex = i;
                break;
            }
        }

        for (int j = 0; j < itemIndex; j++)
        {
            // Brackets become spaces, and the Trim below removes those spaces only at the ends of
            // a word.
            words[j] = words[j].Replace('[', ' ');
            words[j] = words[j].Replace(']', ' ');
            // Each name word is appended with one trailing space, which also separates the name
            // from the phrase added below.
            item += words[j].Trim().ToUpper() + " ";
        }

        if (isAdded)
        {
            item += "added to inventory";
        }

        else
        {
            item += "removed from inventory";
        }

        // Logs the old and new text of each changed message to the Unity console.
        print("Changed \"" + line + "\" to \"" + item + "\"");
        return item;
    }
}
