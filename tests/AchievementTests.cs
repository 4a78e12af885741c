using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class AchievementTests
{
    /// <summary>
    /// Reads SteamAchievementUnlock.unlocked directly, so an assert sees an unlock as soon as game
    /// code adds it, without a frame step.
    /// </summary>
    static bool Unlocked(SteamAchievementUnlock.Achievement a) { return SteamAchievementUnlock.unlocked.Contains(a); }

    [Fact]
    public void NamingTheBuddyWakesItUp()
    {
        Game.Boot();
        Game.Answer("run buddy simulator 1984");
        Game.Answer("Bob");
        // The name alone must not unlock WAKEY_WAKEY; only the yes that follows it does.
        Game.WaitForInput();
        Assert.False(Unlocked(SteamAchievementUnlock.Achievement.WAKEY_WAKEY));
        Game.Answer("yes");
        Game.WaitForInput();
        Assert.True(Unlocked(SteamAchievementUnlock.Achievement.WAKEY_WAKEY));
    }

    [Fact]
    public void AtThePondDrinkingTheWaterAndFishingWithTheKeyFound()
    {
        // The callback seeds the save before the run: names, a checkpoint, a fishing pole in the
        // inventory and the pond key already found.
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

        // Each step is checked on both sides: drinking unlocks only HOW_DOES_IT_TASTE, and
        // NEED_A_HAND must wait for the pole.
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
        // The note is built through Host.Prefab, so it stays out of the scene and only its
        // Instantiate copies appear, one per hit, as the child count at the end shows.
        BootScene.Set(hit, "musicalNote", Host.Prefab(() => new GameObject("Note")));
        // 4410 samples of one channel at 44100 Hz make a clip 0.1 s long.
        BootScene.Set(hit, "drumSound", AudioClip.Create("drum", 4410, 1, 44100, false));
        NPC npc = CollectableScene.Npc(drum, CollectableScene.Line("", hit));
        Host.Step(Game.Frame);

        // Nineteen hits and a frame are not enough. The twentieth unlocks at once, with no step
        // before the assert.
        for (int i = 0; i < 19; i++) npc.InitiateDialouge();
        Host.Step(Game.Frame);
        Assert.False(Unlocked(SteamAchievementUnlock.Achievement.YOURE_SO_TALENTED));
        npc.InitiateDialouge();
        Assert.True(Unlocked(SteamAchievementUnlock.Achievement.YOURE_SO_TALENTED));
        Assert.Equal(20, drum.transform.childCount);
    }

    /// <summary>
    /// Builds a dialogue chain of plain lines that trigger no event.
    /// </summary>
    static NpcDialougeChain Chain(params string[] lines)
    {
        return new NpcDialougeChain { dialogue = lines.Select(l => CollectableScene.Line(l)).ToList() };
    }

    // The buddy button (B): in 2D in The North (build index 3), in 2.5D in a level (build index 6).
    [Theory]
    [InlineData(3)]
    [InlineData(6)]
    public void TheTwentiethBuddyButtonPressIsMyButton(int buildIndex)
    {
        // The saved count starts at 18, so the first B press makes 19 (still locked) and the
        // second makes 20, which unlocks MY_BUTTON.
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetInt("BuddyButtonCount", 18);
        ZPlayerPrefs.SetInt("FirstBuddyButton", 1);
        Host.RegisterScene(buildIndex, "Level", () =>
        {
            CollectableScene.Pause();
            GameObject buddy = new GameObject("BuddyButton");
            CollectableScene.Npc(buddy);
            // Build index 3 gets the 2D player and BuddyButtonController with its dialogue lists;
            // any other index gets the 2.5D player and BuddyButtonController_2_5.
            if (buildIndex == 3)
            {
                CollectableScene.Player2D(Vector3.zero, CollectableScene.Inventory());
                BuddyButtonController button = buddy.AddComponent<BuddyButtonController>();
                BootScene.Set(button, "DEFAULT", new List<NpcDialougeChain> { Chain("Hi!", "Nice weather."), Chain("Hi!", "Hm."), Chain("Hi!", "Ho."), Chain("I like [COLOR].") });
                BootScene.Set(button, "SeasonReplies", Chain("Cold!", "Warm!", "Fresh!", "Leaves!").dialogue);
            }
            else
            {
                CollectableScene.Player25D(Vector3.zero);
                BootScene.Set(buddy.AddComponent<BuddyButtonController_2_5>(), "generalConversations", new List<NpcDialougeChain> { Chain("Hi!") });
            }
        });
        // Host.LoadScene runs the builder registered above at once, not at the end of a frame.
        Host.LoadScene(buildIndex);
        Game.Run(0.5f);

        CollectableScene.Press(KeyCode.B);
        Assert.Equal(19, ZPlayerPrefs.GetInt("BuddyButtonCount"));
        Assert.False(Unlocked(SteamAchievementUnlock.Achievement.MY_BUTTON));
        // Two Next calls and half a second pass between the presses, and the count must rise by
        // exactly one on each press.
        CollectableScene.Next();
        CollectableScene.Next();
        Game.Run(0.5f);

        CollectableScene.Press(KeyCode.B);
        Assert.Equal(20, ZPlayerPrefs.GetInt("BuddyButtonCount"));
        Assert.True(Unlocked(SteamAchievementUnlock.Achievement.MY_BUTTON));
        // Any logged error fails the test, and the message lists them all.
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }

    // The Hub with the New Recipe quest started: the cauldron eats what the player uses on it, here the dead gwandma from the inventory.
    [Fact]
    public void FeedingTheCauldronDeadGwandmaTastesLikeHer()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetInt("NewRecipe", 1);
        // The 2D inventory is saved as item numbers, each followed by a comma; here it holds only
        // dead_grandma.
        ZPlayerPrefs.SetString("Inventory2D", (int)ItemDictionary.item.dead_grandma + ",");
        GameObject cauldron = null;
        Host.RegisterScene(1, "The Hub", () =>
        {
            CollectableScene.Pause();
            CollectableScene.Quests();
            CollectableScene.Player2D(Vector3.zero, CollectableScene.Inventory(CollectableScene.Item("Dead Gwandma", ItemDictionary.item.dead_grandma)));
            cauldron = new GameObject("Cauldron");
            cauldron.AddComponent<Animator>();
            cauldron.AddComponent<NPCIdleController>();
            CauldronController_2D eat = cauldron.AddComponent<CauldronController_2D>();
            BootScene.Set(eat, "firstItemReaction", new List<NPCMessage> { CollectableScene.Line("[ITEM]!"), CollectableScene.Line("Tastes like [ITEM].") });
            CollectableScene.Npc(cauldron);
            NPCDialougeCustomizer customizer = cauldron.AddComponent<NPCDialougeCustomizer>();
            customizer.dialougeList = new List<NpcDialougeChain> { new NpcDialougeChain { dialogue = new List<NPCMessage> { CollectableScene.Line("Feed me.") } } };
            // Using the item named "Dead Gwandma" on the cauldron plays one empty line whose event
            // is the CauldronController_2D, so the eating runs through the dialogue.
            customizer.specificItemInteraction = new List<Usable> { new Usable { otherObjectName = "Dead Gwandma", interactionDialouge = new List<NPCMessage> { CollectableScene.Line("", eat) } } };
        });
        Host.LoadScene(1);
        Game.Run(0.5f);
        Assert.False(Unlocked(SteamAchievementUnlock.Achievement.TASTES_LIKE_GWANDMA));

        Game.Run(1f);
        // The cauldron is made the target before Tab and two Space presses pick and use the item.
        Player2DInventory.Inventory.SetInteractableToUseWith(cauldron);
        CollectableScene.Press(KeyCode.Tab);
        CollectableScene.Press(KeyCode.Space);
        CollectableScene.Press(KeyCode.Space);
        Game.Run(2f);
        Assert.True(Unlocked(SteamAchievementUnlock.Achievement.TASTES_LIKE_GWANDMA));
        // The first reaction "[ITEM]!" becomes "DEAD GWANDMA! ": the item name in capitals, with a
        // trailing space.
        Assert.Equal("DEAD GWANDMA! ", CollectableScene.Shown(cauldron.GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>()));
        Assert.Equal("Dead Gwandma", ZPlayerPrefs.GetString("CauldronItem1"));
        // Feeding uses the item up. It is saved as the cauldron's first item and leaves the
        // inventory.
        Assert.False(Player2DInventory.Inventory.containsItem(ItemDictionary.item.dead_grandma));
    }

    /// <summary>
    /// Adds a named child under parent, with a TextMesh when text is true, and returns its
    /// transform so calls can nest.
    /// </summary>
    static Transform Node(string name, Transform parent, bool text = false)
    {
        GameObject node = new GameObject(name);
        node.transform.SetParent(parent);
        if (text) node.AddComponent<TextMesh>();
        return node.transform;
    }

    // The mayor asks for the town's name in the input box (Box: name tag, typed text with its blinker, the player's portrait).
    [Fact]
    public void NamingTheTownIsOurNewTown()
    {
        Game.Start();
        NPC mayor = null;
        Host.RegisterScene(6, "Level 3", () =>
        {
            CollectableScene.Pause();
            Player2_5D player = CollectableScene.Player25D(Vector3.zero);
            // The player's first child serves as its sprite object for the SpriteRenderer and
            // interpolater below.
            GameObject sprite = player.transform.GetChild(0).gameObject;
            sprite.AddComponent<SpriteRenderer>();
            BootScene.Set(player.gameObject.AddComponent<PartyMember>(), "charInterpolater", sprite.AddComponent<CharacterSpriteInterpolater>());
            GameObject inputBox = new GameObject("InputBox");
            // The nesting Box/NameTag/Tag/Name, Box/Text/Blinker and Box/Portrait gives the input
            // box the layout described above the test.
            Transform box = Node("Box", inputBox.transform);
            Node("Name", Node("Tag", Node("NameTag", box)), true);
            Node("Blinker", Node("Text", box, true), true);
            Transform portrait = Node("Portrait", box);
            portrait.gameObject.AddComponent<Animator>();
            portrait.gameObject.AddComponent<SpriteRenderer>();
            // The input box starts inactive.
            inputBox.SetActive(false);
            GameObject talker = new GameObject("Mayor");
            Event_OpenInputBox ask = talker.AddComponent<Event_OpenInputBox>();
            ask.inputBox = inputBox;
            ask.inputEvent = Event_OpenInputBox.InputBoxEvents.TownName;
            List<NPCMessage> lines = new List<NPCMessage> { CollectableScene.Line("What shall we call our town?"), CollectableScene.Line("", ask) };
            // i runs from 2 to 9, adding eight filler lines, so the mayor has ten lines with
            // indices 0 to 9.
            for (int i = 2; i < 10; i++) lines.Add(CollectableScene.Line("..."));
            mayor = CollectableScene.Npc(talker, lines.ToArray());
        });
        Host.LoadScene(6);
        Game.Run(0.5f);

        mayor.InitiateDialouge();
        CollectableScene.Next();
        // One character per frame: Host.Type appends to the typed input, and the step lets the
        // focused field take it.
        foreach (char c in "Bobville")
        {
            Host.Type(c.ToString());
            Host.Step(Game.Frame);
        }
        Assert.False(Unlocked(SteamAchievementUnlock.Achievement.OUR_NEW_TOWN));
        // Return confirms the name, and the unlock is asserted with no further frame.
        CollectableScene.Press(KeyCode.Return);
        Assert.True(Unlocked(SteamAchievementUnlock.Achievement.OUR_NEW_TOWN));
        Assert.Equal("Bobville", ZPlayerPrefs.GetString("Town_Name"));
        Assert.Equal("What a wonderful name! Bobville. I love it!", mayor.GetDialogue()[9].text);
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }

    // The bad ending's last line crashes the game: five real seconds later the screen goes black and the buddy asks forgiveness.
    [Fact]
    public void TheBadEndingCrashAsksForgiveness()
    {
        Game.Start();
        NPC them = null;
        GameObject black = null;
        Host.RegisterScene(10, "Bad Ending", () =>
        {
            // Tagged MainCamera so that Camera.main finds this camera.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            GameObject player = new GameObject("Player");
            player.AddComponent<Rigidbody>();
            player.AddComponent<Player3D>().enabled = false;
            Transform view = Node("Camera", player.transform);
            view.gameObject.AddComponent<FPSCamera>().enabled = false;
            view.gameObject.AddComponent<Kino.AnalogGlitch>();
            view.gameObject.AddComponent<Assets.Scripts.Cam.Effects.RetroSize>();
            view.gameObject.AddComponent<ObjectShaker>();
            // Eleven children View0 to View10. BW goes under View2, and View10 is the black
            // screen, kept inactive until the crash.
            for (int i = 0; i < 11; i++) Node("View" + i, view);
            Transform bw = Node("BW", view.GetChild(2));
            Node("Text", bw).gameObject.AddComponent<ObjectShaker>();
            Node("Box", bw).gameObject.AddComponent<ObjectShaker>();
            black = view.GetChild(10).gameObject;
            black.SetActive(false);
            new GameObject("Errors").AddComponent<BadEndingErrorManager>();
            GameObject talker = new GameObject("Them");
            BadEndingEffectManager crash = talker.AddComponent<BadEndingEffectManager>();
            BootScene.Set(crash, "glitchBuzzSrc", talker.AddComponent<AudioSource>());
            BootScene.Set(crash, "staticSrc", talker.AddComponent<AudioSource>());
            BootScene.Set(crash, "humSrc", talker.AddComponent<AudioSource>());
            BootScene.Set(crash, "audioList", new AudioSource[0]);
            // The second line carries the BadEndingEffectManager, so stepping past "Goodbye."
            // triggers the crash.
            them = CollectableScene.Npc(talker, CollectableScene.Line("Goodbye."), CollectableScene.Line("", crash));
        });
        Host.LoadScene(10);
        Host.Step(Game.Frame);

        them.InitiateDialouge();
        CollectableScene.Next();
        // After the crash time is frozen, so the waits below depend on unscaled time.
        Assert.Equal(0f, Time.timeScale);
        // 4.5 s is still locked and 5.5 s is unlocked, which brackets the five-second delay.
        Game.Run(4.5f);
        Assert.False(Unlocked(SteamAchievementUnlock.Achievement.FORGIVE_ME));
        Game.Run(1f);
        Assert.True(Unlocked(SteamAchievementUnlock.Achievement.FORGIVE_ME));
        Assert.True(black.activeSelf);
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }
}
