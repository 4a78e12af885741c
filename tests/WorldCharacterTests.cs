/*
 * Drives single 2D world characters and scene controllers through small scenes built in code. Each
 * test builds its objects inside Load, may seed the save in a second callback, then presses or
 * holds keys, steps time, and checks dialogue text, object state and saved keys. Dialogue is put
 * together with Line, Chain and Say; Do returns a message whose eventToPerform is the named
 * controller type, and BootScene.Set assigns a member by name. Every test ends with AssertNoErrors
 * except the season and breakfast tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;
using static OverworldScene;

public class WorldCharacterTests
{
    // Morton set down in a region: talking to him inserts the region's chain after his event and saves his spot; the cove keeps
    // the quest's completion on line 5, a scary place blanks lines 0 and 5 instead.
    [Theory]
    [InlineData("COVE", "A cove! I like it.")]
    [InlineData("SCARY", "Too spooky!")]
    public void MortonSetDownSaysTheRegionsChainAndSavesHisSpot(string area, string said)
    {
        NPC morton = null;
        Event_QuestComplete quest = null;
        Load(() =>
        {
            GameObject room = new GameObject("Cove");
            // Room ID 2 is what the test later expects saved as MortonRoom.
            room.AddComponent<CameraController>().roomID = 2;
            // The region is a trigger at y -0.35 tagged MortonRegion; its position is what is
            // saved as Morton's spot.
            GameObject region = Box2D("Region", new Vector3(0f, -0.35f, 0f), 0.2f, true, "MortonRegion");
            region.transform.SetParent(room.transform, true);
            // The area name from the theory row is parsed into the MortonRegion.Area enum, so COVE
            // and SCARY must be names in that enum.
            region.AddComponent<MortonRegion>().areaName = (MortonRegion.Area)System.Enum.Parse(typeof(MortonRegion.Area), area);
            morton = Npc("Morton");
            morton.gameObject.AddComponent<Rigidbody2D>();
            new GameObject("Exclamation").transform.SetParent(morton.transform, false);
            quest = morton.gameObject.AddComponent<Event_QuestComplete>();
            // Before talking, the dialogue reads: 0 "Here?", 1 the controller event, 2 "Thanks.",
            // 3 "Bye.", 4 "...", 5 "Done.".
            Say(morton, Line("Here?"), Do<MortonController_2D>(morton, ("finalQuestIcon", new GameObject("QuestIcon")), ("questCompleteEvent", quest),
                ("covePlace", Chain(Line("A cove! I like it."))), ("spookyPlace", Chain(Line("Too spooky!")))),
                Line("Thanks."), Line("Bye."), Line("..."), Line("Done."));
        });
        MessageBox box = morton.MessageBoxObject.GetComponent<MessageBox>();
        Game.Run(0.5f);
        // Morton is expected to still be active after half a second in a region.
        Assert.True(morton.gameObject.activeSelf);

        Press(KeyCode.Space);
        Assert.Equal("Here?", Typed(box));
        Press(KeyCode.Space);
        // Right after the event, the region's chain is what is typed: the cove line or the spooky
        // line.
        Assert.Equal(said, Typed(box));
        List<NPCMessage> lines = morton.GetDialogue();
        // Worked value: the one-line chain is inserted after the event at index 1, so the old
        // index 5 becomes 6; in the cove it holds the quest-complete event.
        Assert.Equal(area == "COVE" ? quest : null, lines[6].eventToPerform);
        Assert.Equal(area != "COVE", lines[0].isEmpty && lines[6].isEmpty);
        // The spot is saved as x and y of the region joined by a slash: 0 and -0.35.
        Assert.Equal("0/-0.35", ZPlayerPrefs.GetString("MortonSpot"));
        // The room is saved a little later than the spot, so time is run before reading it.
        Game.Run(0.3f);
        Assert.Equal(2, ZPlayerPrefs.GetInt("MortonRoom"));
        AssertNoErrors();
    }

    // Rudy goes back for the junk: he walks up till the dog runs into him, then, asked again, runs off and comes back with
    // the new junk pile, How to Blacksmith done.
    [Fact]
    public void RudyReturnsWithTheDogAndHowToBlacksmithIsDone()
    {
        NPC rudy = null;
        GameObject sittingDog = null, newJunk = null;
        Load(() =>
        {
            CollectableScene.Quests();
            // Rudy is to the player's left at x -0.35 and the dog is above him at y 0.6, in his
            // way.
            rudy = Npc("Rudy", new Vector3(-0.35f, 0f, 0f));
            rudy.gameObject.AddComponent<Rigidbody2D>();
            GameObject dog = Box2D("Dog", new Vector3(-0.35f, 0.6f, 0f), 0.3f, false, "Dog");
            sittingDog = new GameObject("JunkDog");
            sittingDog.SetActive(false);
            newJunk = new GameObject("NewJunk");
            newJunk.SetActive(false);
            NPCMessage back = Do<RudyReturnController>(rudy, ("normalMoveSpeed", 2f), ("fastMoveSpeed", 4f), ("originalSittingDog", dog),
                ("junkSittingDog", sittingDog), ("oldJunkPile", new GameObject("Junk")), ("oldJunkPile2", new GameObject("Junk2")), ("newJunkPile", newJunk),
                ("anvil", new GameObject("Anvil", typeof(SpriteRenderer))));
            // The same controller is used twice: through the message from Do, then again through
            // an empty message that carries it.
            Say(rudy, Line("I'll fetch it."), back, Line("Good dog!"), new NPCMessage { text = "", eventToPerform = back.eventToPerform }, Line("Done."));
        });
        MessageBox box = rudy.MessageBoxObject.GetComponent<MessageBox>();

        // Left turns the player toward Rudy before Space starts the talk.
        Press(KeyCode.LeftArrow);
        Press(KeyCode.Space);
        Assert.Equal("I'll fetch it.", Typed(box));
        Press(KeyCode.Space);
        Assert.Equal("Good dog!", Typed(box));
        // By the time "Good dog!" shows, the sitting dog next to the junk has appeared.
        Assert.True(sittingDog.activeSelf);
        Press(KeyCode.Space);
        // After the second use, 2.5 seconds are enough for him to run off and come back to his
        // starting spot.
        Game.Run(2.5f);
        Assert.Equal("Done.", Typed(box));
        Assert.Equal(new Vector3(-0.35f, 0f, 0f), rudy.transform.position);
        // The new junk pile is shown and the How to Blacksmith quest is complete.
        Assert.True(newJunk.activeSelf && QuestController.isCompleted(QuestName.HowToBlacksmith));
        AssertNoErrors();
    }

    // Scroobert, on his second chain, steps away from Gwandma's door and opens it; Phoney's door, talked to, opens and is saved.
    [Fact]
    public void ScroobertOpensGwandmasDoorAndPhoneysDoorIsSavedOpen()
    {
        NPC scroobert = null, phoneyDoor = null;
        Door grandmaDoor = null;
        BoxCollider2D entrance = null;
        Load(() =>
        {
            CollectableScene.Quests();
            grandmaDoor = Box2D("Gwandma Door", new Vector3(-2f, 0f, 0f), 0.5f, false).AddComponent<Door>();
            grandmaDoor.gameObject.AddComponent<SpriteRenderer>();
            scroobert = Npc("Scroobert");
            // targetOffset is one unit to the right, the way he steps aside from the door.
            NPCMessage away = Do<ScroobertController_2D>(scroobert, ("targetOffset", new Vector3(1f, 0f, 0f)), ("grandmaDoor", grandmaDoor.gameObject));
            scroobert.gameObject.AddComponent<NPCDialougeCustomizer>().dialougeList = new List<NpcDialougeChain> { Chain(Line("No entry.")), Chain(Line("Go on in."), away, Line("Bye.")) };
            phoneyDoor = Npc("Phoney Door", new Vector3(0.35f, 0f, 0f));
            phoneyDoor.gameObject.AddComponent<Door>().locked = true;
            entrance = Box2D("Entrance", new Vector3(0.35f, 0f, 0f), 0.3f, true).GetComponent<BoxCollider2D>();
            entrance.enabled = false;
            Say(phoneyDoor, Line("Click."), Do<PhoneyDoor>(phoneyDoor, ("solidCollider", phoneyDoor.GetComponent<BoxCollider2D>()), ("triggerCollider", entrance)));
        }, () => ZPlayerPrefs.SetInt("Scroobert_DialougeID", 1));
        // The door starts locked.
        Assert.True(grandmaDoor.locked);

        Press(KeyCode.Space);
        Assert.Equal("Go on in.", Typed(scroobert.MessageBoxObject.GetComponent<MessageBox>()));
        Press(KeyCode.Space);
        // One second covers the step aside; the door then ends unlocked, with its collider turned
        // into a trigger.
        Game.Run(1f);
        Assert.Equal(new[] { "Bye." }, ReadAll(scroobert.MessageBoxObject.GetComponent<MessageBox>()));
        Assert.False(grandmaDoor.locked);
        Assert.True(grandmaDoor.GetComponent<BoxCollider2D>().isTrigger);

        // Right turns the player toward Phoney Door at x 0.35.
        Press(KeyCode.RightArrow);
        Press(KeyCode.Space);
        Assert.Equal(new[] { "Click." }, ReadAll(phoneyDoor.MessageBoxObject.GetComponent<MessageBox>()));
        // Expected together: PhoneyDoor saved as 1, the door unlocked, the entrance trigger
        // enabled and the NPC component turned off.
        Assert.Equal((1, false, true, false), (ZPlayerPrefs.GetInt("PhoneyDoor"), phoneyDoor.GetComponent<Door>().locked, entrance.enabled, phoneyDoor.enabled));
        AssertNoErrors();
    }

    // The Snoodlewonker's jaw holds its dialogue while the player stands in it and goes on once the player has walked out.
    [Fact]
    public void TheJawWaitsTillThePlayerLeaves()
    {
        NPC snoodle = null;
        GameObject jaw = null;
        Load(() =>
        {
            snoodle = Npc("Snoodlewonker");
            // ignoreFreeze is set on the Snoodlewonker, and its talk is started by an animation
            // event rather than a key.
            snoodle.ignoreFreeze = true;
            jaw = Box2D("Jaw", Vector3.zero, 1f, true);
            SnoodlewonkerJawWait wait = jaw.AddComponent<SnoodlewonkerJawWait>();
            BootScene.Set(wait, "speakingNPC", snoodle);
            // The empty message carries the jaw wait, so "Chomp." can come only after it lets go.
            Say(snoodle, Line("Get out!", 0.2f), new NPCMessage { text = "", eventToPerform = wait }, Line("Chomp."));
        });
        Body();
        MessageBox box = snoodle.MessageBoxObject.GetComponent<MessageBox>();

        AnimationEvent(snoodle, "StartDialougeFromAnimation");
        Game.Run(1.5f);
        // After 1.5 seconds, with the player still inside the jaw, the dialogue has started but is
        // held: the jaw is there and "Chomp" has not appeared.
        Assert.True(snoodle.initiated && jaw != null && !Shown(box).text.Contains("Chomp"));
        // Walking up for 0.4 seconds takes the player out of the jaw; "Chomp." is then typed and
        // the jaw is destroyed.
        Hold(KeyCode.W, 0.4f);
        Assert.Equal("Chomp.", Typed(box));
        Assert.True(jaw == null);
        AssertNoErrors();
    }

    // Crossing on the boat: the saved positions are dropped and, a second in, the dialogue child the save names speaks.
    [Fact]
    public void TheTraversalsSavedDialogueChildSpeaks()
    {
        NPC[] talks = new NPC[3];
        Load(() =>
        {
            Camera.main.gameObject.AddComponent<AudioSource>();
            DialogueEventTests.LevelFader();
            GameObject boat = new GameObject("Boat", typeof(Animator));
            TraversalController traversal = new GameObject("Traversal").AddComponent<TraversalController>();
            for (int i = 0; i < 3; i++)
            {
                // Three dialogue children sit at (5, 5), away from the player, so none of them is
                // started by contact.
                talks[i] = Npc("TraversalDialouge", new Vector3(5f, 5f, 0f));
                talks[i].transform.SetParent(traversal.transform, false);
                Say(talks[i], Line("Talk " + i + "."));
            }
            BootScene.Set(traversal, "boatObject", boat);
            BootScene.Set(traversal, "music", Blank("Sea", 30f));
        }, () =>
        {
            // The save names child 2 and holds a player position; loading the traversal should
            // remove the position.
            ZPlayerPrefs.SetInt("TraversalDialouge", 2);
            ZPlayerPrefs.SetString("PlayerPosition", "3/3/0");
        });
        Assert.False(ZPlayerPrefs.HasKey("PlayerPosition"));

        // 1.2 seconds is just past the one-second delay, and only child 2 should have spoken.
        Game.Run(1.2f);
        Assert.Equal(new[] { "Talk 2." }, ReadAll(talks[2].MessageBoxObject.GetComponent<MessageBox>()));
        Assert.False(talks[0].initiated || talks[1].initiated);
        AssertNoErrors();
    }

    // The shed's skull wall, its eyes used, is open: the player walks through it and the skulls move on to their next talks.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheSkullWallOpensOnceItsEyesAreUsed(bool usedEyes)
    {
        NPCDialougeCustomizer left = null, right = null;
        Load(() =>
        {
            // The closed wall sits one unit below the player and blocks the way down while it is
            // solid.
            GameObject wall = Box2D("Skull Wall", new Vector3(0f, -1f, 0f), 1f, false);
            wall.AddComponent<SpriteRenderer>();
            SkullWall_2D skulls = wall.AddComponent<SkullWall_2D>();
            (left, right) = (Skull("Left Skull", -3f), Skull("Right Skull", 3f));
            foreach (var f in new (string, object)[] { ("closedWallCollider", wall.GetComponent<BoxCollider2D>()), ("leftSkull", left), ("rightSkull", right) })
                BootScene.Set(skulls, f.Item1, f.Item2);
        }, () => { if (usedEyes) ZPlayerPrefs.SetInt("usedEyes", 1); });

        Hold(KeyCode.S, 0.8f);
        // Holding S for 0.8 seconds takes the player below y -1.5 only when the eyes were used and
        // the wall is open.
        Assert.Equal(usedEyes, Player2D.player.transform.position.y < -1.5f);
        // With the eyes used, the left skull moves to chain 1 and the right to chain 2; otherwise
        // both stay on chain 0.
        Assert.Equal(usedEyes ? (1, 2) : (0, 0), (left.currentDialougeID, right.currentDialougeID));
        AssertNoErrors();
    }

    static NPCDialougeCustomizer Skull(string name, float x)
    {
        NPCDialougeCustomizer chains = Npc(name, new Vector3(x, 0f, 0f)).gameObject.AddComponent<NPCDialougeCustomizer>();
        chains.dialougeList = new List<NpcDialougeChain> { Chain(Line("Shut.")), Chain(Line("Eyes.")), Chain(Line("Teeth.")) };
        return chains;
    }

    // Walking into the chamber before its door was opened: the buddy's early line (naming the well once found), ChamberEarly
    // saved; after the door's talk, nothing is said.
    [Theory]
    [InlineData(0, 0, "Too early.")]
    [InlineData(1, 0, "Too early, like the well.")]
    [InlineData(0, 1, null)]
    public void EnteringTheChamberEarlySaysSoAndIsSaved(int discoveredWell, int doorTalk, string said)
    {
        NPC check = null;
        GameObject chamber = null;
        Load(() =>
        {
            chamber = new GameObject("Chamber");
            // The chamber starts inactive, so the check runs only once it is turned on.
            chamber.SetActive(false);
            check = Npc("Chamber Check", new Vector3(3f, 0f, 0f));
            check.transform.SetParent(chamber.transform, true);
            ChamberEarlyCheck early = check.gameObject.AddComponent<ChamberEarlyCheck>();
            BootScene.Set(early, "earlyMsgNoWell", new List<NPCMessage> { Line("Too early.") });
            BootScene.Set(early, "earlyMsgWithWell", new List<NPCMessage> { Line("Too early, like the well.") });
        }, () =>
        {
            ZPlayerPrefs.SetInt("DiscoveredWell", discoveredWell);
            ZPlayerPrefs.SetInt("Chamber Door_DialougeID", doorTalk);
        });

        chamber.SetActive(true);
        Host.Step(Game.Frame);
        Assert.Equal(said == null ? new string[0] : new[] { said }, ReadAll(check.MessageBoxObject.GetComponent<MessageBox>()));
        // Worked values: when the line is spoken, ChamberEarly becomes 1 and the door's dialogue
        // ID goes from 0 to 2; with the door talk done, nothing is said and the values stay 0 and
        // 1.
        Assert.Equal(said == null ? (0, 1) : (1, 2), (ZPlayerPrefs.GetInt("ChamberEarly"), ZPlayerPrefs.GetInt("Chamber Door_DialougeID")));
        AssertNoErrors();
    }

    // The shed's eyes open one after another, then the dialogue goes on with the inventory unlocked again.
    [Fact]
    public void TheShedsEyesOpenOneByOne()
    {
        NPC eyes = null;
        Load(() =>
        {
            eyes = Npc("Shed Eyes");
            eyes.MessageBoxObject.transform.SetParent(null, true);
            // Four inactive eye children, which the controller opens in turn.
            for (int i = 0; i < 4; i++) EndingScene.Child("Eye", eyes.transform, false);
            Say(eyes, Line("Look."), Do<ShedEyesController>(eyes), Line("They see you."));
        });
        MessageBox box = eyes.MessageBoxObject.GetComponent<MessageBox>();
        // The inventory is locked before the talk so the test can see it unlocked afterwards.
        Player2DInventory.Inventory.locked = true;

        Press(KeyCode.Space);
        Assert.Equal("Look.", Typed(box));
        Press(KeyCode.Space);
        Game.Run(1f);
        // After one second the first two eyes are open and the last two not yet.
        Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(0, 4).Select(i => eyes.transform.GetChild(i).gameObject.activeSelf));
        Assert.Equal("They see you.", Typed(box));
        Assert.False(Player2DInventory.Inventory.locked);
        // By the time the last line is typed, the fourth eye is open too.
        Assert.True(eyes.transform.GetChild(3).gameObject.activeSelf);
        AssertNoErrors();
    }

    // The season the player named is laid over the world; in winter the trees turn wintry.
    [Theory]
    [InlineData("winter", "Winter")]
    [InlineData("Autumn", "Fall")]
    [InlineData("summer", null)]
    public void TheSeasonNamedIsLaidOverTheWorld(string season, string shown)
    {
        SpriteRenderer tree = null;
        // A 1 by 1 sprite serves as the winter sprite, so the tree's sprite can be compared to it
        // by reference.
        Sprite snowy = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 1f);
        Load(() =>
        {
            SeasonController seasons = new GameObject("Seasons").AddComponent<SeasonController>();
            GameObject trees = new GameObject("Trees");
            tree = EndingScene.Child("Tree", trees.transform).AddComponent<SpriteRenderer>();
            foreach (var f in new (string, object)[] { ("winter", EndingScene.Child("Winter", null, false)), ("spring", EndingScene.Child("Spring", null, false)), ("fall", EndingScene.Child("Fall", null, false)),
                ("winterSprite", snowy), ("changeableTreeParent", trees) })
                BootScene.Set(seasons, f.Item1, f.Item2);
        }, () => ZPlayerPrefs.SetString("Player_Season", season));

        // Expected overlays: "winter" gives Winter, "Autumn" gives Fall, and "summer" gives none;
        // SingleOrDefault also fails if more than one overlay is active.
        Assert.Equal(shown, new[] { "Winter", "Spring", "Fall" }.SingleOrDefault(n => GameObject.Find(n) != null));
        // Only winter replaces the tree's sprite with the winter sprite.
        Assert.Equal(season == "winter", tree.sprite == snowy);
    }


    // Characters shown by the quests' state: Sa after Band Aid, Treever during Bird Watching, Skewer once Shady began; Phoney
    // rings with its quest icon up till Special Delivery starts; France, petted during Good Boy, talks her petting chain.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void QuestGatedCharactersFollowTheQuests(bool progressed)
    {
        GameObject sa = null, skewer = null;
        NPC treever = null, phoney = null, france = null;
        Load(() =>
        {
            CollectableScene.Quests();
            sa = new GameObject("Sa", typeof(Sa_Controller));
            treever = Npc("Treever", new Vector3(5f, 0f, 0f));
            treever.enabled = false;
            treever.gameObject.AddComponent<TreeverController_2D>();
            skewer = Npc("Skewer", new Vector3(-5f, 0f, 0f)).gameObject;
            skewer.AddComponent<SkewerController_2D>();
            phoney = Npc("Phoney", new Vector3(5f, 5f, 0f));
            EndingScene.Child("Cord", phoney.transform);
            EndingScene.Child("QuestIcon", phoney.transform).AddComponent<SpriteRenderer>().gameObject.AddComponent<QuestIconController>();
            phoney.gameObject.AddComponent<PhoneyController_2D>();
            france = Npc("France");
            france.gameObject.AddComponent<NPCDialougeCustomizer>().dialougeList = new List<NpcDialougeChain> { Chain(Line("Woof.")), Chain(Line("Woof.")),
                Chain(Line("Woof.")), Chain(Line("*happy panting*")) };
            france.gameObject.AddComponent<FranceController_2D>();
        }, () =>
        {
            if (!progressed) return;
            // Progressed saves set BirdWatching, SpecialDelivery, Shady and GoodBoy to 1 and
            // BandAid to 2.
            foreach (string quest in new[] { "BirdWatching", "SpecialDelivery", "Shady", "GoodBoy" }) ZPlayerPrefs.SetInt(quest, 1);
            ZPlayerPrefs.SetInt("BandAid", 2);
        });
        // 0.2 seconds lets the controllers read the quest state before the checks.
        Game.Run(0.2f);

        // The three characters are all shown only when progressed.
        Assert.Equal(progressed, sa.activeSelf && treever.enabled && skewer.activeSelf);
        // Phoney rings, and shows its quest icon, only before Special Delivery has started.
        Assert.Equal(!progressed, Holds(phoney.GetComponent<Animator>(), "phoney_ring"));
        Assert.Equal(!progressed, phoney.transform.GetChild(2).GetComponent<SpriteRenderer>().enabled);
        // Petting is fired as an animation event; when progressed, France talks her fourth chain.
        AnimationEvent(france.GetComponent<FranceController_2D>(), "Pet");
        Assert.Equal(progressed ? new[] { "*happy panting*" } : new string[0], ReadAll(france.MessageBoxObject.GetComponent<MessageBox>()));
        AssertNoErrors();
    }

    // The Snoodlewonker shoots out: its body slides off to the left and is gone past its mark, music regions stop fading;
    // its eye keeps turned to the player, its pupil upright.
    [Fact]
    public void TheSnoodlewonkersBodySlidesOffAndItsEyeTracksThePlayer()
    {
        GameObject body = null, eye = null;
        Load(() =>
        {
            body = new GameObject("Body", typeof(AudioSource));
            // The body starts inactive; turning it on is what starts the reveal.
            body.SetActive(false);
            foreach (var f in new (string, object)[] { ("moveSpeed", 10f), ("destroyXPosition", -5f), ("snoodleSound", Blank("Boom")), ("snoodleMusic", Blank("Snoodle")) })
                BootScene.Set(body.AddComponent<Snoodlewonker_Reveal>(), f.Item1, f.Item2);
            eye = new GameObject("Eye", typeof(Snoodlewonker_EyeController));
            eye.transform.position = new Vector3(0f, 3f, 0f);
            EndingScene.Child("Pupil", eye.transform);
        });

        body.SetActive(true);
        Game.Run(0.3f);
        // Worked value: at moveSpeed 10 from x 0, 0.3 seconds puts the body near -3, past -2;
        // after 0.6 seconds it has passed -5 and is destroyed.
        Assert.True(body != null && body.transform.position.x < -2f);
        Game.Run(0.3f);
        Assert.True(body == null);
        // The reveal also turns off music region fading.
        Assert.False(MusicRegion.canFade);
        // With the eye at (0, 3) and the player where the scene put him, the eye's z rotation is
        // 180.
        Assert.Equal(180f, eye.transform.rotation.eulerAngles.z, 1);
        Player2D.player.transform.position = new Vector3(3f, 3f, 0f);
        Host.Step(Game.Frame);
        Assert.Equal(0f, eye.transform.GetChild(0).eulerAngles.z, 1);
        // With the player moved level with the eye on its right, the eye turns to 270 while the
        // pupil's world rotation stays at 0.
        Assert.Equal(270f, eye.transform.rotation.eulerAngles.z, 1);
        AssertNoErrors();
    }

    // Rudy leads the way down his path: left behind, he calls the player to come back and waits; followed, he walks on to
    // the end and says he has arrived.
    [Fact]
    public void RudyLeadsTheWayAndCallsThePlayerBack()
    {
        NPC rudy = null;
        Load(() =>
        {
            CollectableScene.Pause();
            rudy = Npc("Rudy");
            EndingScene.Child("HeadBox", rudy.transform);
            EndingScene.Child("Exclamation", rudy.transform);
            rudy.gameObject.AddComponent<NPCIdleController>();
            Transform path = new GameObject("Path").transform;
            // Two path nodes at y -3 and -4; the same path serves as both the left and the right
            // path.
            foreach (float y in new[] { -3f, -4f })
                EndingScene.Child("Node", path).AddComponent<RudyPathNode>().transform.position = new Vector3(0f, y, 0f);
            // maxPlayerDistance 2 is how far the player may fall behind before Rudy calls them
            // back.
            NPCMessage walk = Do<RudyController_2D>(rudy, ("rightPathPointsParent", path), ("leftPathPointsParent", path), ("walkSpeed", 2f), ("isMainWalk", true),
                ("maxPlayerDistance", 2f), ("headMessageBox", rudy.transform.GetChild(1).gameObject));
            RudyController_2D controller = (RudyController_2D)walk.eventToPerform;
            controller.walkingMessages = new List<NpcDialougeChain>();
            controller.comeBackMessages = new List<NpcDialougeChain> { Chain(Line("Keep up!")) };
            controller.inWayMessages = new List<NpcDialougeChain> { Chain(Line("Move!")) };
            controller.arrivalMessages = new List<NpcDialougeChain> { Chain(Line("Here we are.")) };
            rudy.gameObject.AddComponent<NPCDialougeCustomizer>().dialougeList = new List<NpcDialougeChain> { Chain(Line("Follow me."), walk) };
        });
        MessageBox box = rudy.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        Assert.Equal(new[] { "Follow me." }, ReadAll(box));
        Game.Run(1.5f);
        // With the player standing still, Rudy stops between y -3 and -2 and calls "Keep up!".
        Assert.Equal(new[] { "Keep up!" }, ReadAll(box));
        Assert.InRange(rudy.transform.position.y, -3f, -2f);
        // Following him for 1.2 seconds, then waiting 0.5, lets him reach the last node at y -4
        // and say he has arrived.
        Hold(KeyCode.S, 1.2f);
        Game.Run(0.5f);
        Assert.Equal(new[] { "Here we are." }, ReadAll(box));
        Assert.Equal(-4f, rudy.transform.position.y, 2);
        AssertNoErrors();
    }

    // The bedroom TV comes on when used; used again, it has still nothing on.
    [Fact]
    public void TheBedroomTvComesOnWithNothingOn()
    {
        NPC tv = null;
        Load(() =>
        {
            tv = Npc("TV");
            // The TV event comes before its lines, so on first use the animator is set to On and
            // all three lines show.
            Say(tv, Do<Bedroom_TV>(tv), Line("It flickers on."), Line("Just static."), Line("Hm."));
        });
        MessageBox box = tv.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        Assert.Equal(new[] { "It flickers on.", "Just static.", "Hm." }, ReadAll(box));
        Assert.True(Holds(tv.GetComponent<Animator>(), "On"));
        Press(KeyCode.Space);
        // On the second use, "Still nothing." (which is not in the script) is shown in place of
        // the first two lines, and "Hm." stays.
        Assert.Equal(new[] { "Still nothing.", "Hm." }, ReadAll(box));
        AssertNoErrors();
    }

    // Breakfast on the table in the player's colour, the buddy's name on its line; gone once taken.
    [Theory]
    [InlineData("blue", false, true)]
    [InlineData("pink", true, false)]
    public void BreakfastIsInThePlayersColourTillTaken(string colour, bool taken, bool shown)
    {
        SpriteRenderer breakfast = null;
        NPCDialougeCustomizer table = null;
        // Seven colours that differ only in red (i/7), so the chosen index can be read from the
        // colour.
        Color[] colours = Enumerable.Range(0, 7).Select(i => new Color(i / 7f, 0f, 0f, 1f)).ToArray();
        Load(() =>
        {
            NPC npc = Npc("Table", new Vector3(3f, 0f, 0f));
            table = npc.gameObject.AddComponent<NPCDialougeCustomizer>();
            // The last of the table's four lines is left blank; the breakfast event is expected to
            // fill it.
            table.dialougeList = new List<NpcDialougeChain> { Chain(Line("Breakfast!"), Line(""), Line(""), Line("")) };
            breakfast = EndingScene.Child("Breakfast", npc.transform).AddComponent<SpriteRenderer>();
            BootScene.Set(breakfast.gameObject.AddComponent<Event_Breakfast>(), "possibleColors", colours);
        }, () =>
        {
            ZPlayerPrefs.SetString("Player_Color", colour);
            ZPlayerPrefs.SetString("Buddy_Name", "Pal");
            if (taken) ZPlayerPrefs.SetInt("TookBreakfast", 1);
        });

        // The line is filled with the buddy's name in capitals with a possessive, "PAL'S", whether
        // or not the breakfast was taken.
        Assert.Equal("PAL'S BREAKFAST added to inventory", table.dialougeList[0].dialogue[3].text);
        Assert.Equal(shown, breakfast.enabled);
        // "blue" selects colour index 1, as in the terminal's colour test.
        if (shown) Assert.Equal(colours[1], breakfast.color);
    }

    // The boat arrives: a second in, its arrival talk; leaving it puts the player ashore, shown and free to walk.
    [Fact]
    public void TheBoatArrivesAndThePlayerGetsOff()
    {
        NPC boat = null;
        GameObject shadow = null;
        Load(() =>
        {
            // The shadow is an inactive child of the player, shown again once the player is
            // ashore.
            shadow = EndingScene.Child("Shadow", GameObject.Find("Player").transform, false);
            boat = Npc("Boat", new Vector3(0f, 3f, 0f));
            boat.gameObject.AddComponent<Boat>();
            Say(boat, Line("Land ho!"), Do<Event_LeaveBoat>(boat, ("newPos", new Vector3(2f, 2f, 0f))), Line("Off you get."));
        });
        // The player is turned off, as if aboard.
        Player2D.player.enabled = false;
        MessageBox box = boat.MessageBoxObject.GetComponent<MessageBox>();

        // 1.1 seconds is just past the one-second delay before the boat's talk.
        Game.Run(1.1f);
        Assert.Equal(new[] { "Land ho!", "Off you get." }, ReadAll(box));
        // Leaving the boat puts the player at newPos and turns the player and the shadow back on.
        Assert.Equal(new Vector3(2f, 2f, 0f), Player2D.player.transform.position);
        Assert.True(Player2D.player.enabled && shadow.activeSelf);
        AssertNoErrors();
    }

    // The bad place's 19th line is its cipher (the plea with the player's name, shifted by 12, in binary) three times; the
    // scene's animation reaches the arm out and expands it a piece at a time.
    [Fact]
    public void TheBadPlaceSpeaksItsCipherAndItsArmReaches()
    {
        NPC place = null;
        GameObject arm = null;
        Load(() =>
        {
            place = Npc("Bad Place");
            place.gameObject.AddComponent<AudioSource>();
            for (int i = 1; i <= 5; i++) EndingScene.Child("Part" + i, place.transform, false);
            place.transform.GetChild(5).gameObject.AddComponent<Animator>();
            // Nineteen placeholder lines, so that index 18 exists for the controller to replace.
            Say(place, Enumerable.Range(0, 19).Select(i => Line("...")).ToArray());
            arm = EndingScene.Child("Arm", null, false);
            GameObject piece = EndingScene.Child("Piece", arm.transform);
            piece.AddComponent<SpriteRenderer>();
            EndingScene.Child("Joint", piece.transform);
            GameObject hand = new GameObject("Hand", typeof(SpriteRenderer), typeof(AudioSource));
            GameObject armPiece = Host.Prefab(() => new GameObject("ArmPiece", typeof(SpriteRenderer)));
            ColorChanger colours = new GameObject("Colours").AddComponent<ColorChanger>();
            (colours.textColors, colours.cam) = (Enumerable.Range(0, 7).Select(i => new Color(0f, i / 7f, 0f, 1f)).ToArray(), Camera.main);
            BadPlaceController_3 controller = place.gameObject.AddComponent<BadPlaceController_3>();
            foreach (var f in new (string, object)[] { ("armPiece", armPiece), ("hand", hand), ("armParent", arm), ("colorWall", new GameObject("Wall", typeof(SpriteRenderer))),
                ("startRoom", new GameObject("StartRoom")), ("grabTrigger", Npc("Grab", new Vector3(9f, 9f, 0f))) })
                BootScene.Set(controller, f.Item1, f.Item2);
        }, () =>
        {
            ZPlayerPrefs.SetString("Player_Name", "Rob");
            ZPlayerPrefs.SetString("Player_Color", "green");
        });
        BadPlaceController_3 controller = place.GetComponent<BadPlaceController_3>();

        string cipher = place.GetDialogue()[18].text;
        // Only a fixed prefix of the line is checked.
        Assert.StartsWith("1010001 1000101 1000110 11000001 100000 1000100 1000001 1001110 ", cipher);
        // Splitting on the line's first 40 characters gives one more piece than there are copies,
        // so 3 copies leave 4 pieces.
        Assert.Equal(3, cipher.Split(new[] { cipher.Substring(0, 40) }, System.StringSplitOptions.None).Length - 1);
        Assert.True(Player2DInventory.Inventory.locked);
        // "green" selects textColors[2], (0, 2/7, 0), for the wall.
        Assert.Equal(new Color(0f, 2 / 7f, 0f, 1f), GameObject.Find("Wall").GetComponent<SpriteRenderer>().color);
        AnimationEvent(controller, "Reach");
        controller.Expand();
        controller.Expand(BadPlaceController_3.handDir.UP);
        Assert.True(arm.activeSelf && place.transform.GetChild(5).gameObject.activeSelf);
        // After Reach and two Expand calls, the arm holds its first piece plus two more, three
        // children, and the static expandCount is 2.
        Assert.Equal((3, 2), (arm.transform.childCount, BadPlaceController_3.expandCount));
        AssertNoErrors();
    }

    // Skewer, once Shady began, says his piece and walks off to his hiding place, no longer to be talked to.
    [Fact]
    public void SkewerWalksOffToHide()
    {
        NPC skewer = null;
        Load(() =>
        {
            CollectableScene.Quests();
            skewer = Npc("Skewer");
            Say(skewer, Line("Gotta go."), Do<SkewerController_2D>(skewer, ("hidePosition", new Vector3(0f, -3f, 0f)), ("moveSpeed", 4f)), Line("Later!"));
        }, () => ZPlayerPrefs.SetInt("Shady", 1));
        MessageBox box = skewer.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        Assert.Equal("Gotta go.", Typed(box));
        Press(KeyCode.Space);
        Assert.Equal("Later!", Typed(box));
        // By the time "Later!" is typed, he is already at the hide position.
        Assert.Equal(new Vector3(0f, -3f, 0f), skewer.transform.localPosition);
        // Once hidden he is locked and his collider is off, so he can no longer be talked to.
        Assert.True(skewer.locked && !skewer.GetComponent<BoxCollider2D>().enabled);
        AssertNoErrors();
    }

    // Dundee fishing: the first bubbles show once Fish It Out began and move on bubble by bubble; he answers by whether the
    // player has the hand, calling the player himself once it is held.
    [Theory]
    [InlineData(false, "No hand, no help.")]
    [InlineData(true, "A hand! Pull!")]
    public void DundeesBubblesMoveOnAndHeAnswersByTheHand(bool hand, string said)
    {
        NPC dundee = null;
        GameObject[] bubbles = null;
        Load(() =>
        {
            CollectableScene.Quests();
            dundee = Npc("Dundee");
            bubbles = new[] { EndingScene.Child("Bubbles1", null, false), EndingScene.Child("Bubbles2", null, false) };
            Say(dundee, Line("Blub."), Do<DundeeController2D>(dundee, ("hasHandDialouge", new List<NPCMessage> { Line("A hand! Pull!") }),
                ("noHandDialouge", new List<NPCMessage> { Line("No hand, no help.") }), ("fishingBubbles", bubbles), ("lockTrigger", new GameObject("Lock"))));
            // The hand is placed in the inventory during the build, before the controller checks
            // for it.
            if (hand) Menu.inventoryItems.Add(Item("Hand", ItemDictionary.item.hand));
        }, () => ZPlayerPrefs.SetInt("FishItOut", 1));

        Assert.Equal((true, false), (bubbles[0].activeSelf, bubbles[1].activeSelf));
        // NextBubbles hides the current set and shows the next.
        DundeeController2D.dundee.NextBubbles();
        Assert.Equal((false, true), (bubbles[0].activeSelf, bubbles[1].activeSelf));
        MessageBox box = dundee.MessageBoxObject.GetComponent<MessageBox>();
        // Space is pressed before "Blub." is expected only in the case without the hand; with the
        // hand, no press is made before that check.
        if (!hand) Press(KeyCode.Space);
        Assert.Equal("Blub.", Typed(box));
        Press(KeyCode.Space);
        // The next line depends on the hand: the has-hand or no-hand list.
        Assert.Equal(said, Typed(box));
        AssertNoErrors();
    }
}
