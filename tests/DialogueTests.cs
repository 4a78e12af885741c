/*
 * Drives a 2D dialogue scene through its test host and checks what the player sees. Key presses,
 * an animation event, item use and walking start an NPC's dialogue. The tests then read back the
 * text typed into message boxes, the player's frozen state and saved prefs. Each test builds its
 * scene in the first Load callback and keeps references to the NPC and its boxes from there. The
 * second callback seeds the saved prefs that lines fill in, such as Player_Name for [PLAYER].
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;

public class DialogueTests
{
    [Fact]
    public void SpaceFacingAnNpcTypesItsLinesPagesThemAndFreesThePlayer()
    {
        NPC npc = null;
        Load(() =>
        {
            npc = Npc();
            // Player_Name is Rob, so [PLAYER] must read as "Hi, Rob!", and ReadAll must page
            // through exactly these two texts.
            Say(npc, Line("Hi, [PLAYER]!"), Line("Bye."));
        }, () => ZPlayerPrefs.SetString("Player_Name", "Rob"));
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        // The player is frozen while the dialogue is open. Once the last line is paged past, the
        // box is deactivated, the player is free again and initiated is cleared.
        Assert.True(Player2D.player.Frozen());
        Assert.Equal(new[] { "Hi, Rob!", "Bye." }, ReadAll(box));
        Assert.False(box.gameObject.activeSelf);
        Assert.False(Player2D.player.Frozen());
        Assert.False(npc.initiated);
        AssertNoErrors();
    }

    [Theory]
    [InlineData(null, "hey, Rob! Ask Palchum about the\nlong road north.")]
    [InlineData("Sam", "hey, Rob! Ask Sam about the long\nroad north.")]
    public void LinesFillThePlayersAnswersAndWrapAt32(string friend, string shown)
    {
        NPC npc = null;
        Load(() =>
        {
            npc = Npc();
            Say(npc, Line("[GREET], [PLAYER]! Ask [MAYOR] about the long road north."));
        }, () =>
        {
            ZPlayerPrefs.SetString("Player_Name", "Rob");
            ZPlayerPrefs.SetString("Player_Greet", "Hey");
            if (friend != null) ZPlayerPrefs.SetString("Player_Friend", friend);
        });
        Press(KeyCode.Space);
        // The wrap at 32 columns, traced. Without Player_Friend, "hey, Rob! Ask Palchum about the"
        // is 31 characters, and adding " long" would pass 32, so the break falls there. With Sam,
        // "hey, Rob! Ask Sam about the long" is exactly 32 and still fits. [GREET] set to "Hey" is
        // expected lowercased as "hey".
        Assert.Equal(shown, Typed(npc.MessageBoxObject.GetComponent<MessageBox>()));
    }

    // A word longer than a line stands alone on its own line.
    [Fact]
    public void AWordLongerThanALineStandsAloneOnItsLine()
    {
        NPC npc = null;
        Load(() => Say(npc = Npc(), Line("Look: supercalifragilisticexpialidocious-ish!")));
        Press(KeyCode.Space);
        // The long word is 39 characters, more than a 32-column line. So "Look:" ends the first
        // line and the word takes the next one whole rather than being split.
        Assert.Equal("Look:\nsupercalifragilisticexpialidocious-ish!", Typed(npc.MessageBoxObject.GetComponent<MessageBox>()));
        AssertNoErrors();
    }

    // Space pressed in a frame too short for a physics step still talks to the NPC faced.
    [Fact]
    public void SpaceInAFrameWithoutAPhysicsStepStillTalks()
    {
        NPC npc = null;
        Load(() => Say(npc = Npc(), Line("Hello.")));
        // The press and release are split across a 1 ms step and a full frame, so the key is down
        // only during the short step.
        Host.Press(KeyCode.Space);
        Host.Step(0.001f);
        Host.Release(KeyCode.Space);
        Host.Step(Game.Frame);
        Assert.Equal("Hello.", Typed(npc.MessageBoxObject.GetComponent<MessageBox>()));
    }

    // A timed line goes on by itself while the player walks free; a frozen player pages it. Empty lines always go on alone.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TimedLinesGoOnAloneUnlessThePlayerIsFrozen(bool ignoreFreeze)
    {
        NPC npc = null;
        Load(() =>
        {
            npc = Npc();
            npc.ignoreFreeze = ignoreFreeze;
            NPCMessage empty = Line("");
            empty.isEmpty = true;
            empty.postPauseTime = 0.3f;
            Say(npc, Line("Wait.", 0.3f), empty, Line("Done."));
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();
        Press(KeyCode.Space);
        // With ignoreFreeze the player stays free; without it the dialogue freezes the player. 1.5
        // s is well past both 0.3 s pauses, so a free player's lines have run on to "Done.", while
        // a frozen player's still wait on "Wait.".
        Assert.Equal(!ignoreFreeze, Player2D.player.Frozen());
        Game.Run(1.5f);
        Assert.Equal(ignoreFreeze ? "Done." : "Wait.", Shown(box).text.TrimEnd());
        if (ignoreFreeze) return;
        // One Return pages past "Wait."; the empty line then goes on by itself, so "Done." is what
        // gets typed.
        Press(KeyCode.Return);
        Assert.Equal("Done.", Typed(box));
    }

    // Lines given a box of their own are spoken there: the first in a narrator's box (the speaker kept), then another NPC's.
    [Fact]
    public void LinesGoToTheirOwnBoxesAndTheDialogueEndsInTheLast()
    {
        NPC npc = null, other = null;
        MessageBox narrator = null;
        Load(() =>
        {
            npc = Npc();
            other = Npc("Raff", new Vector3(2f, 0f, 0f));
            narrator = Box("NarratorBox", new GameObject("Narrator").transform);
            NPCMessage told = Line("Long ago...");
            told.specificMessageBox = narrator;
            NPCMessage answered = Line("Hm?");
            answered.specificMessageBox = other.MessageBoxObject.GetComponent<MessageBox>();
            Say(npc, told, Line("Hello."), answered);
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>(), otherBox = other.MessageBoxObject.GetComponent<MessageBox>();

        // Starting the dialogue from the animation event needs no key press, yet it still freezes
        // the player.
        AnimationEvent(npc, "StartDialougeFromAnimation");
        Assert.True(Player2D.player.Frozen());
        Assert.Equal("Long ago...", Typed(narrator));
        Press(KeyCode.Space);
        Assert.Equal("Hello.", Typed(box));
        // Moving on to the NPC's own box closes the narrator box.
        Assert.False(Open(narrator));
        Press(KeyCode.Space);
        Assert.Equal("Hm?", Typed(otherBox));
        Press(KeyCode.Space);
        // Paging past the last line closes the box that line was in, which is the other NPC's, and
        // frees the player.
        Assert.False(Open(otherBox));
        Assert.False(Player2D.player.Frozen());
        AssertNoErrors();
    }

    [Fact]
    public void ASwappedChainIsSavedAndSpokenNextTime()
    {
        NPC npc = null;
        Load(() =>
        {
            npc = Npc();
            NPCDialougeCustomizer chains = npc.gameObject.AddComponent<NPCDialougeCustomizer>();
            // Chain 0 speaks and then runs a swap event with targetChainID 1. The choice is
            // expected to be saved as Blug_DialougeID = 1, so the next Space speaks chain 1.
            chains.dialougeList = new List<NpcDialougeChain> { Chain(Line("First time?"), Do<Event_SwapDialougeChain>(npc, ("targetChainID", 1))), Chain(Line("You again.")) };
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        Assert.Equal(new[] { "First time?" }, ReadAll(box));
        Assert.Equal(1, ZPlayerPrefs.GetInt("Blug_DialougeID"));
        Press(KeyCode.Space);
        Assert.Equal(new[] { "You again." }, ReadAll(box));
    }

    // The NPC's reply to the item, when its pref gate is met; else one of its default replies.
    [Theory]
    [InlineData(2, "A shovel! Dig here.")]
    [InlineData(0, "What's that for?")]
    public void AnItemUsedOnAnNpcGetsItsReplyOrADefault(int quest, string reply)
    {
        NPC npc = null;
        Load(() =>
        {
            npc = Npc();
            NPCDialougeCustomizer chains = npc.gameObject.AddComponent<NPCDialougeCustomizer>();
            chains.dialougeList = new List<NpcDialougeChain> { Chain(Line("Hello.")) };
            chains.specificItemInteraction = new List<Usable> { new Usable { otherObjectName = "Shovel", interactionDialouge = new List<NPCMessage> { Line("A shovel! Dig here.") },
                requiresPlayerPref = true, playerPref = "Blug_Quest", newID = 2 } };
            chains.defaultItemInteractions = new List<NpcDialougeChain> { Chain(Line("What's that for?")) };
            Menu.inventoryItems.Add(Item("Shovel", ItemDictionary.item.shovel));
        }, () => ZPlayerPrefs.SetInt("Blug_Quest", quest));
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();

        Game.Run(1f);
        UseFirstItem();
        // The Shovel usable requires the Blug_Quest pref to match newID 2. A seeded 2 gives its
        // own reply; a seeded 0 falls through to the default chain.
        Assert.Equal(new[] { reply }, ReadAll(box));
        Assert.False(Player2D.player.Frozen());
    }

    [Fact]
    public void AnNpcWakesWhenThePlayerComesNearAndIdlesByTime()
    {
        NPC npc = null;
        Load(() =>
        {
            // The NPC starts 5 units below the player and disabled. Half a second of walking down
            // must bring the player near enough for NPCEnabler to enable it.
            npc = Npc("Blug", new Vector3(0f, -5f, 0f));
            npc.enabled = false;
            npc.gameObject.AddComponent<NPCEnabler>();
            NPCIdleController idle = npc.gameObject.AddComponent<NPCIdleController>();
            BootScene.Set(idle, "idleWaitDelay", 1f);
            BootScene.Set(idle, "idlePlayDelay", 0.5f);
            idle.IdleAnimationTrigger = "blug_idle";
            idle.DefaultAnimationTrigger = "default";
        });
        Animator animator = npc.GetComponent<Animator>();

        Game.Run(0.5f);
        Assert.False(npc.enabled);
        Host.Press(KeyCode.DownArrow);
        Game.Run(0.5f);
        Host.Release(KeyCode.DownArrow);
        Assert.True(npc.enabled);
        // About 1 s of game time has run by now, matching idleWaitDelay, and the idle trigger is
        // the one held.
        Assert.True(Holds(animator, "blug_idle"));
        Assert.False(Holds(animator, "default"));
        Game.Run(0.5f);
        // After another 0.5 s, the length of idlePlayDelay, the default trigger is held.
        Assert.True(Holds(animator, "default"));
    }
}
