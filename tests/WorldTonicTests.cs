/*
 * Runs 2D scenes for two NPC behaviours: tonic tasting counted toward Toot's tally, and Tortley's
 * scripted intro. Taster builds an NPC whose tonic controller shares one description box. UseTonic
 * drives the keys that use the first inventory item on it. Each test checks saved counts,
 * inventory size and the lines read from message boxes, and ends with AssertNoErrors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;

public class WorldTonicTests
{
    static NPC Taster(string name, Vector3 position, MessageBox description)
    {
        NPC npc = Npc(name, position);
        NPCDialougeCustomizer chains = npc.gameObject.AddComponent<NPCDialougeCustomizer>();
        chains.dialougeList = new List<NpcDialougeChain> { Chain(Line("Hm?")) };
        chains.specificItemInteraction = new List<Usable>();
        TonicResponseController tonic = npc.gameObject.AddComponent<TonicResponseController>();
        // Each not-tried chain opens with an empty line before its reply. The test expects Blug's
        // reply from the first chain and Raff's from the second.
        tonic.hasNotTriedDialouges = new List<NpcDialougeChain> { Chain(Line(""), Line("Bitter!")), Chain(Line(""), Line("Sweet!")) };
        tonic.alreadyTriedDialouges = new List<NpcDialougeChain> { Chain(Line("Not again.")) };
        BootScene.Set(tonic, "descriptionBox", description);
        // addItem is set to true on every taster.
        BootScene.Set(tonic, "addItem", true);
        return npc;
    }

    // Faces the NPC, opens the inventory and uses its first item on it; gives the NPC's reply after the tonic's description.
    static List<string> UseTonic(KeyCode facing, NPC npc)
    {
        Press(facing);
        Press(KeyCode.Tab);
        Press(KeyCode.Space);
        Press(KeyCode.Space);
        // Waits for the tonic's description to be typed out before the last Space moves on to the
        // NPC's reply.
        Typed(GameObject.Find("Description").transform.GetChild(0).GetComponent<MessageBox>());
        Press(KeyCode.Space);
        return ReadAll(npc.MessageBoxObject.GetComponent<MessageBox>());
    }

    // Toot's tonic tried by two NPCs is used up one by one, each counted; Toot says how many are still needed, each time anew.
    [Fact]
    public void EachTonicTriedCountsAndTootSaysHowManyAreLeft()
    {
        NPC toot = null, blug = null, raff = null;
        Load(() =>
        {
            MessageBox description = Box("DescriptionBox", new GameObject("Description").transform);
            blug = Taster("Blug", new Vector3(0f, -0.35f, 0f), description);
            raff = Taster("Raff", new Vector3(0.35f, 0f, 0f), description);
            toot = Npc("Toot", new Vector3(-0.35f, 0f, 0f));
            toot.gameObject.AddComponent<NPCDialougeCustomizer>().dialougeList = new List<NpcDialougeChain> { Chain(Line("Tonic?"),
                Do<TootController_2D>(toot, ("notFinished", new List<NPCMessage> { Line("Find [AMOUNT] more.") }), ("finishedMessage", new List<NPCMessage> { Line("All done!") }))) };
            // Two tonics, so the inventory count falls from 2 to 1 and then to 0.
            Menu.inventoryItems.Add(Item("Toot's Tonic", ItemDictionary.item.toot_tonic));
            Menu.inventoryItems.Add(Item("Toot's Tonic", ItemDictionary.item.toot_tonic));
        });
        MessageBox tootBox = toot.MessageBoxObject.GetComponent<MessageBox>();
        Game.Run(1f);

        Assert.Equal(new[] { "Bitter!" }, UseTonic(KeyCode.DownArrow, blug));
        // Tuple order: TootCount, Blug's tried flag, items left.
        Assert.Equal((1, 1, 1), (ZPlayerPrefs.GetInt("TootCount"), ZPlayerPrefs.GetInt("Tonic_Blug"), Menu.inventoryItems.Count));
        Press(KeyCode.LeftArrow);
        Press(KeyCode.Space);
        // [AMOUNT] is filled with the number still needed, 2 after one tasting.
        Assert.Equal(new[] { "Tonic?", "Find 2 more." }, ReadAll(tootBox));

        Assert.Equal(new[] { "Sweet!" }, UseTonic(KeyCode.RightArrow, raff));
        Assert.Equal((2, 1, 0), (ZPlayerPrefs.GetInt("TootCount"), ZPlayerPrefs.GetInt("Tonic_Raff"), Menu.inventoryItems.Count));
        Press(KeyCode.LeftArrow);
        Press(KeyCode.Space);
        // After the second tasting the same line reads 1, so the count is worked out anew each
        // time.
        Assert.Equal(new[] { "Tonic?", "Find 1 more." }, ReadAll(tootBox));
        AssertNoErrors();
    }

    // Tortley, come near, calls out, asks for the shovel the player lacks and runs off till he is out of sight.
    [Fact]
    public void TortleyCallsOutAsksForAShovelAndRunsOff()
    {
        NPC tortley = null;
        Load(() =>
        {
            // Tortley stands 1.5 away, inside the activationDistance of 2 set below, so the scene
            // starts on the first stepped frame.
            tortley = Npc("Tortley", new Vector3(0f, -1.5f, 0f));
            Say(tortley, Line("Hey!"), Do<TortleyShovelCheck>(tortley, ("shovelMessages", new List<NPCMessage> { Line("Got a shovel?") })),
                Do<IntroTortleyController>(tortley, ("activationDistance", 2f), ("moveSpeed", 3f)), Line("Bye!"));
        });
        MessageBox box = tortley.MessageBoxObject.GetComponent<MessageBox>();

        Host.Step(Game.Frame);
        Assert.Equal("Hey!", Typed(box));
        Press(KeyCode.Space);
        Assert.Equal("Got a shovel?", Typed(box));
        Press(KeyCode.Space);
        Assert.Equal("Bye!", Typed(box));
        Game.Run(2f);
        // Unity's == null is true for a destroyed object, so this checks that Tortley ran off and
        // was removed.
        Assert.True(tortley == null);
        Assert.False(Open(box) || Player2D.player.Frozen());
        AssertNoErrors();
    }
}
