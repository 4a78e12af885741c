/*
 * Tests quest props in a 2D dialogue scene. Load takes a build callback and a second callback,
 * used here to write the prefs the props read. The theories cover a flower bed whose watering
 * calls Tortley once all four beds are wet, Skewer arriving with Shady's quest and leaving after a
 * minute, a thing box and a battle axe shown by quest state, and the Grin variant chosen by the
 * Nervous Lover pref. Prop makes an NPC whose first child is a hidden sprite with its collider
 * off, for a controller to reveal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;
using static InventoryScene;
using static QuestScene;

public class QuestPropTests
{
    /// <summary>
    /// A 4 by 4 texture at 4 pixels per unit gives a one-unit sprite with a centred pivot. Each
    /// call makes a new sprite, so Assert.Same can tell the dead sprite apart.
    /// </summary>
    static Sprite Blank() { return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 4f); }

    // Watering a dead flower bed saves it; once all four are watered Tortley's chain 3 speaks, not before.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void WateringTheLastOfFourFlowerBedsCallsTortley(bool othersWatered)
    {
        NPC bed = null, tortley = null;
        Sprite dead = Blank();
        Load(() =>
        {
            Quests(Lines("All done!"));
            tortley = Npc("Tortley", new Vector3(5f, 5f, 0f));
            // Tortley has four chains, and only index 3 holds the line that watering should bring
            // up.
            tortley.gameObject.AddComponent<NPCDialougeCustomizer>().dialougeList = new List<NpcDialougeChain> { Chain(Line("Hi.")), Chain(Line("Hi.")),
                Chain(Line("Hi.")), Chain(Line("My flowers live!")) };
            bed = Npc("FlowerBed4");
            // Do attaches a FlowerBed event with its private fields set by name. flowerID 4 makes
            // this bed write Watered_4.
            NPCMessage water = Do<FlowerBed>(bed, ("waterMessage", Lines("You water the flowers.")), ("alreadyWateredMessage", Lines("Already wet.")),
                ("Tortley", tortley), ("deadFlowers", dead), ("aliveFlowers", Blank()), ("flowerID", 4));
            Say(bed, water, new NPCMessage { text = "", eventToPerform = water.eventToPerform });
        }, () =>
        {
            // Beds 1 to 3 are all marked watered, except that bed 2 stays at 0 when othersWatered
            // is false. So watering bed 4 completes the set only in the first case.
            for (int i = 1; i <= 3; i++) ZPlayerPrefs.SetInt("Watered_" + i, othersWatered || i != 2 ? 1 : 0);
        });
        Assert.Same(dead, bed.GetComponent<SpriteRenderer>().sprite);

        Press(KeyCode.Space);
        Assert.Equal(new[] { "You water the flowers." }, ReadAll(bed.MessageBoxObject.GetComponent<MessageBox>()));
        Assert.Equal(1, ZPlayerPrefs.GetInt("Watered_4"));
        // Watering moves the bed to chain 1, saved under FlowerBed4_DialougeID.
        Assert.Equal(1, ZPlayerPrefs.GetInt("FlowerBed4_DialougeID"));
        MessageBox tortleyBox = tortley.MessageBoxObject.GetComponent<MessageBox>();
        // Tortley's box opens only when all four beds are watered.
        Assert.Equal(othersWatered, Open(tortleyBox));
        if (othersWatered) Assert.Equal(new[] { "My flowers live!" }, ReadAll(tortleyBox));
        AssertNoErrors();
    }

    // Shady starts his quest and Skewer comes in; 60 s later, unpaused and not talked to, Skewer leaves.
    [Theory]
    [InlineData("")]
    [InlineData("paused")]
    [InlineData("talking")]
    public void SkewerLeavesAfterAMinuteUnlessPausedOrTalking(string halt)
    {
        NPC shady = null, skewer = null;
        Load(() =>
        {
            Quests(Lines("All done!"));
            skewer = Npc("Skewer", new Vector3(9f, 9f, 0f));
            Say(skewer, Line("Psst."));
            SkewerController_2D sc = skewer.gameObject.AddComponent<SkewerController_2D>();
            // A high moveSpeed lets Skewer reach each position within the short runs below.
            foreach (var f in new (string, object)[] { ("hidePosition", new Vector3(9f, 9f, 0f)), ("showPosition", new Vector3(0.5f, 0f, 0f)), ("moveSpeed", 100f) })
                BootScene.Set(sc, f.Item1, f.Item2);
            shady = Npc("Shady");
            // Shady's talk starts the Shady quest, then the Start event on ShadyController, linked
            // to Skewer's controller, brings Skewer in.
            Say(shady, Line("One minute."), Do<Event_QuestStart>(shady, ("startedQuest", "Shady")), Do<ShadyController>(shady, ("type", "Start"), ("sc", sc)));
        });
        Assert.False(skewer.gameObject.activeSelf);
        Press(KeyCode.Space);
        ReadAll(shady.MessageBoxObject.GetComponent<MessageBox>());
        Assert.True(skewer.gameObject.activeSelf);
        Assert.Equal(new Vector3(0.5f, 0f, 0f), skewer.transform.position);

        // paused is a static flag, and setting it holds the timer.
        if (halt == "paused") PauseController_2D.paused = true;
        if (halt == "talking")
        {
            // Skewer's talk is opened by an animation event and read out, which must keep him from
            // leaving.
            AnimationEvent(skewer, "StartDialougeFromAnimation");
            ReadAll(skewer.MessageBoxObject.GetComponent<MessageBox>());
        }
        // Two 30 s steps make up the minute, and the extra 0.2 s lets Skewer move back.
        Host.Step(30f);
        Host.Step(30f);
        Game.Run(0.2f);
        // Only when neither paused nor talked to is Skewer locked and back at hidePosition;
        // otherwise he stays at showPosition.
        Assert.Equal(halt == "", skewer.locked);
        Assert.Equal(halt == "" ? new Vector3(9f, 9f, 0f) : new Vector3(0.5f, 0f, 0f), skewer.transform.position);
        AssertNoErrors();
    }

    // An NPC prop whose first child is its sprite, shown by its controller; its collider off until then.
    static NPC Prop(string name, Vector3 position)
    {
        NPC prop = Npc(name, position);
        GameObject sprite = new GameObject(name + "Sprite", typeof(SpriteRenderer));
        sprite.transform.SetParent(prop.transform, false);
        // Sibling index 0 lets controllers and asserts find the sprite with GetChild(0).
        sprite.transform.SetSiblingIndex(0);
        sprite.SetActive(false);
        prop.GetComponent<BoxCollider2D>().enabled = false;
        return prop;
    }

    // While Shady is started the thing's box shows where the player stands, and Space in it grabs the thing; then it is gone.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SpaceInTheThingsBoxGrabsItWhileShadyIsOn(bool started)
    {
        NPC box = null;
        Load(() =>
        {
            Quests(Lines("All done!"));
            GameObject player = GameObject.Find("Player");
            // The Player tag and a Rigidbody2D let the box's trigger collider register the player,
            // since a 2D trigger needs a rigidbody on one side.
            player.tag = "Player";
            player.AddComponent<Rigidbody2D>();
            GameObject thing = Own("Thing", ItemDictionary.item.thing).gameObject;
            Transform tree = new GameObject("Tree", typeof(SpriteRenderer)).transform;
            box = Prop("ThingBox", Vector3.zero);
            // The box is parented to a tree while keeping its world position.
            box.transform.SetParent(tree, true);
            box.GetComponent<BoxCollider2D>().isTrigger = true;
            ThingBoxController controller = box.gameObject.AddComponent<ThingBoxController>();
            BootScene.Set(controller, "boxSprite1", new GameObject("Box1", typeof(SpriteRenderer)));
            BootScene.Set(controller, "boxSprite2", new GameObject("Box2", typeof(SpriteRenderer)));
            Say(box, Line("You grab the thing."), Do<Event_AddInventoryItem>(box, ("itemToAdd", thing)));
        }, () => ZPlayerPrefs.SetInt("Shady", started ? 1 : 0));
        Host.Step(Game.Frame);
        // After one frame the box's sprite is shown only if the Shady pref is 1.
        Assert.Equal(started, box.transform.GetChild(0).gameObject.activeSelf);

        Press(KeyCode.Space);
        MessageBox messageBox = box.MessageBoxObject.GetComponent<MessageBox>();
        // Space opens the box's talk only while the quest is started.
        Assert.Equal(started, Open(messageBox));
        if (!started) return;
        Assert.False(box.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(new[] { "You grab the thing." }, ReadAll(messageBox));
        Assert.True(Menu.containsItem(ItemDictionary.item.thing));
        Host.Step(Game.Frame);
        // A destroyed Unity object compares equal to null, so this checks that the box was removed
        // a frame after the grab.
        Assert.True(box == null);
        AssertNoErrors();
    }

    // The battle axe shows while Special Delivery is started, and is gone once it is done or carried.
    [Theory]
    [InlineData(0, false, true, false)]
    [InlineData(1, false, true, true)]
    [InlineData(2, false, false, false)]
    [InlineData(1, true, false, false)]
    public void TheBattleAxeShowsWhileItsQuestIsOn(int quest, bool carried, bool there, bool shown)
    {
        NPC axe = null;
        Load(() =>
        {
            Quests(Lines("All done!"));
            if (carried) Menu.inventoryItems.Add(Own("Battle Axe", ItemDictionary.item.battle_axe).gameObject);
            axe = Prop("BattleAxe", new Vector3(5f, 5f, 0f));
            axe.gameObject.AddComponent<BattleAxeController>();
        }, () => ZPlayerPrefs.SetInt("SpecialDelivery", quest));
        Host.Step(Game.Frame);
        // Quest 2, or quest 1 with the axe already carried, removes the axe within a frame. Quest
        // 0 keeps it hidden, and quest 1 without the axe shows its sprite and collider.
        Assert.Equal(there, axe != null);
        if (!there) return;
        Assert.Equal(shown, axe.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(shown, axe.GetComponent<BoxCollider2D>().enabled);
    }

    // Grin is there as the Nervous Lover quest was saved: done, or else with the party's stolen oats, or skipped.
    [Theory]
    [InlineData(2, false, 0)]
    [InlineData(1, true, 2)]
    [InlineData(0, false, 1)]
    public void GrinStandsAsHisQuestWasSaved(int quest, bool oats, int variant)
    {
        var grins = new GameObject[3];
        LoadScene(() =>
        {
            new GameObject("EquipmentManager").AddComponent<EquipmentManager>();
            GameObject party = new GameObject("Party");
            new GameObject("Friendo").transform.SetParent(party.transform, false);
            party.AddComponent<PartyManager>();
            GrinQuestChecker checker = new GameObject("GrinChecker").AddComponent<GrinQuestChecker>();
            // The field names double as the names of hidden placeholders, so variant 0 is
            // completed, 1 skipped and 2 stolen oats.
            string[] fields = { "completedQuestGrin", "skippedQuestGrin", "stolenOatsGrin" };
            for (int i = 0; i < 3; i++)
            {
                grins[i] = new GameObject(fields[i]);
                grins[i].SetActive(false);
                BootScene.Set(checker, fields[i], grins[i].transform);
            }
        }, () =>
        {
            ZPlayerPrefs.SetInt("NervousLover", quest);
            ZPlayerPrefs.SetInt("LoadedFirstEquipment", 1);
            // With oats, PartyEquipment holds the Oats enum value as an integer followed by a
            // comma.
            if (oats) ZPlayerPrefs.SetString("PartyEquipment", (int)EquipmentManager.EquipmentList.Oats + ",");
        }, 4);
        // Exactly one placeholder is active. Quest 2 gives the completed Grin, quest 1 with oats
        // the stolen-oats Grin, and quest 0 the skipped Grin.
        for (int i = 0; i < 3; i++) Assert.Equal(i == variant, grins[i].activeSelf);
        // The checker leaves the saved NervousLover value unchanged.
        Assert.Equal(quest, ZPlayerPrefs.GetInt("NervousLover"));
        AssertNoErrors();
    }
}
