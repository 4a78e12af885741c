using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;
using static InventoryScene;
using static QuestScene;

public class QuestPropTests
{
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
            tortley.gameObject.AddComponent<NPCDialougeCustomizer>().dialougeList = new List<NpcDialougeChain> { Chain(Line("Hi.")), Chain(Line("Hi.")),
                Chain(Line("Hi.")), Chain(Line("My flowers live!")) };
            bed = Npc("FlowerBed4");
            NPCMessage water = Do<FlowerBed>(bed, ("waterMessage", Lines("You water the flowers.")), ("alreadyWateredMessage", Lines("Already wet.")),
                ("Tortley", tortley), ("deadFlowers", dead), ("aliveFlowers", Blank()), ("flowerID", 4));
            Say(bed, water, new NPCMessage { text = "", eventToPerform = water.eventToPerform });
        }, () =>
        {
            for (int i = 1; i <= 3; i++) ZPlayerPrefs.SetInt("Watered_" + i, othersWatered || i != 2 ? 1 : 0);
        });
        Assert.Same(dead, bed.GetComponent<SpriteRenderer>().sprite);

        Press(KeyCode.Space);
        Assert.Equal(new[] { "You water the flowers." }, ReadAll(bed.MessageBoxObject.GetComponent<MessageBox>()));
        Assert.Equal(1, ZPlayerPrefs.GetInt("Watered_4"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("FlowerBed4_DialougeID"));
        MessageBox tortleyBox = tortley.MessageBoxObject.GetComponent<MessageBox>();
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
            foreach (var f in new (string, object)[] { ("hidePosition", new Vector3(9f, 9f, 0f)), ("showPosition", new Vector3(0.5f, 0f, 0f)), ("moveSpeed", 100f) })
                BootScene.Set(sc, f.Item1, f.Item2);
            shady = Npc("Shady");
            Say(shady, Line("One minute."), Do<Event_QuestStart>(shady, ("startedQuest", "Shady")), Do<ShadyController>(shady, ("type", "Start"), ("sc", sc)));
        });
        Assert.False(skewer.gameObject.activeSelf);
        Press(KeyCode.Space);
        ReadAll(shady.MessageBoxObject.GetComponent<MessageBox>());
        Assert.True(skewer.gameObject.activeSelf);
        Assert.Equal(new Vector3(0.5f, 0f, 0f), skewer.transform.position);

        if (halt == "paused") PauseController_2D.paused = true;
        if (halt == "talking")
        {
            AnimationEvent(skewer, "StartDialougeFromAnimation");
            ReadAll(skewer.MessageBoxObject.GetComponent<MessageBox>());
        }
        Host.Step(30f);
        Host.Step(30f);
        Game.Run(0.2f);
        Assert.Equal(halt == "", skewer.locked);
        Assert.Equal(halt == "" ? new Vector3(9f, 9f, 0f) : new Vector3(0.5f, 0f, 0f), skewer.transform.position);
        AssertNoErrors();
    }
}
