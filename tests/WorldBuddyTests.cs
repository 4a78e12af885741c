/*
 * Checks the buddy's 2D world talk: the B key's button dialogue, which changes by region and falls
 * back to a default chain, and buddy triggers that speak once and are saved as met. Both tests
 * build the scene in Load, with the optional second callback seeding the save, then create the
 * player's body, move with keys, and read every line from the message boxes. The button's first
 * talk, regional chain and press count are checked against saved keys.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;
using static OverworldScene;

public class WorldBuddyTests
{
    // B talks to the buddy: first its first talk, then, in a region, the region's chain, and once that is spent a default.
    [Fact]
    public void BTalksFirstThenTheRegionsChainThenADefault()
    {
        NPC buddy = null;
        Load(() =>
        {
            buddy = Npc("BuddyButton", Vector3.zero);
            // The button is parented to the player at zero offset, so it goes wherever the player
            // goes.
            buddy.transform.SetParent(GameObject.Find("Player").transform, false);
            buddy.GetComponent<BoxCollider2D>().isTrigger = true;
            BuddyButtonController button = buddy.gameObject.AddComponent<BuddyButtonController>();
            BootScene.Set(button, "FirstConversation", Chain(Line("I'm your button.")));
            // The default list has four chains; the test later accepts either "Hi!" or "Ho."
            // because it does not pin which one is chosen.
            BootScene.Set(button, "DEFAULT", new List<NpcDialougeChain> { Chain(Line("Hi!"), Line("")), Chain(Line("Ho.")), Chain(Line("Ho.")), Chain(Line("Ho.")) });
            BootScene.Set(button, "SeasonReplies", new List<NPCMessage> { Line("Cold!"), Line("Warm!"), Line("Fresh!"), Line("Leaves!") });
            BootScene.Set(button, "SHED", new List<NpcDialougeChain> { Chain(Line("The shed creaks.")) });
            // The shed region lies one unit below the player, which holding S for 0.4 seconds
            // reaches.
            Box2D("Shed", new Vector3(0f, -1f, 0f), 0.5f, true, "BuddyRegion").AddComponent<BuddyButtonRegion>().myLocation = BuddyButtonRegion.Location.SHED;
        });
        Body();
        MessageBox box = buddy.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.B);
        Assert.Equal(new[] { "I'm your button." }, ReadAll(box));
        Hold(KeyCode.S, 0.4f);
        Press(KeyCode.B);
        // Inside the shed region B gives the shed's single chain; a third press has nothing left
        // there and falls back to a default.
        Assert.Equal(new[] { "The shed creaks." }, ReadAll(box));
        Press(KeyCode.B);
        Assert.Contains(ReadAll(box)[0], new[] { "Hi!", "Ho." });
        // After three presses FirstBuddyButton is 1 and BuddyButtonCount is 3.
        Assert.Equal((1, 3), (ZPlayerPrefs.GetInt("FirstBuddyButton"), ZPlayerPrefs.GetInt("BuddyButtonCount")));
        AssertNoErrors();
    }

    // A buddy trigger walked into speaks once and is saved as met; a trigger met before is gone, unless it resets on start.
    [Theory]
    [InlineData(false, false)]
    [InlineData(true, false)]
    [InlineData(true, true)]
    public void ABuddyTriggerSpeaksOnceAndIsSavedUnlessReset(bool metBefore, bool resetOnStart)
    {
        NPC trigger = null;
        Load(() =>
        {
            trigger = Npc("Note", new Vector3(0f, -1f, 0f));
            trigger.tag = "Buddy";
            trigger.GetComponent<BoxCollider2D>().isTrigger = true;
            Say(trigger, Line("Careful here."));
            BuddyMsgTrigger msg = trigger.gameObject.AddComponent<BuddyMsgTrigger>();
            BootScene.Set(msg, "triggerID", "NoteSeen");
            BootScene.Set(msg, "resetOnStart", resetOnStart);
        }, () => { if (metBefore) ZPlayerPrefs.SetInt("NoteSeen", 1); });
        Body();
        // A trigger met before is gone after loading unless resetOnStart is set, in which case it
        // stays.
        Assert.Equal(!metBefore || resetOnStart, trigger != null);
        if (metBefore && !resetOnStart) return;
        // A resetting trigger also deletes its saved key, so the walk below starts from unmet.
        Assert.False(ZPlayerPrefs.HasKey("NoteSeen"));

        Hold(KeyCode.S, 0.4f);
        Assert.Equal(new[] { "Careful here." }, ReadAll(trigger.MessageBoxObject.GetComponent<MessageBox>()));
        // Walking down into the trigger speaks its line once and saves NoteSeen as 1.
        Assert.Equal(1, ZPlayerPrefs.GetInt("NoteSeen"));
        Game.Run(0.3f);
        // The trigger is destroyed within 0.3 seconds of speaking.
        Assert.True(trigger == null);
        AssertNoErrors();
    }
}
