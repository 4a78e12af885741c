/*
 * When the party is already full at three members, this event replaces the last line of the NPC's
 * dialogue with a swap offer built at runtime. The offer is two spoken lines followed by a yes/no
 * input box. Answering yes asks which of PartyManager children 1 and 2 to replace and opens a
 * typed-answer box. Each accepted name runs a copy of the original yes dialogue that ends in a
 * join event aimed at slot 1 or slot 2; any other answer gets an apology and a jump back. Every
 * input-box, jump and join component is added to this GameObject and kept in fields so Update can
 * destroy them after the conversation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Event_CheckCanJoinParty : NPC_Event
{
    /// <summary>
    /// These trigger names are copied onto every generated message. Spoken lines use the talk
    /// variants, and the lines that carry events mostly use the idle variants.
    /// </summary>
    [SerializeField]
    private string talkTrigger;
    [SerializeField]
    private string idleTrigger;
    [SerializeField]
    private string portraitTalkTrigger;
    [SerializeField]
    private string portraitIdleTrigger;
    [SerializeField]
    private GameObject inputBoxObject;
    /// <summary>
    /// These are template events from the normal recruitment flow. originalBoxPrompt supplies the
    /// yes/no responses and the yes chain that gets copied. originalPartyJoinEvent supplies the
    /// character id, glitch effects, linked objects and item for the two generated join events.
    /// </summary>
    [SerializeField]
    private Event_OpenInputBox originalBoxPrompt;
    [SerializeField]
    private Event_JoinParty originalPartyJoinEvent;

    /// <summary>
    /// QuestionSwap creates these components, and they are held here so Update can destroy them
    /// later.
    /// </summary>
    private Event_OpenInputBox yesNoPrompt;
    private Event_OpenInputBox partySelectPrompt;
    private Event_JumpToDialogueLine jumpEvent;
    private Event_JoinParty joinPartyEventA, joinPartyEventB;
    /// <summary>
    /// Set when QuestionSwap adds components, and cleared once Update has removed them.
    /// </summary>
    private bool canClear;

    /// <summary>
    /// With any count other than three, nothing is changed and the NPC's authored dialogue plays
    /// on. EndEvent runs in both cases.
    /// </summary>
    public override void DoEvent()
    {
        if (PartyManager.manager.GetPartyCount() == 3)
        {
            QuestionSwap();
           
        }

        EndEvent();
    }

    void Update()
    {
        // Waits until the NPC's initiated flag is false, so the generated events stay alive while
        // queued messages still reference them. Resetting the flag makes the cleanup run once per
        // setup.
        if (canClear && GetComponent<NPC>().initiated == false)
        {
            Destroy(yesNoPrompt);
            Destroy(partySelectPrompt);
            Destroy(jumpEvent);
            Destroy(joinPartyEventA);
            Destroy(joinPartyEventB);

            canClear = false;
        }
    }

    private void QuestionSwap()
    {
        canClear = true;
        // Drops the last line of the NPC's current dialogue, which must not be empty, so the
        // generated sequence handed to AddDialouge at the end takes its place.
        GetComponent<NPC>().GetDialogue().RemoveAt(GetComponent<NPC>().GetDialogue().Count - 1);

        List<NPCMessage> questionSerquence = new List<NPCMessage>();

        NPCMessage partyFull = new NPCMessage();
        partyFull.text = "Although, it looks like your party is already full.";
        partyFull.readSpeed = .03f;
        partyFull.animationTrigger = talkTrigger;
        partyFull.idleTrigger = idleTrigger;
        partyFull.portraitIdleAnimation = portraitIdleTrigger;
        partyFull.portraitTalkAnimation = portraitTalkTrigger;
        questionSerquence.Add(partyFull);

        NPCMessage wannaSwap = new NPCMessage();
        wannaSwap.text = "Would you like to swap someone out?";
        wannaSwap.readSpeed = .03f;
        wannaSwap.animationTrigger = talkTrigger;
        wannaSwap.idleTrigger = idleTrigger;
        wannaSwap.portraitIdleAnimation = portraitIdleTrigger;
        wannaSwap.portraitTalkAnimation = portraitTalkTrigger;
        questionSerquence.Add(wannaSwap);

        NPCMessage promptYesNo = new NPCMessage();
        promptYesNo.text = "Event [Prompt]";
        promptYesNo.readSpeed = .03f;
        promptYesNo.readSpeed = .03f;
        promptYesNo.animationTrigger = idleTrigger;
        promptYesNo.idleTrigger = idleTrigger;
        promptYesNo.portraitIdleAnimation = portraitIdleTrigger;
        promptYesNo.portraitTalkAnimation = portraitTalkTrigger;
        // Each call adds fresh components to this GameObject, which is why canClear was set at the
        // start.
        yesNoPrompt = gameObject.AddComponent<Event_OpenInputBox>();
        yesNoPrompt.inputBox = inputBoxObject;
        promptYesNo.eventToPerform = yesNoPrompt;

        // A new list is built so that replacing index 0 below leaves originalBoxPrompt's own list
        // unchanged. The chain objects at the other indices are shared, so the no and misc answers
        // behave as in the original prompt.
        yesNoPrompt.responses = new List<NpcDialougeChain>();
        foreach(NpcDialougeChain chain in originalBoxPrompt.responses)
        {
            yesNoPrompt.responses.Add(chain);
        }

        NpcDialougeChain yesSwap = new NpcDialougeChain();
        List<NPCMessage> yesSwapList = new List<NPCMessage>();

            NPCMessage whichPartyMember = new NPCMessage();
            // The names come from PartyManager children 1 and 2, the only slots the generated join
            // events replace. Slot 0 is never offered.
            whichPartyMember.text = "Should I change spots with " + PartyManager.manager.transform.GetChild(1).gameObject.name.ToUpper() + " or " + PartyManager.manager.transform.GetChild(2).gameObject.name.ToUpper() + "?";
            whichPartyMember.portraitTalkAnimation = portraitTalkTrigger;
            whichPartyMember.portraitIdleAnimation = portraitIdleTrigger;
            whichPartyMember.animationTrigger = talkTrigger;
            whichPartyMember.idleTrigger = idleTrigger;
            whichPartyMember.readSpeed = .03f;
            yesSwapList.Add(whichPartyMember);

            NPCMessage promptPartyMemberSelect = new NPCMessage();
            promptPartyMemberSelect.text = "Event [Prompt 2]";
            promptPartyMemberSelect.portraitTalkAnimation = portraitIdleTrigger;
            promptPartyMemberSelect.portraitIdleAnimation = portraitIdleTrigger;
            promptPartyMemberSelect.animationTrigger = idleTrigger;
            promptPartyMemberSelect.idleTrigger = idleTrigger;
            partySelectPrompt = gameObject.AddComponent<Event_OpenInputBox>();
            partySelectPrompt.inputEvent = Event_OpenInputBox.InputBoxEvents.AnswerResponsePair;
            // Each accepted answer is the first whitespace-separated word of the child's name in
            // lower case. For example, a member named "Red Fox" is shown as RED FOX in the
            // question and answered with red.
            partySelectPrompt.specificAnswers = new string[2];
            partySelectPrompt.specificAnswers[0] = PartyManager.manager.transform.GetChild(1).gameObject.name.ToLower().Split()[0];
            partySelectPrompt.specificAnswers[1] = PartyManager.manager.transform.GetChild(2).gameObject.name.ToLower().Split()[0];
            partySelectPrompt.inputBox =  inputBoxObject;

                // This chain is used for any answer that matches neither name: an apology followed
                // by the jump event.
                NpcDialougeChain invalidResponse = new NpcDialougeChain();
                List<NPCMessage> invalidList = new List<NPCMessage>();

                NPCMessage invalidMessage = new NPCMessage();
                invalidMessage.text = "Oh, sorry I don't think that's an option.";
                invalidMessage.portraitIdleAnimation = portraitIdleTrigger;
                invalidMessage.portraitTalkAnimation = portraitTalkTrigger;
                invalidMessage.animationTrigger = talkTrigger;
                invalidMessage.idleTrigger = idleTrigger;
                invalidMessage.readSpeed = .03f;
                invalidList.Add(invalidMessage);

                jumpEvent = gameObject.AddComponent<Event_JumpToDialogueLine>();
                // These settings go to Event_JumpToDialogueLine as they are: a jump of -4 with two
                // lines removed.
                jumpEvent.jumpCount = -4;
                jumpEvent.removeLines = true;
                jumpEvent.removeCount = 2;
                    NPCMessage jumpMessage = new NPCMessage();
                    jumpMessage.text = "Event [Jump]";
                    jumpMessage.portraitIdleAnimation = portraitIdleTrigger;
                    jumpMessage.portraitTalkAnimation = portraitIdleTrigger;
                    jumpMessage.animationTrigger = idleTrigger;
                    jumpMessage.idleTrigger = idleTrigger;
                    jumpMessage.readSpeed = .03f;
                    jumpMessage.eventToPerform = jumpEvent;
                    invalidList.Add(jumpMessage);
                invalidResponse.dialogue = invalidList;

                NpcDialougeChain partyMemberResponseA = new NpcDialougeChain();
                List<NPCMessage> partyMemberAList = new List<NPCMessage>();

                // Every message of the original yes chain is copied rather than reused, because
                // the last copy's eventToPerform is replaced below and the original message must
                // keep its own event. readSpeed is forced to .03 on each copy.
                foreach(NPCMessage message in originalBoxPrompt.responses[0].dialogue)
                {
                    NPCMessage copyMessage = new NPCMessage();
                    copyMessage.text = message.text;
                    copyMessage.portraitTalkAnimation = message.portraitTalkAnimation;
                    copyMessage.portraitIdleAnimation = message.portraitIdleAnimation;
                    copyMessage.animationTrigger = message.animationTrigger;
                    copyMessage.idleTrigger = message.idleTrigger;
                    copyMessage.readSpeed = .03f;
                    copyMessage.eventToPerform = message.eventToPerform;
                    partyMemberAList.Add(copyMessage);
                }

                    joinPartyEventA = gameObject.AddComponent<Event_JoinParty>();
                    joinPartyEventA.id = originalPartyJoinEvent.id;
                    // The slot index matches the child whose name is listed first in the question.
                    joinPartyEventA.targetReplaceSlot = 1;
                    joinPartyEventA.splitGlitcher = originalPartyJoinEvent.splitGlitcher;
                    joinPartyEventA.extraGlitchers = originalPartyJoinEvent.extraGlitchers;
                    joinPartyEventA.objectsToToggle = originalPartyJoinEvent.objectsToToggle;
                    joinPartyEventA.partyItem = originalPartyJoinEvent.partyItem;
                    joinPartyEventA.objectsToEnable = originalPartyJoinEvent.objectsToEnable;

                // The original yes chain needs at least one message; otherwise this index is -1
                // and throws.
                partyMemberAList[partyMemberAList.Count - 1].eventToPerform = joinPartyEventA;
            partyMemberResponseA.dialogue = partyMemberAList;

                NpcDialougeChain partyMemberResponseB = new NpcDialougeChain();
                List<NPCMessage> partyMemberBList = new List<NPCMessage>();
                foreach (NPCMessage message in originalBoxPrompt.responses[0].dialogue)
                {
                    NPCMessage copyMessage = new NPCMessage();
                    copyMessage.text = message.text;
                    copyMessage.portraitTalkAnimation = message.portraitTalkAnimation;
                    copyMessage.portraitIdleAnimation = message.portraitIdleAnimation;
                    copyMessage.animationTrigger = message.animationTrigger;
                    copyMessage.idleTrigger = message.idleTrigger;
                    copyMessage.readSpeed = .03f;
                    copyMessage.eventToPerform = message.eventToPerform;
                    partyMemberBList.Add(copyMessage);
                }

                    joinPartyEventB = gameObject.AddComponent<Event_JoinParty>();
                    joinPartyEventB.id = originalPartyJoinEvent.id;
                    joinPartyEventB.targetReplaceSlot = 2;
                    joinPartyEventB.splitGlitcher = originalPartyJoinEvent.splitGlitcher;
                    joinPartyEventB.extraGlitchers = originalPartyJoinEvent.extraGlitchers;
                    joinPartyEventB.objectsToToggle = originalPartyJoinEvent.objectsToToggle;
                    joinPartyEventB.partyItem = originalPartyJoinEvent.partyItem;
                    joinPartyEventB.objectsToEnable = originalPartyJoinEvent.objectsToEnable;
                partyMemberBList[partyMemberBList.Count - 1].eventToPerform = joinPartyEventB;
            partyMemberResponseB.dialogue = partyMemberBList;

            // Order matters here. Responses 0 and 1 line up with specificAnswers 0 and 1, and the
            // invalid chain sits last at index 2.
            partySelectPrompt.responses = new List<NpcDialougeChain>();
            partySelectPrompt.responses.Add(partyMemberResponseA);
            partySelectPrompt.responses.Add(partyMemberResponseB);
            partySelectPrompt.responses.Add(invalidResponse);

            promptPartyMemberSelect.eventToPerform = partySelectPrompt;
            yesSwapList.Add(promptPartyMemberSelect);
        yesSwap.dialogue = yesSwapList;

        // Only the yes answer at index 0 is redirected into the swap branch. The no and misc
        // chains stay as copied.
        yesNoPrompt.responses[0] = yesSwap;
        yesNoPrompt.inputEvent = Event_OpenInputBox.InputBoxEvents.YesNo;

        questionSerquence.Add(promptYesNo);

         // Hands the three-message sequence to the NPC in place of the line removed at the start.
         GetComponent<NPC>().AddDialouge(questionSerquence);    
    }
}
