/*
 * Shows a two-way decision box during NPC dialogue and adds the follow-up chain for the chosen
 * answer to the NPC's dialogue. DoEvent opens the box but does not end the event. The event ends
 * only in SubmitResponse, and the decision box is handed this instance through Setup. Unless
 * ignorePreviousShow is set, the message box stays visible with its own logic disabled and shows
 * the earlier line again, and SubmitResponse restores it. Placeholder tokens in both chains are
 * filled once, in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class Event_PromptDecision : NPC_Event
{
    [SerializeField]
    private GameObject decisionBox;
    [SerializeField]
    private DecisionType decisionType;
    [SerializeField]
    private GameObject messageBox;

    /// <summary>
    /// Follow-up lines for each answer. Start rewrites their text in place, so the filled-in text
    /// is what later gets added.
    /// </summary>
    public NpcDialougeChain choiceADialouge;
    public NpcDialougeChain choiceBDialouge;
    /// <summary>
    /// When set, the chain for that choice is spliced in with InsertDialouge; otherwise it is
    /// appended with AddDialouge.
    /// </summary>
    [SerializeField]
    private bool insertA;
    [SerializeField]
    private bool insertB;
    public bool usesPlayerPrefs;
    /// <summary>
    /// When set, the message box is left untouched both when the box opens and when the answer
    /// comes in.
    /// </summary>
    [SerializeField]
    private bool ignorePreviousShow;
    public override void DoEvent()
    {
        OpenDecisionBox();      
    }

    private void Start()
    {
        ParsePlayerPrefs();
    }
    private void ParsePlayerPrefs()
    {


        // Only messages flagged usesPlayerVariable are rewritten. For example, "Hi [ANIMAL]" with
        // Player_Animal "Fox" becomes "Hi fox".
        foreach (NPCMessage message in choiceADialouge.dialogue)
        {
            if (message.usesPlayerVariable == true)
            {
                message.text = message.text.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));
                message.text = message.text.Replace("[ANIMAL]", ZPlayerPrefs.GetString("Player_Animal").ToLower());
                message.text = message.text.Replace("[GREET]", ZPlayerPrefs.GetString("Player_Greet"));
                message.text = message.text.Replace("[COLOR]", ZPlayerPrefs.GetString("Player_Color"));
                message.text = message.text.Replace("[BUDDY]", ZPlayerPrefs.GetString("Buddy_Name"));
                message.text = message.text.Replace("[SEASON]", ZPlayerPrefs.GetString("Player_Season"));

                // [ITEM] is replaced only if this object also has an inventory item component;
                // without one, the token stays in the text.
                if(GetComponent<Player2DInventoryItem>() != null)
                {
                    message.text = message.text.Replace("[ITEM]", GetComponent<Player2DInventoryItem>().itemName);

                }

            }
        }
        foreach (NPCMessage message in choiceBDialouge.dialogue)
        {
            if (message.usesPlayerVariable == true)
            {
                message.text = message.text.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));
                message.text = message.text.Replace("[ANIMAL]", ZPlayerPrefs.GetString("Player_Animal").ToLower());
                message.text = message.text.Replace("[GREET]", ZPlayerPrefs.GetString("Player_Greet"));
                message.text = message.text.Replace("[COLOR]", ZPlayerPrefs.GetString("Player_Color"));
                message.text = message.text.Replace("[BUDDY]", ZPlayerPrefs.GetString("Buddy_Name"));
                message.text = message.text.Replace("[SEASON]", ZPlayerPrefs.GetString("Player_Season"));

                if (GetComponent<Player2DInventoryItem>() != null)
                {
                    message.text = message.text.Replace("[ITEM]", GetComponent<Player2DInventoryItem>().itemName);

                }

            }
        }
    }

    private void OpenDecisionBox()
    {
        if (!ignorePreviousShow)
        {
            messageBox.gameObject.SetActive(true);
            messageBox.gameObject.transform.GetChild(0).gameObject.SetActive(true);
            // Disabling MessageBox stops its per-frame logic while the decision is shown. The
            // first child and the waiter are made active so the box still looks open.
            messageBox.GetComponent<MessageBox>().enabled = false;
            if (messageBox.GetComponent<MessageBox>().messageWaiter != null)
            {
                messageBox.GetComponent<MessageBox>().messageWaiter.gameObject.SetActive(true);
            }
            // Reads the entry just before the NPC's current index. If that entry has an event, the
            // entry before it is shown again, wrapped by FixLines. For example, index 5 checks
            // entry 4 and shows entry 3.
            if (GetComponent<NPC>().GetDialogue()[GetComponent<NPC>().GetCurrentIndex() - 1].eventToPerform != null)
            {

                messageBox.GetComponent<MessageBox>().SetText(FixLines(GetComponent<NPC>().GetDialogue()[GetComponent<NPC>().GetCurrentIndex() - 2].text));

            }

        }

        decisionBox.SetActive(true);
        decisionBox.GetComponent<Player2DDecisionBox>().Setup(decisionType, this);

    }

    public void SubmitResponse(Choice choice)
    {
        // The message box is reactivated even when ignorePreviousShow is set.
        messageBox.SetActive(true);

        switch (choice)
        {
            case Choice.ChoiceA:
                if (!insertA)
                {
                    GetComponent<NPC>().AddDialouge(choiceADialouge.dialogue);
                }else
                {
                    GetComponent<NPC>().InsertDialouge(choiceADialouge.dialogue);
                }               
                break;
            case Choice.ChoiceB:
                if (!insertB)
                {
                    GetComponent<NPC>().AddDialouge(choiceBDialouge.dialogue);
                }else
                {
                    GetComponent<NPC>().InsertDialouge(choiceBDialouge.dialogue);
                }
                    break;
        }


        // Undoes the visibility changes made in OpenDecisionBox and hands control back to the
        // MessageBox.
        if (!ignorePreviousShow)
        {
            if (messageBox.GetComponent<MessageBox>().messageWaiter != null)
            {
                messageBox.GetComponent<MessageBox>().messageWaiter.gameObject.SetActive(false);
            }

            messageBox.gameObject.transform.GetChild(0).gameObject.SetActive(false);
            messageBox.GetComponent<MessageBox>().enabled = true;

        }


        EndEvent();
    }
    /// <summary>
    /// Re-wraps text at spaces so no line runs past the maximum, which is read from the NPC's
    /// MessageBoxObject rather than the messageBox field. With a maximum of 10 and "aaaa bbbb
    /// cccc": after "aaaa bbbb " the count is 10, and adding cccc makes it 14. The last space is
    /// then cut, a newline is added and cccc is tried again on a fresh line. The result is "aaaa
    /// bbbb\ncccc " with a trailing space.
    /// </summary>
    private string FixLines(string targetString)
    {
        string[] words = targetString.Split(' ');
        string returnVal = string.Empty;
        int charCount = 0;

        for (int i = 0; i < words.Length; i++)
        {
            var currentWord = words[i];
            returnVal += currentWord;
            charCount += currentWord.Length;

            // The second test keeps a single word longer than the maximum from being retried
            // forever; such a word is left on its own line instead.
            if (charCount > GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().GetMax() && charCount > currentWord.Length)
            {
                i--;
                returnVal = returnVal.Remove(returnVal.LastIndexOf(" "));
                returnVal += '\n';

                charCount = 0;
            }
            else
            {
                returnVal += ' ';
                charCount += 1;
            }
        }

        return returnVal;
    }


}
