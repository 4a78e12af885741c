using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class EndingTests
{
    // The ending's last line performs the event; the scene is loaded at its build index.
    static T Ending<T>(int buildIndex, System.Action<T> setup = null) where T : NPC_Event
    {
        T ending = null;
        Game.Start();
        Host.RegisterScene(buildIndex, "Ending", () =>
        {
            GameObject talker = new GameObject("Ending");
            talker.AddComponent<AudioSource>();
            ending = talker.AddComponent<T>();
            if (setup != null) setup(ending);
            CollectableScene.Npc(talker, CollectableScene.Line("..."), CollectableScene.Line("", ending));
        });
        Host.LoadScene(buildIndex);
        Host.Step(Game.Frame);
        ending.GetComponent<NPC>().InitiateDialouge();
        CollectableScene.Next();
        return ending;
    }

    static AudioClip Blank() { return AudioClip.Create("blank", 4410, 1, 44100, false); }

    [Theory]
    [InlineData(9, 1)]
    [InlineData(10, 0)]
    public void TheBadEndingUnlocksItsSceneSongAndQuits(int buildIndex, int song)
    {
        Ending<Event_EndBadEnding>(buildIndex);
        Host.Step(Game.Frame);

        Assert.Equal(1, ZPlayerPrefs.GetInt("UnlockedSong_" + song));
        Assert.Equal(1, ZPlayerPrefs.GetInt("SongFound"));
        Assert.Equal(4, ZPlayerPrefs.GetInt("GameSection"));
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void ThePerfectEndingUnlocksOurHappyEndingEightSecondsLater()
    {
        Ending<Event_EndPerfectEnding>(11, e =>
        {
            BootScene.Set(e, "tMesh", new GameObject("Face").AddComponent<TextMesh>());
            BootScene.Set(e, "beep", Blank());
            BootScene.Set(e, "dogSound", Blank());
        });
        Game.Run(7.5f);
        Assert.False(Host.HasQuit);
        Assert.Equal(0, ZPlayerPrefs.GetInt("UnlockedSong_2"));

        Game.Run(0.6f);
        Assert.Equal(1, ZPlayerPrefs.GetInt("UnlockedSong_2"));
        Assert.Equal(4, ZPlayerPrefs.GetInt("GameSection"));
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void TheVeryBadEndingIsPointlessOnTheWhiteAndUnlocksGoneAtTheCrash()
    {
        GameObject white = null;
        Ending<Event_BeginVeryBadEnd>(12, e =>
        {
            GameObject player = new GameObject("Player");
            player.AddComponent<Rigidbody>();
            player.AddComponent<Player3D>().enabled = false;
            GameObject glitcher = new GameObject("Buddy");
            glitcher.AddComponent<AudioSource>();
            CharacterGlitch3D glitch = glitcher.AddComponent<CharacterGlitch3D>();
            glitch.enabled = false;
            GameObject music = new GameObject("Music");
            music.AddComponent<AudioSource>();
            music.AddComponent<MusicController>();
            white = new GameObject("White");
            white.SetActive(false);
            GameObject black = new GameObject("Black");
            black.SetActive(false);
            BootScene.Set(e, "white", white);
            BootScene.Set(e, "black", black);
            BootScene.Set(e, "introBlack", new GameObject("IntroBlack"));
            BootScene.Set(e, "glitcher", glitch);
            BootScene.Set(e, "camShaker", new GameObject("Camera").AddComponent<ObjectShaker>());
        });
        Game.Run(2f);
        Assert.False(white.activeSelf);
        Assert.DoesNotContain(SteamAchievementUnlock.Achievement.POINTLESS, SteamAchievementUnlock.unlocked);

        Game.Run(0.6f);
        Assert.True(white.activeSelf);
        Assert.Contains(SteamAchievementUnlock.Achievement.POINTLESS, SteamAchievementUnlock.unlocked);
        Assert.Equal(0, ZPlayerPrefs.GetInt("UnlockedSong_3"));

        Game.Run(14.5f);
        Assert.False(Host.HasQuit);
        Game.Run(0.5f);
        Assert.Equal(1, ZPlayerPrefs.GetInt("UnlockedSong_3"));
        Assert.Equal(4, ZPlayerPrefs.GetInt("GameSection"));
        Assert.True(Host.HasQuit);
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }
}
