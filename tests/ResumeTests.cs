using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class ResumeTests
{
    [Fact]
    public void A2DSaveComesBackInItsRoomWithTheWelcomeAndThenPauses()
    {
        // Section 1 in the 2D scene, with the saved "RoomID" naming room 2 of the three rooms
        // Register2D builds.
        SaveScene.Resume(1, SaveScene.Scene2D, "RoomID", 2);
        NPC loader = WorldLoader_2D.loader.GetComponent<NPC>();
        string[] said = SaveScene.SpaceThrough(loader, () => Player2D.player.Frozen() && !PauseController_2D.canPause);
        Assert.Contains("Welcome back, Ann!", said);
        Assert.Contains("It is me, Bob. I missed you.", said);
        Assert.False(loader.initiated);
        Assert.False(PauseController_2D.paused);
        Assert.Equal(new[] { false, false, true }, RoomManager.manager.rooms.Select(r => r.gameObject.activeSelf));
        // Room i sits at x = 20 * i, so room 2 puts the camera at x 40.
        Assert.Equal(new Vector2(40f, 0f), (Vector2)Camera.main.transform.position);
        Assert.Equal(RoomManager.manager.rooms[2].roomMusic, MusicController.controller.GetComponent<AudioSource>().clip);
        // The x and y values come from the saved "1.5/-2/0". The z value comes back as 15, not the
        // saved 0.
        Assert.Equal(new Vector3(1.5f, -2f, 15f), Player2D.player.transform.position);
        SaveScene.Tap(KeyCode.Escape);
        Assert.True(PauseController_2D.paused);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void A2_5DSaveComesBackInItsRoomWithTheMusicOnAfterTheWelcome()
    {
        SaveScene.Resume(2, SaveScene.Scene2_5D, "RoomID_2", 1);
        NPC loader = WorldLoader_2_5.worldLoader.GetComponent<NPC>();
        string[] said = SaveScene.SpaceThrough(loader, () => AmbienceSoundController.Paused);
        Assert.Contains("Welcome back, Ann!", said);
        Assert.False(PauseController_2D.paused);
        Assert.True(GameObject.Find("Room1").activeSelf);
        // GameObject.Find skips inactive objects, so null here means the Hub (room 0) stayed off.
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
        // Scene 8 is the one Resume registers with eight rooms, so Room7 exists.
        SaveScene.Resume(2, 8, "RoomID_2", 7);
        Game.Run(1f);
        Assert.False(WorldLoader_2_5.worldLoader.GetComponent<NPC>().initiated);
        Assert.False(WorldLoader_2_5.worldLoader.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(GameObject.Find("Room7").activeSelf);
    }
}
