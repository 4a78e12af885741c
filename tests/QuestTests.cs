using System.Collections.Generic;
using System.IO;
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
            qc = Quests(Lines("All done!"), (QuestName.AHardPlace, Lines("Quest complete!")));
            morton = Npc("Morton");
            Say(morton, Line("Help me?"), Do<Event_QuestStart>(morton, ("startedQuest", "AHardPlace")));
        }, () => ZPlayerPrefs.SetInt("QuestsCompleted", 15));
        MessageBox box = morton.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        Assert.Equal(new[] { "Help me?" }, ReadAll(box));
        Assert.Equal(1, ZPlayerPrefs.GetInt("AHardPlace"));
        Assert.True(QuestController.isStarted(QuestName.AHardPlace));
        Assert.True(qc.GetComponent<AudioSource>().isPlaying);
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
        Assert.True(Door.AllDoorsLocked);
        Assert.False(PauseController_2D.canPause);
        Assert.False(Player2D.player.interactEnabled);
        Assert.Equal(new[] { "Quest complete!", "All done!" }, ReadAll(MainBox));
        Host.Step(Game.Frame);
        Assert.False(Door.AllDoorsLocked);
        Assert.True(PauseController_2D.canPause);
        Assert.True(Player2D.player.interactEnabled);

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
            Say(npc, Line("Go."), Do<Event_QuestComplete>(npc, ("completedQuest", "AGrandAdventure")), Do<Event_QuestComplete>(npc, ("completedQuest", "AGrandAdventure")),
                Do<Event_QuestStart>(npc, ("startedQuest", "AGrandAdventure")));
        }, () => ZPlayerPrefs.SetInt("QuestsCompleted", 15));
        Press(KeyCode.Space);
        ReadAll(npc.MessageBoxObject.GetComponent<MessageBox>());
        Assert.Equal(16, ZPlayerPrefs.GetInt("QuestsCompleted"));
        Assert.Equal(2, ZPlayerPrefs.GetInt("AGrandAdventure"));
        Assert.Equal(0, ZPlayerPrefs.GetInt("CompletedAllQuests"));

        Say(npc, Line("Go."), Do<Event_QuestComplete>(npc, ("completedQuest", "Shady")), Do<Event_QuestComplete>(npc, ("completedQuest", "BandAid")));
        Press(KeyCode.Space);
        ReadAll(npc.MessageBoxObject.GetComponent<MessageBox>());
        Assert.Equal(new[] { "All done!" }, ReadAll(MainBox));
        Assert.Equal(18, ZPlayerPrefs.GetInt("QuestsCompleted"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("CompletedAllQuests"));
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
        var badPlace = new NPC[3];
        DogFollow dog = null;
        Load(() =>
        {
            QuestController qc = Quests(Lines("All done!"));
            North.SetActive(true);
            for (int i = 0; i < 3; i++)
            {
                badPlace[i] = Npc("BadPlaceNPC_" + (i + 1), new Vector3(3f * i - 3f, 5f, 0f));
                Say(badPlace[i], Line("You should not be here."));
                BootScene.Set(qc, "BadPlaceNPC_" + (i + 1), badPlace[i]);
            }
            dog = Dog(new Vector3(1f, 0f, 0f));
            NPC dogNpc = dog.gameObject.AddComponent<NPC>();
            dogNpc.voicePitches = new[] { 1f };
            dogNpc.MessageBoxObject = Box("MessageBox", dog.transform).gameObject;
        }, () =>
        {
            ZPlayerPrefs.SetInt("QuestsCompleted", done);
            ZPlayerPrefs.SetInt("GlitchCount", glitches);
        });
        Assert.True(Door.AllDoorsLocked);
        Assert.False(Player2D.player.interactEnabled);
        Game.Run(1.5f);
        Assert.False(dog.GetComponent<AudioSource>().isPlaying);
        Game.Run(0.6f);
        Assert.True(dog.GetComponent<AudioSource>().isPlaying);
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
}
