using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class AchievementTests
{
    static bool Unlocked(SteamAchievementUnlock.Achievement a) { return SteamAchievementUnlock.unlocked.Contains(a); }

    [Fact]
    public void NamingTheBuddyWakesItUp()
    {
        Game.Boot();
        Game.Answer("run buddy simulator 1984");
        Game.Answer("Bob");
        Game.WaitForInput();
        Assert.False(Unlocked(SteamAchievementUnlock.Achievement.WAKEY_WAKEY));
        Game.Answer("yes");
        Game.WaitForInput();
        Assert.True(Unlocked(SteamAchievementUnlock.Achievement.WAKEY_WAKEY));
    }

    [Fact]
    public void AtThePondDrinkingTheWaterAndFishingWithTheKeyFound()
    {
        Game.Boot(() =>
        {
            ZPlayerPrefs.SetInt("GameSection", 1);
            ZPlayerPrefs.SetString("Player_Name", "Ann");
            ZPlayerPrefs.SetString("Buddy_Name", "Bob");
            ZPlayerPrefs.SetInt("Adventure_Checkpoint", 77);
            ZPlayerPrefs.SetString("Inventory", "fishing pole");
            ZPlayerPrefs.SetInt("hasPondKey", 1);
        });
        Game.Answer("run the adventure of ann");
        Game.WaitForInput();
        Game.AssertShows("Planks creak as you step onto the dock.");
        Assert.False(Unlocked(SteamAchievementUnlock.Achievement.HOW_DOES_IT_TASTE));

        Game.Answer("drink water");
        Game.WaitForInput();
        Game.AssertShows("It tastes like mud.");
        Assert.True(Unlocked(SteamAchievementUnlock.Achievement.HOW_DOES_IT_TASTE));
        Assert.False(Unlocked(SteamAchievementUnlock.Achievement.NEED_A_HAND));

        Game.Answer("use pole");
        Game.WaitForInput();
        Game.AssertShows("(HAND added to you inventory)");
        Assert.True(Unlocked(SteamAchievementUnlock.Achievement.NEED_A_HAND));
    }

    [Fact]
    public void TheTwentiethDrumHitIsSoTalented()
    {
        Game.Start();
        GameObject drum = new GameObject("Drum");
        drum.AddComponent<AudioSource>();
        Event_Drum hit = drum.AddComponent<Event_Drum>();
        BootScene.Set(hit, "musicalNote", Host.Prefab(() => new GameObject("Note")));
        BootScene.Set(hit, "drumSound", AudioClip.Create("drum", 4410, 1, 44100, false));
        NPC npc = CollectableScene.Npc(drum, CollectableScene.Line("", hit));
        Host.Step(Game.Frame);

        for (int i = 0; i < 19; i++) npc.InitiateDialouge();
        Host.Step(Game.Frame);
        Assert.False(Unlocked(SteamAchievementUnlock.Achievement.YOURE_SO_TALENTED));
        npc.InitiateDialouge();
        Assert.True(Unlocked(SteamAchievementUnlock.Achievement.YOURE_SO_TALENTED));
        Assert.Equal(20, drum.transform.childCount);
    }

    [Fact]
    public void TheTwentiethBuddyButtonPressIsMyButton()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetInt("BuddyButtonCount", 18);
        Host.RegisterScene(6, "Level 3", () =>
        {
            CollectableScene.Pause();
            CollectableScene.Player25D(Vector3.zero);
            GameObject buddy = new GameObject("BuddyButton");
            CollectableScene.Npc(buddy);
            BuddyButtonController_2_5 button = buddy.AddComponent<BuddyButtonController_2_5>();
            BootScene.Set(button, "generalConversations", new List<NpcDialougeChain> { new NpcDialougeChain { dialogue = new List<NPCMessage> { CollectableScene.Line("Hi!") } } });
        });
        Host.LoadScene(6);
        Game.Run(0.5f);

        CollectableScene.Press(KeyCode.B);
        Assert.Equal(19, ZPlayerPrefs.GetInt("BuddyButtonCount"));
        Assert.False(Unlocked(SteamAchievementUnlock.Achievement.MY_BUTTON));
        CollectableScene.Next();
        Game.Run(0.5f);

        CollectableScene.Press(KeyCode.B);
        Assert.Equal(20, ZPlayerPrefs.GetInt("BuddyButtonCount"));
        Assert.True(Unlocked(SteamAchievementUnlock.Achievement.MY_BUTTON));
    }
}
