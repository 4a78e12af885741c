/*
 * Runs editor tools that rewrite dialogue data and checks the data they leave behind. The tools
 * put inventory text in capitals, set read speeds by line kind, copy NPC lines into customizer
 * chains, and scaffold chains for party members, input boxes and the tonic item. Each test builds
 * objects in Load, toggles the tool's named field, then reads the lists straight back. The helpers
 * put items and characters under inactive parents, so the tools are checked on objects that are
 * not active in the scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static EditorToolScene;

public class EditorToolDialogueTests
{
    // An inventory item as the inventory holds it: inactive, under the inventory.
    static Player2DInventoryItem Item(string name, params NPCMessage[] examine)
    {
        // The item sits under an inactive parent. Tests that need it changed also pass it in
        // through the tool's items field.
        GameObject inventory = new GameObject("Inventory");
        inventory.SetActive(false);
        Player2DInventoryItem item = Child(name, inventory.transform).AddComponent<Player2DInventoryItem>();
        item.examineDialouge.AddRange(examine);
        return item;
    }

    // A character of the world that is not talking now.
    static NPC Character(string name, params NPCMessage[] lines)
    {
        // The character is inactive and is passed to no tool, so a tool that changes its lines has
        // to find it on its own.
        GameObject g = Child(name, new GameObject("World").transform);
        g.SetActive(false);
        NPC npc = g.AddComponent<NPC>();
        BootScene.Set(npc, "npcDialouge", lines.ToList());
        return npc;
    }

    [Fact]
    public void InventoryLinesNameTheItemInCapitals()
    {
        ChangeInventoryName tool = null;
        Player2DInventoryItem bread = null;
        NPC toot = null;
        Load(() =>
        {
            bread = Item("Bread", Line("[bread] added to inventory"));
            bread.usableDialouges.Add(new Usable { otherObjectName = "Duck", interactionDialouge = new List<NPCMessage> { Line("[Bread] removed from inventory.") } });
            // Toot is not in the items list, yet its inventory line is expected to be rewritten;
            // its plain line stays as it is.
            toot = Character("Toot", Line("Here you go."), Line("[toot's tonic] added to inventory"));
            tool = new GameObject("Tools").AddComponent<ChangeInventoryName>();
            BootScene.Set(tool, "items", new[] { bread.gameObject });
        });

        Toggle(tool, "fix");

        Assert.Equal("BREAD added to inventory", bread.examineDialouge[0].text);
        // The brackets go, the name is upper-cased whatever its case was, and the trailing full
        // stop is dropped.
        Assert.Equal("BREAD removed from inventory", bread.usableDialouges[0].interactionDialouge[0].text);
        Assert.Equal(new[] { "Here you go.", "TOOT'S TONIC added to inventory" }, toot.GetDialogue().Select(m => m.text));
    }

    [Theory]
    [InlineData("[old KEY] removed from inventory", "OLD KEY removed from inventory")]
    [InlineData("You put [Fish] in the bag, added to inventory!", "YOU PUT FISH IN THE BAG, added to inventory")]
    [InlineData("I added salt to the soup.", "I added salt to the soup.")]
    public void AnInventoryLineKeepsTheWordsBeforeAddedOrRemoved(string line, string updated)
    {
        ChangeInventoryName tool = null;
        NPC npc = null;
        Load(() =>
        {
            npc = Character("Cook", Line(line));
            tool = new GameObject("Tools").AddComponent<ChangeInventoryName>();
        });

        Toggle(tool, "fix");

        // Traced on the second case: the words before "added to inventory" are upper-cased with
        // the brackets removed, and the "!" after the phrase is dropped. The third line, which has
        // "added" but no inventory phrase, is kept as written.
        Assert.Equal(updated, npc.GetDialogue()[0].text);
    }

    [Fact]
    public void ReadSpeedsChangeForTheBuddyOrForObjects()
    {
        UpdateReadSpeeds tool = null;
        Player2DInventoryItem item = null;
        NPC npc = null;
        NPCDialougeCustomizer customizer = null;
        Load(() =>
        {
            // Lines are tagged object, buddy or neither. The asserts below treat 0.05 as the speed
            // of lines left untouched.
            item = Item("Rope", Line("A rope.", isObject: true), Line("Nice rope!", isBuddy: true));
            npc = Character("Sign", Line("WELCOME", isObject: true), Line("A sign.", isBuddy: true), Line("Hi."));
            customizer = Child("Sa", new GameObject("People").transform).AddComponent<NPCDialougeCustomizer>();
            customizer.gameObject.SetActive(false);
            customizer.dialougeList.Add(Chain("", Line("Hello!"), Line("Hi, Sa.", isBuddy: true)));
            tool = new GameObject("Tools").AddComponent<UpdateReadSpeeds>();
            BootScene.Set(tool, "items", new[] { item.gameObject });
            BootScene.Set(tool, "newBuddySpeed", 0.02f);
            BootScene.Set(tool, "newObjectSpeed", 0.03f);
        });

        Toggle(tool, "updateBuddySpeeds");
        // updateBuddySpeeds sets 0.02 on buddy lines in the listed item, the NPC and the inactive
        // customizer's chain, and leaves every other line at 0.05.
        Assert.Equal(new[] { 0.05f, 0.02f }, item.examineDialouge.Select(m => m.readSpeed));
        Assert.Equal(new[] { 0.05f, 0.02f, 0.05f }, npc.GetDialogue().Select(m => m.readSpeed));
        Assert.Equal(new[] { 0.05f, 0.02f }, customizer.dialougeList[0].dialogue.Select(m => m.readSpeed));

        Toggle(tool, "updateObjectSpeeds");
        // updateObjectSpeeds then sets 0.03 on object lines only; the buddy lines keep their 0.02.
        Assert.Equal(new[] { 0.03f, 0.02f }, item.examineDialouge.Select(m => m.readSpeed));
        Assert.Equal(new[] { 0.03f, 0.02f, 0.05f }, npc.GetDialogue().Select(m => m.readSpeed));
    }

    [Fact]
    public void AnNPCsReadSpeedChangesOnlyItsOwnPlainLines()
    {
        NPCReadSpeedUpdater tool = null;
        NPCDialougeCustomizer customizer = null;
        Event_PromptDecision prompt = null;
        Load(() =>
        {
            GameObject morton = new GameObject("Morton");
            customizer = Idle<NPCDialougeCustomizer>(morton);
            // Only the first line is plain. The buddy line, the object line and the isEmpty line
            // all keep 0.05.
            customizer.dialougeList.Add(Chain("", Line("Hmm."), Line("Hi.", isBuddy: true), Line("A hat.", isObject: true), new NPCMessage { isEmpty = true, readSpeed = 0.05f }));
            prompt = Idle<Event_PromptDecision>(morton);
            prompt.choiceADialouge = Chain("", Line("Yes!"));
            prompt.choiceBDialouge = Chain("", Line("No.", isBuddy: true));
            tool = morton.AddComponent<NPCReadSpeedUpdater>();
            BootScene.Set(tool, "newReadSpeed", 0.01f);
            BootScene.Set(tool, "decisionPrompts", new List<Event_PromptDecision> { prompt });
        });

        Toggle(tool, "update");

        Assert.Equal(new[] { 0.01f, 0.05f, 0.05f, 0.05f }, customizer.dialougeList[0].dialogue.Select(m => m.readSpeed));
        // The listed decision prompts follow the same rule: choice A's plain line takes 0.01,
        // while choice B's buddy line keeps 0.05.
        Assert.Equal(0.01f, prompt.choiceADialouge.dialogue[0].readSpeed);
        Assert.Equal(0.05f, prompt.choiceBDialouge.dialogue[0].readSpeed);
    }

    [Fact]
    public void AnNPCsLinesBecomeACustomizerChain()
    {
        AddNPCToCustomizer tool = null;
        NPC npc = null;
        NPCDialougeCustomizer customizer = null;
        Load(() =>
        {
            GameObject rudy = new GameObject("Rudy");
            npc = Idle<NPC>(rudy);
            BootScene.Set(npc, "npcDialouge", new List<NPCMessage> { Line("Woof."), Line("Woof woof.") });
            customizer = Idle<NPCDialougeCustomizer>(rudy);
            customizer.dialougeList.Add(Chain("", Line("Old.")));
            tool = rudy.AddComponent<AddNPCToCustomizer>();
        });

        Toggle(tool, "fix");

        // The NPC's lines are appended as a second chain after the existing one, with content
        // equal to GetDialogue.
        Assert.Equal(2, customizer.dialougeList.Count);
        Assert.Equal(npc.GetDialogue(), customizer.dialougeList[1].dialogue);
    }

    [Fact]
    public void APartyMembersChatsAreScaffoldedForEveryRegion()
    {
        PartyMemberConversationBuilder tool = null;
        PartyMember member = null;
        Load(() =>
        {
            GameObject crank = new GameObject("Crank");
            member = Idle<PartyMember>(crank);
            tool = crank.AddComponent<PartyMemberConversationBuilder>();
            BootScene.Set(tool, "portraitIdle", "crank_portrait_idle");
            BootScene.Set(tool, "portraitTalk", "crank_portrait_talk");
        });

        Toggle(tool, "build");

        // There is one conversation per region, seventeen in all, with ids in the order of the
        // Region enum values 0 to 16; the last is General.
        Assert.Equal(new[] { "The North", "Player House", "Hub", "Sewer", "Tavern", "Misc House", "Spooky Forest", "Bluglands", "Palchumville", "Docks",
            "Fishing Shop", "Mayor House", "Pond", "Shape Gang", "Raff Hideout", "Snoodle Cave", "General" }, member.conversations.Select(c => c.id));
        Assert.Equal(Enumerable.Range(0, 17).Select(i => (ConversationRegion.Region)i), member.conversations.Select(c => c.region));
        NPCMessage chat = member.conversations[16].conversations.Single().dialogue.Single();
        // The single chat line takes its animation names from the lower-cased object name, crank,
        // plus a neutral suffix, and its portrait animations from the two fields given to the
        // tool.
        Assert.Equal(new[] { "crank_idle_neutral", "crank_talk_neutral", "crank_portrait_idle", "crank_portrait_talk" },
            new[] { chat.idleTrigger, chat.animationTrigger, chat.portraitIdleAnimation, chat.portraitTalkAnimation });
        Assert.True(chat.isObject);
        Assert.Equal("crank_talk_neutral", member.RecoveryThankYou.Single().animationTrigger);
        Assert.Equal("crank_idle_neutral", member.ComplimentThankYou.Single().idleTrigger);
        // There are two angry responses, each a single line at read speed 0.03.
        Assert.Equal(new[] { 0.03f, 0.03f }, member.AngryResponses.Select(r => r.dialogue.Single().readSpeed));
    }

    [Theory]
    [InlineData(Event_OpenInputBox.InputBoxEvents.YesNo, "YES RESPONSE|NO RESPONSE|MISC RESPONSE")]
    [InlineData(Event_OpenInputBox.InputBoxEvents.Specific, "CORRECT RESPONSE|WRONG RESPONSE")]
    [InlineData(Event_OpenInputBox.InputBoxEvents.Number, "CORRECT RESPONSE|WRONG RESPONSE|NO NUMBER RESPONSE")]
    [InlineData(Event_OpenInputBox.InputBoxEvents.SetMoveName, "")]
    public void AnInputBoxGetsAResponseChainForEachAnswer(Event_OpenInputBox.InputBoxEvents inputEvent, string ids)
    {
        Event_OpenInputBox tool = null;
        Load(() =>
        {
            tool = new GameObject("Numbley").AddComponent<Event_OpenInputBox>();
            tool.inputEvent = inputEvent;
        });

        Toggle(tool, "build");

        // Each answer kind gets one response chain, in order. SetMoveName gets none, so its joined
        // ids are empty.
        Assert.Equal(ids, string.Join("|", tool.responses.Select(r => r.id)));
    }

    [Fact]
    public void TootsTonicBecomesAnItemInteraction()
    {
        TonicResponseController tool = null;
        NPCDialougeCustomizer customizer = null;
        Load(() =>
        {
            GameObject scroobert = new GameObject("Scroobert");
            customizer = Idle<NPCDialougeCustomizer>(scroobert);
            customizer.dialougeList.Add(Chain("", new NPCMessage { text = "Hi!", animationTrigger = "scroobert_talk", idleTrigger = "scroobert_idle", readSpeed = 0.04f }));
            tool = scroobert.AddComponent<TonicResponseController>();
        });

        Toggle(tool, "addItem");

        // There is exactly one Usable, for Toot's Tonic: an event line that runs the tool itself,
        // then an empty SKIP line. Both lines use the chain's idle trigger for animation and idle
        // alike, and take its 0.04 read speed.
        Usable tonic = customizer.specificItemInteraction.Single();
        Assert.Equal("Toot's Tonic", tonic.otherObjectName);
        Assert.Equal(new[] { "Event [Tonic Response]", "SKIP" }, tonic.interactionDialouge.Select(m => m.text));
        Assert.Same(tool, tonic.interactionDialouge[0].eventToPerform);
        Assert.True(tonic.interactionDialouge[1].isEmpty);
        Assert.All(tonic.interactionDialouge, m => Assert.Equal(new object[] { "scroobert_idle", "scroobert_idle", 0.04f }, new object[] { m.animationTrigger, m.idleTrigger, m.readSpeed }));
    }
}
