using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class EndingTests
{
    [Theory]
    [InlineData(21, 11)]
    [InlineData(0, 10)]
    [InlineData(-1, 9)]
    public void TheEndingCheckPicksTheEndingSceneByBuddyPoints(int points, int scene)
    {
        Game.Start();
        ZPlayerPrefs.SetInt("Buddy_Points", points);
        GameObject g = EndingScene.Sleeping("EndingCheck");
        Event_TransitionLevel transition = g.AddComponent<Event_TransitionLevel>();
        BootScene.Set(g.AddComponent<EndingCheck>(), "levelTransition", transition);
        g.SetActive(true);
        Assert.Equal(scene, EndingScene.Get<int>(transition, "sceneId"));
    }

    [Theory]
    [InlineData(false, false, "DidNone")]
    [InlineData(true, false, "DidChamber")]
    [InlineData(false, true, "DidWell")]
    [InlineData(true, true, "DidBoth")]
    [InlineData(true, true, null)]
    public void TheVeryBadEndingCheckOpensOneTriggerByWhatWasDoneUnlessItFiredBefore(bool chamberEarly, bool well, string opened)
    {
        Game.Start();
        ZPlayerPrefs.SetInt("ChamberEarly", chamberEarly ? 1 : 0);
        ZPlayerPrefs.SetInt("DiscoveredWell", well ? 1 : 0);
        if (opened == null) ZPlayerPrefs.SetInt("VeryBadTrigger", 1);
        GameObject g = EndingScene.Sleeping("VeryBadEndingCheck");
        VeryBadEndingCheck check = g.AddComponent<VeryBadEndingCheck>();
        var triggers = new Dictionary<string, GameObject>();
        foreach (string name in new[] { "DidWell", "DidChamber", "DidNone", "DidBoth" })
        {
            triggers[name] = EndingScene.Child(name, null, false);
            BootScene.Set(check, name + "Trigger", triggers[name].transform);
        }
        g.SetActive(true);
        foreach (var t in triggers) Assert.Equal(t.Key == opened, t.Value.activeSelf);
    }

    [Fact]
    public void ThePerfectEndingBeepsAtTheSmileBarksAndQuitsWithOurHappyEnding()
    {
        Game.Start();
        var lines = new List<NPCMessage> { EndingScene.Line("Bye"), EndingScene.Line(""), EndingScene.Line(":)", null, 9f) };
        NPC npc = EndingScene.Npc("Tortley", lines, null, false, false);
        AudioSource src = npc.gameObject.AddComponent<AudioSource>();
        Event_EndPerfectEnding ending = npc.gameObject.AddComponent<Event_EndPerfectEnding>();
        lines[1].eventToPerform = ending;
        BootScene.Set(ending, "beep", EndingScene.Blank("Beep", 0.3f));
        BootScene.Set(ending, "dogSound", EndingScene.Blank("Bark", 0.3f));
        BootScene.Set(ending, "tMesh", EndingScene.Text(EndingScene.BoxOf(npc)));
        npc.gameObject.SetActive(true);
        Host.Step(Game.Frame);
        npc.InitiateDialouge();
        EndingScene.Until(() => EndingScene.Text(EndingScene.BoxOf(npc)).text == ":)");
        Host.Step(Game.Frame);
        Assert.True(src.isPlaying);
        Game.Run(6.5f);
        Assert.False(Host.HasQuit);
        EndingScene.Until(() => Host.HasQuit, 2f);
        Assert.Equal(0.25f, src.volume);
        Assert.Equal(1, ZPlayerPrefs.GetInt("UnlockedSong_" + (int)SongPlayer.Song.OurHappyEnding));
        Assert.Equal(4, ZPlayerPrefs.GetInt("GameSection"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheVeryBadEndingShattersShakesLoopsTheMusicGoesWhiteThenBlackAndQuitsWithGone()
    {
        Game.Start();
        EndingScene.Player3D();
        AudioSource music = EndingScene.Music();
        GameObject them = EndingScene.Sleeping("Them");
        them.AddComponent<MeshFilter>();
        them.AddComponent<MeshRenderer>();
        them.AddComponent<AudioSource>();
        CharacterGlitch3D glitcher = them.AddComponent<CharacterGlitch3D>();
        them.SetActive(true);
        ObjectShaker camShaker = EndingScene.PlayerCamera().GetComponent<ObjectShaker>();
        camShaker.enabled = false;
        GameObject white = EndingScene.Child("White", null, false), black = EndingScene.Child("Black", null, false), introBlack = EndingScene.Child("IntroBlack", null);
        var lines = new List<NPCMessage> { EndingScene.Line("Why"), EndingScene.Line("") };
        NPC npc = EndingScene.Npc("Buddy", lines, null, false, false);
        npc.gameObject.AddComponent<AudioSource>();
        Event_BeginVeryBadEnd ending = npc.gameObject.AddComponent<Event_BeginVeryBadEnd>();
        lines[1].eventToPerform = ending;
        foreach (var f in new (string, object)[] { ("white", white), ("black", black), ("glitcher", glitcher), ("camShaker", camShaker), ("introBlack", introBlack) })
            BootScene.Set(ending, f.Item1, f.Item2);
        npc.gameObject.SetActive(true);
        Host.Step(Game.Frame);
        Assert.True(Player3D.Frozen());
        introBlack.SetActive(false);
        Host.Step(Game.Frame);
        Assert.False(Player3D.Frozen());

        Game.Run(1f);
        npc.InitiateDialouge();
        EndingScene.Until(() => camShaker.enabled);
        Game.Run(2.6f);
        Assert.True(white.activeSelf);
        Assert.Contains(SteamAchievementUnlock.Achievement.POINTLESS, SteamAchievementUnlock.unlocked);
        Assert.True(glitcher.meshShatterPointOffset > 1.5f);
        Assert.True(camShaker.contstantShakeAmount >= 0.25f);
        Assert.False(glitcher.GetComponent<AudioSource>().enabled);
        float loopSpot = music.time;
        Game.Run(13f);
        Assert.InRange(music.time, loopSpot - 0.5f, loopSpot + 0.3f);
        Assert.True(black.activeSelf);
        Assert.False(Host.HasQuit);
        EndingScene.Until(() => Host.HasQuit, 2.5f);
        Assert.Equal(1, ZPlayerPrefs.GetInt("UnlockedSong_" + (int)SongPlayer.Song.Gone));
        Assert.Equal(4, ZPlayerPrefs.GetInt("GameSection"));
    }
}
