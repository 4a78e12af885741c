/*
 * Tests of the quest system as dialogue drives it. Each test builds a scene through Load with the
 * QuestController from Quests, NPCs whose lines end in quest events, and ZPlayerPrefs values
 * seeded by the second action. The tests then check what the controller saves, plays and speaks. A
 * quest's state is read back from ZPlayerPrefs under its name: 1 once started and 2 once
 * completed, beside the QuestsCompleted count, the CompletedAllQuests flag and Buddy_Points.
 * Further tests cover the glitches in The North, the quest board and the fishing pole at Dundee's
 * bubbles.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;
using static InventoryScene;
using static QuestScene;

public class QuestTests
{
    // Morton starts A Hard Place, then completes it as the 16th quest: saved, sounded, counted, his memory captured, the
    // response and the all-done lines spoken in the main box with doors, pause and interaction locked meanwhile; kept on reload.
    [Fact]
    public void QuestsStartAndCompleteFromDialogueAndAreKeptOnReload()
    {
        NPC morton = null;
        QuestController qc = null;
        Load(() =>
        {
            // The one response is keyed to AHardPlace, so completing it puts "Quest complete!" in
            // MainBox ahead of the all-done lines.
            qc = Quests(Lines("All done!"), (QuestName.AHardPlace, Lines("Quest complete!")));
            morton = Npc("Morton");
            Say(morton, Line("Help me?"), Do<Event_QuestStart>(morton, ("startedQuest", "AHardPlace")));
        }, () => ZPlayerPrefs.SetInt("QuestsCompleted", 15));
        // Morton speaks in his own box; the controller's responses go to MainBox instead, so each
        // is read separately.
        MessageBox box = morton.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        Assert.Equal(new[] { "Help me?" }, ReadAll(box));
        Assert.Equal(1, ZPlayerPrefs.GetInt("AHardPlace"));
        Assert.True(QuestController.isStarted(QuestName.AHardPlace));
        Assert.True(qc.GetComponent<AudioSource>().isPlaying);
        // Starting a quest also saves the current scene's build index under SceneID.
        Assert.Equal(BuildIndex, ZPlayerPrefs.GetInt("SceneID"));

        Game.Run(1f);
        Say(morton, Line("Thanks."), Do<Event_QuestComplete>(morton, ("completedQuest", "AHardPlace")));
        Press(KeyCode.Space);
        Assert.Equal(new[] { "Thanks." }, ReadAll(box));
        Assert.Equal(2, ZPlayerPrefs.GetInt("AHardPlace"));
        Assert.Equal(16, ZPlayerPrefs.GetInt("QuestsCompleted"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("CompletedAllQuests"));
        Assert.Equal(2, ZPlayerPrefs.GetInt("Buddy_Points"));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Memory_MortonQuest.png")));
        Assert.True(qc.GetComponent<AudioSource>().isPlaying);
        // These locks hold only while the responses are on screen; once MainBox has been read
        // through, a single frame lifts all three.
        Assert.True(Door.AllDoorsLocked);
        Assert.False(PauseController_2D.canPause);
        Assert.False(Player2D.player.interactEnabled);
        Assert.Equal(new[] { "Quest complete!", "All done!" }, ReadAll(MainBox));
        Host.Step(Game.Frame);
        Assert.False(Door.AllDoorsLocked);
        Assert.True(PauseController_2D.canPause);
        Assert.True(Player2D.player.interactEnabled);

        // Reloading the scene shows the completion comes back from the saved prefs, and a
        // completed quest no longer counts as started.
        Host.LoadScene(BuildIndex);
        Host.Step(Game.Frame);
        Assert.True(QuestController.isCompleted(QuestName.AHardPlace));
        Assert.False(QuestController.isStarted(QuestName.AHardPlace));
        Assert.Equal(16, QuestController.qc.questCompleteCount);
        AssertNoErrors();
    }

    // A quest is counted once however often it is started or completed; the all-done reward comes once, and not from A Grand Adventure.
    [Fact]
    public void AQuestCountsOnceAndAllDoneComesOnceButNotFromAGrandAdventure()
    {
        NPC npc = null;
        Load(() =>
        {
            Quests(Lines("All done!"));
            npc = Npc();
            // The quest is completed twice and then started again: the count rises only from 15 to
            // 16, and the later start leaves the stored state at 2.
            Say(npc, Line("Go."), Do<Event_QuestComplete>(npc, ("completedQuest", "AGrandAdventure")), Do<Event_QuestComplete>(npc, ("completedQuest", "AGrandAdventure")),
                Do<Event_QuestStart>(npc, ("startedQuest", "AGrandAdventure")));
        }, () => ZPlayerPrefs.SetInt("QuestsCompleted", 15));
        Press(KeyCode.Space);
        ReadAll(npc.MessageBoxObject.GetComponent<MessageBox>());
        Assert.Equal(16, ZPlayerPrefs.GetInt("QuestsCompleted"));
        Assert.Equal(2, ZPlayerPrefs.GetInt("AGrandAdventure"));
        // This 16th quest is A Grand Adventure, so unlike AHardPlace in the first test it sets no
        // all-done flag.
        Assert.Equal(0, ZPlayerPrefs.GetInt("CompletedAllQuests"));

        Say(npc, Line("Go."), Do<Event_QuestComplete>(npc, ("completedQuest", "Shady")), Do<Event_QuestComplete>(npc, ("completedQuest", "BandAid")));
        Press(KeyCode.Space);
        ReadAll(npc.MessageBoxObject.GetComponent<MessageBox>());
        // No responses were given to Quests, so MainBox holds only the all-done lines, and only
        // once, although the count reached 17 and then 18.
        Assert.Equal(new[] { "All done!" }, ReadAll(MainBox));
        Assert.Equal(18, ZPlayerPrefs.GetInt("QuestsCompleted"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("CompletedAllQuests"));
        // Two points, the same as after the single all-done reward in the first test.
        Assert.Equal(2, ZPlayerPrefs.GetInt("Buddy_Points"));
        AssertNoErrors();
    }

    // In The North, after more than 3, 5 and 7 quests, the doors lock and 2 s on the dog barks and the next bad-place NPC speaks.
    [Theory]
    [InlineData(4, 0, 0)]
    [InlineData(6, 1, 1)]
    [InlineData(8, 2, 2)]
    public void TheNorthGlitchesAfterEnoughQuests(int done, int glitches, int speaker)
    {
        // The three NPCs are handed to the controller under the field names BadPlaceNPC_1 to
        // BadPlaceNPC_3.
        var badPlace = new NPC[3];
        DogFollow dog = null;
        Load(() =>
        {
            QuestController qc = Quests(Lines("All done!"));
            // The North is switched on before the scene starts, unlike the inactive default that
            // Quests sets.
            North.SetActive(true);
            for (int i = 0; i < 3; i++)
            {
                badPlace[i] = Npc("BadPlaceNPC_" + (i + 1), new Vector3(3f * i - 3f, 5f, 0f));
                Say(badPlace[i], Line("You should not be here."));
                BootScene.Set(qc, "BadPlaceNPC_" + (i + 1), badPlace[i]);
            }
            // The dog gets its own NPC and message box; its AudioSource comes from Dog and is the
            // one checked for the bark.
            dog = Dog(new Vector3(1f, 0f, 0f));
            NPC dogNpc = dog.gameObject.AddComponent<NPC>();
            dogNpc.voicePitches = new[] { 1f };
            dogNpc.MessageBoxObject = Box("MessageBox", dog.transform).gameObject;
        }, () =>
        {
            ZPlayerPrefs.SetInt("QuestsCompleted", done);
            // GlitchCount selects which bad-place NPC speaks: with 0, 1 or 2 glitches, the
            // speaker's index equals the count.
            ZPlayerPrefs.SetInt("GlitchCount", glitches);
        });
        // The lock is in place right after the load, before any time has run.
        Assert.True(Door.AllDoorsLocked);
        Assert.False(Player2D.player.interactEnabled);
        // At 1.5 s the dog is still quiet and by 2.1 s it barks, so the bark comes within that
        // span.
        Game.Run(1.5f);
        Assert.False(dog.GetComponent<AudioSource>().isPlaying);
        Game.Run(0.6f);
        Assert.True(dog.GetComponent<AudioSource>().isPlaying);
        // Only the speaker's box is open; the other two bad-place NPCs stay silent.
        for (int i = 0; i < 3; i++) Assert.Equal(i == speaker, Open(badPlace[i].MessageBoxObject.GetComponent<MessageBox>()));
        Assert.Equal("You should not be here.", Typed(badPlace[speaker].MessageBoxObject.GetComponent<MessageBox>()));
        AssertNoErrors();
    }

    // The board reads an intro and an open quest's lines; with every quest done, its empty lines, and its mark goes.
    [Theory]
    [InlineData(false, new[] { "The board reads:", "Find the thing." })]
    [InlineData(true, new[] { "Nothing posted." })]
    public void TheQuestBoardShowsAnOpenQuestElseNothing(bool done, string[] lines)
    {
        NPC board = null;
        GameObject mark = null;
        Load(() =>
        {
            Quests(Lines("All done!"));
            // The board, Post and Mark share one parent, added in that order; the test reads only
            // whether Mark stays active.
            Transform boardParent = new GameObject("QuestBoard").transform;
            board = Npc("Board");
            board.transform.SetParent(boardParent, true);
            new GameObject("Post").transform.SetParent(boardParent, false);
            mark = new GameObject("Mark");
            mark.transform.SetParent(boardParent, false);
            var quests = new List<QuestBoardMessage> { new QuestBoardMessage { name = QuestName.Shady, dialogue = Chain(Line("Find the thing.")) } };
            Say(board, Do<Event_CheckQuestBoard>(board, ("questMessages", quests), ("emptyQuestDialouge", Chain(Line("Nothing posted."))),
                ("introMessage", Chain(Line("The board reads:")))));
        }, () => ZPlayerPrefs.SetInt("Shady", done ? 2 : 1));
        Press(KeyCode.Space);
        Assert.Equal(lines, ReadAll(board.MessageBoxObject.GetComponent<MessageBox>()));
        Assert.Equal(!done, mark.activeSelf);
        AssertNoErrors();
    }

    // Uses of the fishing pole cycle: out, cast, away. Cast off the bubbles, nothing; at Dundee's bubbles during Fish It Out,
    // the first, second and then the hand's tries; putting it away there moves Dundee's bubbles on.
    [Fact]
    public void TheFishingPoleIsTakenOutCastAndPutAwayAndTriesAtTheBubbles()
    {
        GameObject pole = null;
        GameObject[] bubbles = null;
        Load(() =>
        {
            Quests(Lines("All done!"));
            GameObject player = GameObject.Find("Player");
            player.AddComponent<Rigidbody2D>();
            new GameObject("Shadow").transform.SetParent(player.transform, false);
            // The pole hangs 0.6 below the player as an inactive trigger; using the item switches
            // it on and off.
            pole = new GameObject("FishingPole", typeof(FishingPole_2D));
            pole.AddComponent<BoxCollider2D>().isTrigger = true;
            pole.transform.SetParent(player.transform, false);
            pole.transform.localPosition = new Vector3(0f, -0.6f, 0f);
            pole.SetActive(false);

            Player2DInventoryItem item = Own("Fishing Pole", ItemDictionary.item.fishing_pole);
            // Event_Fish holds four outcome lists: first try, second try, the default when off the
            // bubbles, and the hand.
            item.usableDialougeNoObject = new List<NPCMessage> { Line("The pole."), Do<Event_Fish>(item.GetComponent<NPC>(), ("FirstTry", Lines("A nibble!")),
                ("SecondTry", Lines("Almost!")), ("DefaultFish", Lines("Nothing bites.")), ("HandFish", Lines("A hand!"))) };
            Menu.inventoryItems.Add(item.gameObject);
            Menu.randomDefaultInteractions.Add(new DefaultInteraction { npcDialouge = Lines("Hm.") });

            NPC dundee = Npc("Dundee", new Vector3(-5f, 5f, 0f));
            // Only the first of three bubbles is active, and all sit at (5, 5), away from the
            // pole, for the first casts.
            bubbles = Enumerable.Range(0, 3).Select(i => new GameObject("FishingSpot")).ToArray();
            foreach (GameObject b in bubbles)
            {
                b.AddComponent<BoxCollider2D>().isTrigger = true;
                b.transform.position = new Vector3(5f, 5f, 0f);
                b.SetActive(b == bubbles[0]);
            }
            DundeeController2D controller = dundee.gameObject.AddComponent<DundeeController2D>();
            BootScene.Set(controller, "fishingBubbles", bubbles);
            BootScene.Set(controller, "lockTrigger", new GameObject("LockTrigger"));
        }, () => ZPlayerPrefs.SetInt("FishItOut", 1));
        Game.Run(1f);

        // Each use advances one step: the first takes the pole out, the second casts, and the
        // third puts it away.
        Assert.Equal(new[] { "The pole." }, Choose(0, 0));
        Assert.True(pole.activeSelf);
        // Cast away from any bubble, the default line follows the use line.
        Assert.Equal(new[] { "The pole.", "Nothing bites." }, Choose(0, 0));
        Choose(0, 0);
        Assert.False(pole.activeSelf);

        // The bubbles are moved to (0, -0.6), the pole's offset from the player, so the next casts
        // land on them.
        foreach (GameObject b in bubbles) b.transform.position = new Vector3(0f, -0.6f, 0f);
        var tries = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            Choose(0, 0);
            // Skip(1) drops "The pole." and keeps only the try's outcome line.
            tries.AddRange(Choose(0, 0).Skip(1));
            // After the third try the loop stops without putting the pole away, so no bubble check
            // follows it.
            if (i == 2) break;
            Choose(0, 0);
            // Each put-away at the bubbles moves the active one along: index 0, then 1, then 2.
            Assert.Equal(new[] { false, i == 0, i == 1 }, bubbles.Select(b => b.activeSelf));
        }
        Assert.Equal(new[] { "A nibble!", "Almost!", "A hand!" }, tries);
        AssertNoErrors();
    }
}
