/*
 * Ticking build replaces the dialogue lists on this object's PartyMember component with
 * placeholder entries that have their animation fields filled in. It creates one conversation per
 * region, one recovery and one compliment thank-you message, and two angry responses. Start
 * derives the body animation names from the object's name, while the portrait names come from the
 * inspector. Both must be set before build is ticked, because Build copies them into every
 * message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// this is just a tool used for developement and does not build any functionality into the game
[ExecuteInEditMode]
public class PartyMemberConversationBuilder : MonoBehaviour
{

    [SerializeField] private bool build;

    [SerializeField] private string idleAnimation;
    [SerializeField] private string talkAnimation;
    [SerializeField] private string portraitIdle;
    [SerializeField] private string portraitTalk;

    private void Start()
    {
        // Start runs in edit mode too and overwrites any inspector values; an object named Frog
        // gets "frog_idle_neutral" and "frog_talk_neutral".
        idleAnimation = gameObject.name.ToLower() + "_idle_neutral";
        talkAnimation = gameObject.name.ToLower() + "_talk_neutral";
    }

    private void Update()
    {
        if (build)
        {
            build = false;
            Build();
        }
    }

    private void Build()
    {
        // Assigning a new list discards any conversations already on the component, so a second
        // build erases dialogue that was written in.
        GetComponent<PartyMember>().conversations = new List<PartyMemberConversation>();

        // build the conversations
        for (int i = 0; i < 17; i++)
        {
            PartyMemberConversation convo = new PartyMemberConversation();
            convo.conversations = new List<NpcDialougeChain>();
            // The loop index doubles as the region value, so entry i is paired with the enum
            // member whose value is i; the enum must cover 0 through 16.
            convo.region = (ConversationRegion.Region)i;

            NpcDialougeChain npcConvo = new NpcDialougeChain();
            npcConvo.dialogue = new List<NPCMessage>();

            NPCMessage mssg = new NPCMessage();

            mssg.idleTrigger = idleAnimation;
            mssg.animationTrigger = talkAnimation;
            mssg.portraitIdleAnimation = portraitIdle;
            mssg.portraitTalkAnimation = portraitTalk;
            // Each message gets read speed 0.025 and isObject true, the same as the thank-you
            // messages below, and its text is left unset.
            mssg.readSpeed = .025f;
            mssg.isObject = true;

            npcConvo.dialogue.Add(mssg);

            convo.conversations.Add(npcConvo);

            GetComponent<PartyMember>().conversations.Add(convo);
        }

        // The ids are assigned by index after the loop, so they must stay in the same order as the
        // region values cast above.
        GetComponent<PartyMember>().conversations[0].id = "The North";
        GetComponent<PartyMember>().conversations[1].id = "Player House";
        GetComponent<PartyMember>().conversations[2].id = "Hub";
        GetComponent<PartyMember>().conversations[3].id = "Sewer";
        GetComponent<PartyMember>().conversations[4].id = "Tavern";
        GetComponent<PartyMember>().conversations[5].id = "Misc House";
        GetComponent<PartyMember>().conversations[6].id = "Spooky Forest";
        GetComponent<PartyMember>().conversations[7].id = "Bluglands";
        GetComponent<PartyMember>().conversations[8].id = "Palchumville";
        GetComponent<PartyMember>().conversations[9].id = "Docks";
        GetComponent<PartyMember>().conversations[10].id = "Fishing Shop";
        GetComponent<PartyMember>().conversations[11].id = "Mayor House";
        GetComponent<PartyMember>().conversations[12].id = "Pond";
        GetComponent<PartyMember>().conversations[13].id = "Shape Gang";
        GetComponent<PartyMember>().conversations[14].id = "Raff Hideout";
        GetComponent<PartyMember>().conversations[15].id = "Snoodle Cave";
        GetComponent<PartyMember>().conversations[16].id = "General";

        // built recovery confirmation
        GetComponent<PartyMember>().RecoveryThankYou = new List<NPCMessage>();

        NPCMessage rconvo = new NPCMessage();

        rconvo.idleTrigger = idleAnimation;
        rconvo.animationTrigger = talkAnimation;
        rconvo.portraitIdleAnimation = portraitIdle;
        rconvo.portraitTalkAnimation = portraitTalk;
        rconvo.readSpeed = .025f;
        rconvo.isObject = true;

        GetComponent<PartyMember>().RecoveryThankYou.Add(rconvo);

        // build compliment confirmation
        GetComponent<PartyMember>().ComplimentThankYou = new List<NPCMessage>();

        NPCMessage comConvo = new NPCMessage();

        comConvo.idleTrigger = idleAnimation;
        comConvo.animationTrigger = talkAnimation;
        comConvo.portraitIdleAnimation = portraitIdle;
        comConvo.portraitTalkAnimation = portraitTalk;
        comConvo.readSpeed = .025f;
        comConvo.isObject = true;

        GetComponent<PartyMember>().ComplimentThankYou.Add(comConvo);

        // build angry responses
        List<NpcDialougeChain> angryResponses = new List<NpcDialougeChain>();

        NpcDialougeChain aResponse = new NpcDialougeChain();

        NPCMessage angry = new NPCMessage();

        // Angry responses get empty text and read speed 0.03 rather than 0.025, and they leave
        // isObject at its default.
        angry.text = "";

        angry.animationTrigger = talkAnimation;
        angry.idleTrigger = idleAnimation;
        angry.portraitIdleAnimation = portraitIdle;
        angry.portraitTalkAnimation = portraitTalk;
        angry.readSpeed = .03f;

        aResponse.dialogue = new List<NPCMessage>();
        aResponse.dialogue.Add(angry);

        angryResponses.Add(aResponse);

        // A second chain built the same way gives two angry responses.
        NpcDialougeChain aResponse2 = new NpcDialougeChain();

        NPCMessage angry2 = new NPCMessage();

        angry2.text = "";

        angry2.animationTrigger = talkAnimation;
        angry2.idleTrigger = idleAnimation;
        angry2.portraitIdleAnimation = portraitIdle;
        angry2.portraitTalkAnimation = portraitTalk;
        angry2.readSpeed = .03f;

        aResponse2.dialogue = new List<NPCMessage>();
        aResponse2.dialogue.Add(angry2);

        angryResponses.Add(aResponse2);

        // The list is built locally and assigned in one step, which replaces any earlier angry
        // responses.
        GetComponent<PartyMember>().AngryResponses = angryResponses;
    }
}
