using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class ResumeTests
{
    // A save from the 2D or 2.5D world, booted and run from the terminal as the player does.
    static void Resume(int section, int scene, string room, int roomID)
    {
        // The save is there before the game starts: the loaders put the names into their lines as they start.
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetInt("buddyExists", 1);
        ZPlayerPrefs.SetString("Buddy_Name", "Bob");
        ZPlayerPrefs.SetString("Player_Name", "Ann");
        ZPlayerPrefs.SetInt("GameSection", section);
        ZPlayerPrefs.SetInt("SceneID", scene);
        ZPlayerPrefs.SetInt(room, roomID);
        ZPlayerPrefs.SetInt("LoadedFirstEquipment", 1);
        ZPlayerPrefs.SetInt("ResetPlayerInfo", 1);
        ZPlayerPrefs.SetString("PlayerPosition", "1.5/-2/0");
        BootScene.Register();
        Host.LoadScene(BootScene.BuildIndex);
        // The boot scene's locked 2D player, which the loader hides
        if (Player2D.player == null) SaveScene.Player2D(Vector3.zero, true);
        SaveScene.Register2D();
        SaveScene.Register2_5D();
        SaveScene.Register2_5D(8, 8);
        Game.Answer("run the adventure of ann");
        SaveScene.RunUntil(() => SceneManager.GetActiveScene().buildIndex == scene);
        Host.Step(Game.Frame);
    }

    static string Said(NPC loader) { return loader.GetComponentInChildren<MessageBox>().transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text; }

    // Space through the welcome lines, while the game holds still (pause locked, the player or the ambience held); gives back each line shown.
    static string[] SpaceThrough(NPC loader, System.Func<bool> held)
    {
        var said = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 10 && loader.initiated; i++)
        {
            SaveScene.RunUntil(() => Said(loader).Length > 0 && loader.GetComponentInChildren<MessageBox>().transform.GetChild(0).gameObject.activeSelf, 3f);
            Game.Run(0.5f);
            said.Add(Said(loader).Trim());
            Assert.True(held());
            SaveScene.Tap(KeyCode.Space);
        }
        return said.ToArray();
    }

    [Fact]
    public void A2DSaveComesBackInItsRoomWithTheWelcomeAndThenPauses()
    {
        Resume(1, SaveScene.Scene2D, "RoomID", 2);
        NPC loader = WorldLoader_2D.loader.GetComponent<NPC>();
        string[] said = SpaceThrough(loader, () => Player2D.player.Frozen() && !PauseController_2D.canPause);
        Assert.Contains("It is me, Bob. I missed you.", said);
        Assert.False(loader.initiated);
        Assert.False(PauseController_2D.paused);
        Assert.Equal(new[] { false, false, true }, RoomManager.manager.rooms.Select(r => r.gameObject.activeSelf));
        Assert.Equal(new Vector2(40f, 0f), (Vector2)Camera.main.transform.position);
        Assert.Equal(RoomManager.manager.rooms[2].roomMusic, MusicController.controller.GetComponent<AudioSource>().clip);
        Assert.Equal(new Vector3(1.5f, -2f, 15f), Player2D.player.transform.position);
        SaveScene.Tap(KeyCode.Escape);
        Assert.True(PauseController_2D.paused);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void A2_5DSaveComesBackInItsRoomWithTheMusicOnAfterTheWelcome()
    {
        Resume(2, SaveScene.Scene2_5D, "RoomID_2", 1);
        NPC loader = WorldLoader_2_5.worldLoader.GetComponent<NPC>();
        string[] said = SpaceThrough(loader, () => AmbienceSoundController.Paused);
        Assert.Contains("Welcome back, Ann!", said);
        Assert.False(PauseController_2D.paused);
        Assert.True(GameObject.Find("Room1").activeSelf);
        Assert.Null(GameObject.Find("Hub"));
        // The room's music fades in once the old one has faded out
        Game.Run(7f);
        Assert.Equal("Room1", MusicController.controller.GetComponent<AudioSource>().clip.name);
        Assert.True(MusicController.controller.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(new Vector3(1.5f, -2f, 0f), Player2_5D.player.transform.localPosition);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheCreditsRoomComesBackWithoutTheWelcome()
    {
        Resume(2, 8, "RoomID_2", 7);
        Game.Run(1f);
        Assert.False(WorldLoader_2_5.worldLoader.GetComponent<NPC>().initiated);
        Assert.False(WorldLoader_2_5.worldLoader.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(GameObject.Find("Room7").activeSelf);
    }
}
