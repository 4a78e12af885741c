/*
 * Tests of quitting. Each resumes a 2D or 2.5D save through the terminal and uses the pause menu,
 * and a last test presses Alt+F4 on a plain boot. The goodbye comes from the NPC on the pause
 * controller, whose "Bye, [PLAYER]!" line reads "Bye, Ann!" because Resume saves that player name.
 * The tests check that the goodbye is spoken before the game ends. They also check the section,
 * scene and position saved on the way out, and that no goodbye is spoken at a chapter ending.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class QuitTests
{
    static NPC Goodbye { get { return PauseController_2D.controller.GetComponent<NPC>(); } }

    // Esc, down to Quit, Space, Space on Yes: the buddy's goodbye, Space through it.
    static string[] QuitFromThePauseMenu()
    {
        // Escape opens the menu, S moves to Quit, the first Space picks it and the second confirms
        // Yes.
        foreach (KeyCode key in new[] { KeyCode.Escape, KeyCode.S, KeyCode.Space, KeyCode.Space }) SaveScene.Tap(key);
        // The held check makes every goodbye line appear while the game is still running, so
        // quitting comes only after the goodbye.
        return SaveScene.SpaceThrough(Goodbye, () => !Host.HasQuit);
    }

    [Fact]
    public void Quitting2DSaysGoodbyeThenSavesTheGameAndEnds()
    {
        SaveScene.Resume(1, SaveScene.Scene2D, "RoomID", 0);
        SaveScene.SpaceThrough(WorldLoader_2D.loader.GetComponent<NPC>());
        // The z of 15 is saved too, giving "3/1/15".
        Player2D.player.transform.position = new Vector3(3f, 1f, 15f);
        Assert.Contains("Bye, Ann!", QuitFromThePauseMenu());
        Assert.True(Host.HasQuit);
        Assert.Equal(1, ZPlayerPrefs.GetInt("GameSection"));
        Assert.Equal("3/1/15", ZPlayerPrefs.GetString("PlayerPosition"));
        Assert.Equal(SaveScene.Scene2D, ZPlayerPrefs.GetInt("SceneID"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Quitting2_5DSaysGoodbyeThenSavesTheParty()
    {
        SaveScene.Resume(2, SaveScene.Scene2_5D, "RoomID_2", 1);
        SaveScene.SpaceThrough(WorldLoader_2_5.worldLoader.GetComponent<NPC>());
        Assert.Contains("Bye, Ann!", QuitFromThePauseMenu());
        Assert.True(Host.HasQuit);
        Assert.Equal(2, ZPlayerPrefs.GetInt("GameSection"));
        Assert.Equal(SaveScene.Scene2_5D, ZPlayerPrefs.GetInt("SceneID"));
        // Grin is the first member Register2_5D builds, so its ID is saved as PartyMember1.
        Assert.Equal((int)FriendlyEncounterActorInfo.CharacterID.GRIN, ZPlayerPrefs.GetInt("PartyMember1"));
        // The player is not moved in 2.5D, so the position stays the "1.5/-2/0" that Resume
        // seeded.
        Assert.Equal("1.5/-2/0", ZPlayerPrefs.GetString("PlayerPosition"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AtTheChapterEndingQuitSavesWithoutAGoodbye()
    {
        SaveScene.Resume(1, SaveScene.Scene2D, "RoomID", 0);
        SaveScene.SpaceThrough(WorldLoader_2D.loader.GetComponent<NPC>());
        // With ChapterEndingReady at 1, the same keys quit without the goodbye NPC ever starting.
        ZPlayerPrefs.SetInt("ChapterEndingReady", 1);
        foreach (KeyCode key in new[] { KeyCode.Escape, KeyCode.S, KeyCode.Space, KeyCode.Space }) SaveScene.Tap(key);
        Assert.True(Host.HasQuit);
        Assert.False(Goodbye.initiated);
        Assert.Equal(1, ZPlayerPrefs.GetInt("GameSection"));
    }

    [Fact]
    public void AltF4QuitsAtOnce()
    {
        Game.Boot();
        Game.Run(0.5f);
        Host.Press(KeyCode.LeftAlt);
        Host.Press(KeyCode.F4);
        Host.Step(Game.Frame);
        Assert.True(Host.HasQuit);
    }
}
