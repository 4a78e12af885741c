/*
 * Tests text read from the shipped localization sheets through LocalizationManager.GetTextList,
 * and components that take their words from those sheets. The first argument picks the sheet set
 * (0 or 3 here), then the sheet name and the key; each call gives back that entry's list of lines.
 * Besides list sizes and placeholders, the tests drive a yes/no decision box, a picture's examine
 * text, Toot's counting line and the pause menu. In each they check the on-screen text the
 * component produces.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class LocalizationTests
{
    // The lists the other callers index are in the shipped sheets, as long as the caller's highest index needs
    [Theory]
    [InlineData(0, "Level Loading", "Load Text", 1)]
    [InlineData(0, "Level Loading", "Level Names", 5)]
    [InlineData(3, "Inventory Items", "Breakfast Use", 3)]
    [InlineData(3, "Toot's Tonic", "Botley Response", 1)]
    [InlineData(3, "Toot's Tonic", "Scroobert Yes Response", 1)]
    [InlineData(3, "Toot's Tonic", "Scroobert No Response", 1)]
    [InlineData(3, "Toot's Tonic", "Yes Response 1", 1)]
    [InlineData(3, "Morton", "Hub", 1)]
    public void TheShippedSheetsHoldTheListsTheCallersIndex(int localizeIndex, string sheet, string key, int count)
    {
        Game.Start();
        // The count must match exactly, not only reach the highest index used.
        Assert.Equal(count, LocalizationManager.GetTextList(localizeIndex, sheet, key, 0).Count);
    }

    [Fact]
    public void EveryAnimalAndItemHasItsLinesAndThePlaceholdersAreThere()
    {
        Game.Start();
        // Every animal in AnimalList must have exactly two lines, and each listed item exactly one
        // name line.
        Assert.All(AnimalList.animals, a => Assert.Equal(2, LocalizationManager.GetTextList(0, "Animals", a, 0).Count));
        Assert.All(new[] { "Shovel", "Hand", "Dead Gwandma", "Toot's Tonic", "Breakfast" }, i => Assert.Single(LocalizationManager.GetTextList(3, "Inventory Items", i + " Name", 0)));
        Assert.Contains("[LEVEL NAME]", LocalizationManager.GetTextList(0, "Level Loading", "Load Text", 0)[0]);
        // Placeholders sit at fixed indices: [FRIEND] in the fifth level name and [ITEM] in the
        // third Breakfast use line.
        Assert.Contains("[FRIEND]", LocalizationManager.GetTextList(0, "Level Loading", "Level Names", 0)[4]);
        Assert.Contains("[ITEM]", LocalizationManager.GetTextList(3, "Inventory Items", "Breakfast Use", 0)[2]);
    }

    [Fact]
    public void TheYesNoDecisionTakesItsOptionsFromTheSheet()
    {
        Game.Start();
        GameObject sign = new GameObject("Sign");
        Event_PromptDecision prompt = sign.AddComponent<Event_PromptDecision>();
        NPC npc = CollectableScene.Npc(sign, CollectableScene.Line("Take it?"), CollectableScene.Line("", prompt));
        GameObject box = new GameObject("DecisionBox");
        box.AddComponent<SpriteRenderer>();
        TextMesh yes = CollectableScene.Text(box.transform, "A"), no = CollectableScene.Text(box.transform, "B");
        BootScene.Set(box.AddComponent<Player2DDecisionBox>(), "inventoryAudioSource", box.AddComponent<AudioSource>());
        // The box stays inactive until the prompt opens it, and its two TextMesh children show the
        // options.
        box.SetActive(false);
        BootScene.Set(prompt, "decisionBox", box);
        BootScene.Set(prompt, "decisionType", DecisionType.YES_NO);
        BootScene.Set(prompt, "messageBox", npc.MessageBoxObject);
        prompt.choiceADialouge = new NpcDialougeChain { dialogue = new List<NPCMessage> { CollectableScene.Line("Here you go.") } };
        prompt.choiceBDialouge = new NpcDialougeChain { dialogue = new List<NPCMessage> { CollectableScene.Line("Suit yourself.") } };
        Host.Step(Game.Frame);

        npc.InitiateDialouge();
        CollectableScene.Next();
        // The selected option gets a leading ">", the other a leading space.
        Assert.Equal(">Yes", yes.text);
        Assert.Equal(" No", no.text);

        // S moves the selection to No, and Space confirms it. Choosing No closes the box and plays
        // choice B's line, shown with a trailing space.
        CollectableScene.Press(KeyCode.S);
        Assert.Equal(">No", no.text);
        CollectableScene.Press(KeyCode.Space);
        Game.Run(2f);
        Assert.False(box.activeSelf);
        Assert.Equal("Suit yourself. ", CollectableScene.Shown(npc.MessageBoxObject.GetComponent<MessageBox>()));
    }

    [Fact]
    public void ThePictureNamesTheFavouriteAnimal()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetString("Player_Animal", "Owl");
        // The saved inventory is a comma-terminated list of item IDs, here only the picture.
        ZPlayerPrefs.SetString("Inventory2D", (int)ItemDictionary.item.picture + ",");
        GameObject inventory = CollectableScene.Inventory(CollectableScene.Item("Picture", ItemDictionary.item.picture, picture =>
        {
            picture.examineDialouge = new List<NPCMessage> { CollectableScene.Line("It's a picture of you and [AN ANIMAL].") };
            picture.gameObject.AddComponent<PictureController>();
        })).gameObject;
        Host.Step(Game.Frame);

        inventory.SetActive(true);
        Host.Step(Game.Frame);
        // "[AN ANIMAL]" becomes "an owl" from the saved Player_Animal "Owl", once the inventory is
        // active.
        Assert.Equal("It's a picture of you and an owl.", inventory.GetComponentInChildren<Player2DInventoryItem>().examineDialouge[0].text);
    }

    [Fact]
    public void AKeyInNoSheetLeavesTheLinesAsWritten()
    {
        Game.Start();
        GameObject toot = new GameObject("Toot");
        TootController_2D controller = toot.AddComponent<TootController_2D>();
        // No sheet holds Toot's key, so the line stays as written and only [AMOUNT] is filled in,
        // here as 3.
        controller.notFinished = new List<NPCMessage> { CollectableScene.Line("Bring me [AMOUNT] more tonic bottles.") };
        controller.finishedMessage = new List<NPCMessage> { CollectableScene.Line("That's all of them!") };
        NPC npc = CollectableScene.Npc(toot, CollectableScene.Line("", controller));
        Host.Step(Game.Frame);

        npc.InitiateDialouge();
        Game.Run(2f);
        Assert.Equal("Bring me 3 more tonic bottles. ", CollectableScene.Shown(npc.MessageBoxObject.GetComponent<MessageBox>()));
    }

    [Fact]
    public void ThePauseMenuReadsItsOptionsFromTheSheet()
    {
        Game.Start();
        PauseController_2D pause = null;
        // Scene 6 is registered as "Level 3" with a pause controller and a 2.5D player.
        Host.RegisterScene(6, "Level 3", () =>
        {
            pause = CollectableScene.Pause();
            CollectableScene.Player25D(Vector3.zero);
        });
        Host.LoadScene(6);
        Game.Run(0.5f);

        CollectableScene.Press(KeyCode.Escape);
        Assert.True(PauseController_2D.paused);
        Transform menu = pause.transform.GetChild(0);
        // The menu's first child holds Resume and Quit, and its second child holds Yes and No,
        // each option at child indices 1 and 2. The first option in each group shows the selection
        // marker.
        Assert.Equal(new[] { ">Resume", " Quit", ">Yes", " No" }, new[] { menu.GetChild(0).GetChild(1), menu.GetChild(0).GetChild(2), menu.GetChild(1).GetChild(1), menu.GetChild(1).GetChild(2) }.Select(t => t.GetComponent<TextMesh>().text));
    }
}
