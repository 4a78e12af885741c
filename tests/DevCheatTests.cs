/*
 * Checks the key cheats that a PlayerPrefReset object reads while Right Shift is held. InScene
 * builds a save, registers the 2D and 2.5D scenes with the cheats' object and holds Right Shift.
 * Press then adds the other keys. Some cheats work only when PlayerPrefReset.DevMode is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class DevCheatTests
{
    // A 2D scene with the cheats' object, from a save with a place and rooms; Right Shift held.
    static void InScene(bool devMode, int scene = SaveScene.Scene2D)
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        // The flag is set before the scene loads, so the cheats' object sees it from its first
        // frame.
        PlayerPrefReset.DevMode = devMode;
        // The place and both room keys are saved so that the tests can check which cheats clear
        // them.
        ZPlayerPrefs.SetString("PlayerPosition", "1/2/0");
        ZPlayerPrefs.SetInt("RoomID", 1);
        ZPlayerPrefs.SetInt("RoomID_2", 1);
        System.Action cheats = () => new GameObject("PlayerPrefReset").AddComponent<PlayerPrefReset>();
        SaveScene.Register2D(more: cheats);
        SaveScene.Register2_5D(more: () =>
        {
            cheats();
            // The party members that can be swapped in, as prefabs
            PartyMemberDictionary members = new GameObject("PartyMemberDictionary").AddComponent<PartyMemberDictionary>();
            BootScene.Set(members, "originalMembers", new System.Collections.Generic.List<Event_JoinParty>());
            // The only swappable follower is a Morton prefab with 25 maximum health, which is what
            // the Left Shift+F5 swap brings in.
            BootScene.Set(members, "partyFollowers", new System.Collections.Generic.List<PartyFollower> { Host.Prefab(() =>
            {
                GameObject morton = new GameObject("Morton");
                morton.AddComponent<SpriteRenderer>();
                BootScene.Set(morton.AddComponent<PartyMember>(), "maxHealth", 25);
                PartyFollower follower = morton.AddComponent<PartyFollower>();
                follower.ID = FriendlyEncounterActorInfo.CharacterID.MORTON;
                return follower;
            }) });
        });
        // Build index 11 is registered so that the Left Shift+1+0 cheat has a scene to load.
        Host.RegisterScene(11, "StartTown", () => new GameObject("StartTown"));
        Host.LoadScene(scene);
        Game.Run(0.5f);
        // Right Shift is never released in these helpers, so it stays held for every later Press.
        Host.Press(KeyCode.RightShift);
        Host.Step(Game.Frame);
    }

    static void Press(params KeyCode[] keys)
    {
        // The keys are not released here; they stay held after the two frames.
        foreach (KeyCode key in keys) Host.Press(key);
        Host.Step(Game.Frame);
        Host.Step(Game.Frame);
    }

    [Fact]
    public void RightShiftHomeForgetsThePlaceAndReloadsTheScene()
    {
        InScene(false);
        // Keeping the old manager lets the test tell a real reload from the same scene left in
        // place.
        RoomManager before = RoomManager.manager;
        Press(KeyCode.Home);
        Assert.False(ZPlayerPrefs.HasKey("PlayerPosition"));
        Assert.False(ZPlayerPrefs.HasKey("RoomID"));
        Assert.False(ZPlayerPrefs.HasKey("RoomID_2"));
        Assert.Equal(SaveScene.Scene2D, SceneManager.GetActiveScene().buildIndex);
        Assert.NotSame(before, RoomManager.manager);
    }

    [Fact]
    public void RightShiftLeftShiftOneZeroGoesToTheStartTown()
    {
        InScene(false);
        // Besides loading scene 11, this saves SceneID 11 and clears both room keys.
        Press(KeyCode.LeftShift, KeyCode.Alpha1, KeyCode.Alpha0);
        Assert.Equal(11, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(11, ZPlayerPrefs.GetInt("SceneID"));
        Assert.False(ZPlayerPrefs.HasKey("RoomID"));
        Assert.False(ZPlayerPrefs.HasKey("RoomID_2"));
    }

    [Theory]
    [InlineData(true, 4)]
    [InlineData(false, SaveScene.Scene2D)]
    public void RightShiftTwoWarpsToLevelTwoOnlyInDevMode(bool devMode, int scene)
    {
        // Without dev mode, Right Shift+2 leaves the player in the 2D scene.
        InScene(devMode);
        Press(KeyCode.Alpha2);
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
    }

    [Theory]
    [InlineData(KeyCode.U, 21)]
    [InlineData(KeyCode.O, 10)]
    [InlineData(KeyCode.LeftBracket, -10)]
    public void DevModeSetsTheBuddyPoints(KeyCode key, int points)
    {
        // From a save with no points, each key leaves the points at the value given with it,
        // including -10.
        InScene(true);
        Press(key);
        Assert.Equal(points, ZPlayerPrefs.GetInt("Buddy_Points"));
    }

    [Fact]
    public void DevModeInsertMakesAProfileAtTheStartOfThe2_5DGame()
    {
        InScene(true);
        Press(KeyCode.Insert);
        Assert.Equal("Robin", ZPlayerPrefs.GetString("Player_Name"));
        Assert.Equal(2, ZPlayerPrefs.GetInt("GameSection"));
        Assert.Equal(4, ZPlayerPrefs.GetInt("SceneID"));
        Assert.False(ZPlayerPrefs.HasKey("PlayerPosition"));
    }

    [Fact]
    public void DevModePageUpHealsTheParty()
    {
        InScene(true, SaveScene.Scene2_5D);
        // Child 1 of the party manager is a member with 30 maximum health; PageUp heals it from 5
        // to 30 and saves that health.
        PartyMember grin = PartyManager.manager.transform.GetChild(1).GetComponent<PartyMember>();
        grin.SetHealth(5);
        Press(KeyCode.PageUp);
        Assert.Equal(30, grin.GetCurrentHealth());
        Assert.Equal(30, ZPlayerPrefs.GetInt("PartyMemberHealth_1"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DevModeLeftShiftF5SwapsMortonIntoTheSecondPlace()
    {
        InScene(true, SaveScene.Scene2_5D);
        Press(KeyCode.LeftShift, KeyCode.F5);
        // The swap puts Morton at child 2, with its prefab's 25 health, and saves its ID as
        // PartyMember2.
        Transform second = PartyManager.manager.transform.GetChild(2);
        Assert.Equal("Morton", second.name);
        Assert.Equal(25, second.GetComponent<PartyMember>().GetCurrentHealth());
        Assert.Equal((int)FriendlyEncounterActorInfo.CharacterID.MORTON, ZPlayerPrefs.GetInt("PartyMember2"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DevModeLeftControlRunsTheGameFourTimesFaster()
    {
        InScene(true);
        // Right Shift is released first, so only Left Control is held. The speed is 4 while the
        // key is held and goes back to 1 a frame after it is released.
        Host.Release(KeyCode.RightShift);
        Press(KeyCode.LeftControl);
        Assert.Equal(4f, Time.timeScale);
        Host.Release(KeyCode.LeftControl);
        Host.Step(Game.Frame);
        Assert.Equal(1f, Time.timeScale);
    }
}
