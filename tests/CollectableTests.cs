using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The collectables live in the Documents folder Mono gives (its $HOME, read once at the process's start, so a test cannot move it):
// the tests leave the folder as the game leaves it and only assert what each run makes of it.
public class CollectableTests
{
    static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Buddy Simulator 1984");

    static void LoadManager()
    {
        Host.RegisterScene(1, "The Hub", () => new GameObject("CollectableManager").AddComponent<CollectableManager>());
        Host.LoadScene(1);
        Host.Step(Game.Frame);
    }

    [Fact]
    public void StartLaysOutTheInvalidFoldersAndDecryptsTheUnlockedOnes()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetInt("Unlocked_3", 1);
        LoadManager();
        LoadManager();

        Assert.All("ABCEFGHIJKLMNOPQRSTU", letter => Assert.True(File.Exists(Path.Combine(Folder, "[" + letter + "] INVALID DATA", "INVALID DATA"))));
        Assert.Equal(File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "0001")).Skip(1), File.ReadAllLines(Path.Combine(Folder, "[A] INVALID DATA", "INVALID DATA")));
        Assert.False(Directory.Exists(Path.Combine(Folder, "[D] INVALID DATA")));
        Assert.Equal(new[] { "D.bat" }, Directory.GetFiles(Path.Combine(Folder, "[D] DATA FOUND")).Select(Path.GetFileName));
        Assert.Contains("FILE D OF 21", File.ReadAllText(Path.Combine(Folder, "[D] DATA FOUND", "D.bat")));
        Assert.Empty(Host.Errors);
    }

    // A 2.5D scene (build index 6) with the player, the pause menu, the digging NPC, the collectable manager and Milo's spot away from the player.
    static void LoadDigScene()
    {
        Host.RegisterScene(6, "Level 3", () =>
        {
            CollectableScene.Pause();
            CollectableScene.Player25D(Vector3.zero);
            CollectableScene.Digging();
            CollectableScene.Spot(new Vector3(5, 0, 0), Event_UnlockCollectable.Collectable.Milo);
        });
        Host.LoadScene(6);
        Game.Run(0.5f);
    }

    static MessageBox BoxOf(string talker) { return GameObject.Find(talker).GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>(); }

    [Fact]
    public void DiggingUpMilosSpotRestoresItsFileForGood()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetInt("CanDig", 1);
        LoadDigScene();
        Assert.True(Directory.Exists(Path.Combine(Folder, "[E] INVALID DATA")));

        Player2_5D.player.transform.position = new Vector3(5, 0, 0);
        Host.Step(Game.Frame);
        Game.Run(2f);
        Assert.Equal("Something is buried here. ", CollectableScene.Shown(BoxOf("DigController")));
        CollectableScene.Press(KeyCode.Space);
        Assert.True(PauseController_2D.canPause);

        CollectableScene.Press(KeyCode.K);
        Game.Run(2f);
        Assert.Equal("You dug something up! ", CollectableScene.Shown(BoxOf("DigController")));
        Assert.Null(GameObject.Find("DigSpot"));
        CollectableScene.Press(KeyCode.Space);
        Game.Run(2f);
        Assert.Contains("[E] INVALID DATA", CollectableScene.Shown(BoxOf("CollectableManager")).Replace('\n', ' '));
        Assert.Equal(1, ZPlayerPrefs.GetInt("Unlocked_4"));
        Assert.False(Directory.Exists(Path.Combine(Folder, "[E] INVALID DATA")));
        Assert.Contains("FILE E OF 21", File.ReadAllText(Path.Combine(Folder, "[E] DATA FOUND", "E.bat")));
        Assert.Contains(SteamAchievementUnlock.Achievement.COLLECTABLE, SteamAchievementUnlock.unlocked);
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));

        LoadDigScene();
        Assert.Null(GameObject.Find("DigSpot"));
    }

    [Fact]
    public void DiggingOffASpotOnlyGivesTheDigLines()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetInt("CanDig", 1);
        LoadDigScene();

        CollectableScene.Press(KeyCode.K);
        Game.Run(2f);
        Assert.Equal("Nothing here. ", CollectableScene.Shown(BoxOf("DigController")));
        Assert.NotNull(GameObject.Find("DigSpot"));
        Assert.Equal(0, ZPlayerPrefs.GetInt("Unlocked_4"));
    }

    // The spot's mound is coloured by its grabber before the spot starts; the spot still shows it saturated.
    [Fact]
    public void TheSpotsMoundIsSaturatedAfterItsGrabberColouredIt()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetString("Player_Color", "red");
        Color dirt = new Color(0.5f, 0.25f, 0f), red = new Color(0.5f, 0.4f, 0.3f);
        Texture2D texture = new Texture2D(1, 1);
        texture.SetPixels(new[] { dirt });
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 16);
        sprite.name = "Mound";
        SpriteRenderer shown = null;
        Host.RegisterScene(6, "Level 3", () =>
        {
            BootScene.Set(new GameObject("Palettes").AddComponent<EnvironmentSpriteFactory>(), "environmentPalettes", new List<SpritePaletteData>
            {
                new SpritePaletteData { colorName = "red", Colors = new List<ColorSwapPair> { new ColorSwapPair { originalColor = dirt, newColor = red } } },
                new SpritePaletteData { colorName = "blackwhite", Colors = new List<ColorSwapPair>() },
            });
            GameObject mound = new GameObject("Mound");
            GameObject spot = new GameObject("DigSpot");
            mound.transform.SetParent(spot.transform);
            shown = mound.AddComponent<SpriteRenderer>();
            shown.sprite = sprite;
            mound.AddComponent<EnvironmentSpriteGrabber>();
            spot.AddComponent<DigSpot>().fileID = Event_UnlockCollectable.Collectable.Milo;
        });
        Host.LoadScene(6);
        Host.Step(Game.Frame);

        Color expected = EnvironmentSpriteFactory.ChangeSaturation(red, 2.5f), pixel = shown.sprite.texture.GetPixels()[0];
        Assert.Equal(expected.r, pixel.r, 0.01);
        Assert.Equal(expected.g, pixel.g, 0.01);
        Assert.Equal(expected.b, pixel.b, 0.01);
    }

    // A 2D scene (The Hub, build index 1): the player with the inventory the save holds, the digging NPC, a shovel whose line digs, and Milo's spot.
    static GameObject LoadDigScene2D(string inventory)
    {
        ZPlayerPrefs.SetString("Inventory2D", inventory);
        GameObject shovel = null;
        Host.RegisterScene(1, "The Hub", () =>
        {
            CollectableScene.Pause();
            CollectableScene.Player2D(Vector3.zero, CollectableScene.Inventory(CollectableScene.Item("Hand", ItemDictionary.item.hand)));
            CollectableScene.Digging();
            CollectableScene.Spot(new Vector3(5, 0, 0), Event_UnlockCollectable.Collectable.Milo);
            shovel = new GameObject("Shovel");
            CollectableScene.Npc(shovel, CollectableScene.Line("You dig with the shovel."), CollectableScene.Line("", shovel.AddComponent<ShovelDig_2D>()));
        });
        Host.LoadScene(1);
        Game.Run(0.5f);
        Player2D.player.transform.position = new Vector3(5, 0, 0);
        Game.Run(2f);
        return shovel;
    }

    [Theory]
    [InlineData("4,", "Something is buried here. ")]
    [InlineData("", "")]
    public void In2DOnlyTheHandTugsAtTheSpot(string inventory, string shown)
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        LoadDigScene2D(inventory);
        Assert.Equal(shown, CollectableScene.Shown(BoxOf("DigController")));
        Assert.Equal(shown == "", PauseController_2D.canPause);
    }

    [Fact]
    public void In2DTheShovelDigsUpTheSpot()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        GameObject shovel = LoadDigScene2D("");

        shovel.GetComponent<NPC>().InitiateDialouge();
        CollectableScene.Next();
        Game.Run(2f);
        Assert.Equal("You dug something up! ", CollectableScene.Shown(BoxOf("DigController")));
        Assert.Null(GameObject.Find("DigSpot"));
        CollectableScene.Next();
        Game.Run(1f);
        Assert.Equal(1, ZPlayerPrefs.GetInt("Unlocked_4"));
        Assert.True(File.Exists(Path.Combine(Folder, "[E] DATA FOUND", "E.bat")));
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }
}
