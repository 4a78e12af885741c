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
}
