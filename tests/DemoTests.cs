/*
 * Drives the demo bedroom through the DemoScene helpers, which record each line the box types. The
 * tests cover examining furniture, when the buddy greets and when it comes back, the door before
 * and after it is ready, the meltdown that ends the game, a full run from the adventure back to
 * the terminal, glitch props and the closet fade.
 */
using System.Linq;
using Kino;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class DemoTests
{
    [Fact]
    public void ExaminingTypesItsLinesOnceFreesThePlayerAndAWallStopsTheWalk()
    {
        DemoScene.Greeted();
        Player2D_Demo walker = Player2D.player.GetComponent<Player2D_Demo>();
        // Clearing the log drops the greeting, so only the dresser's lines are compared.
        DemoScene.Said.Clear();
        DemoScene.ExploreFurniture(1);
        Assert.Equal(new[] { "A dresser full of clothes.", "They all look about your size." }, DemoScene.PlainSaid);
        Assert.False(DemoScene.Showing);
        // Examining the dresser a second time still leaves one entry in exploredItems.
        DemoScene.Examine(KeyCode.S);
        Assert.Equal(new[] { "Dresser" }, walker.exploredItems);

        float x = DemoScene.Player.x;
        DemoScene.Hold(KeyCode.D, 1f);
        // One second of walking right moves the player at least 0.3 units but never past 2.85,
        // where a wall stops it. A further half second of walking then leaves x unchanged.
        Assert.InRange(DemoScene.Player.x, x + 0.3f, 2.85f);
        x = DemoScene.Player.x;
        DemoScene.Hold(KeyCode.D, 0.5f);
        Assert.Equal(x, DemoScene.Player.x);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheBuddyGreetsTwoSecondsInWithTheSavedNamesWrappedAndThePlayerStill()
    {
        DemoScene.Show();
        DemoScene.Run(1.9f);
        Assert.Empty(DemoScene.Said);
        // The greeting starts between 1.9 and 2.1 seconds after the bedroom is shown.
        DemoScene.Run(0.2f);
        Assert.Single(DemoScene.Said);
        Vector3 at = DemoScene.Player;
        // The player can't walk while the greeting is showing.
        DemoScene.Hold(KeyCode.D, 0.5f);
        Assert.Equal(at, DemoScene.Player);
        DemoScene.Page();
        Assert.Equal(7, DemoScene.Said.Count);
        Assert.Equal("Oh, hey! You made it!", DemoScene.PlainSaid[0]);
        // The raw text is compared here to check where the box wraps the line.
        Assert.Equal("I bet you've noticed that \nthings look a little \ndifferent. ", DemoScene.Said[1]);
        Assert.Equal("Welcome home Sam :)", DemoScene.PlainSaid[6]);
        DemoScene.Hold(KeyCode.D, 0.5f);
        Assert.NotEqual(at, DemoScene.Player);
    }

    [Fact]
    public void TheFourthThingExaminedBringsTheBuddyBackOnceAndReadiesTheDoor()
    {
        DemoScene.Greeted();
        DemoScene.ExploreFurniture(4);
        Bedroom_Door door = GameObject.Find("RoomDoor").GetComponent<Bedroom_Door>();
        Assert.True(door.ready);
        Vector3 at = DemoScene.Player;
        // After the fourth examination the player is held in place until the buddy has spoken.
        DemoScene.Hold(KeyCode.W, 0.5f);
        Assert.Equal(at, DemoScene.Player);
        DemoScene.Said.Clear();
        // The buddy's return line appears between 1.3 and 1.5 seconds after the player is held.
        DemoScene.Run(1.3f);
        Assert.Empty(DemoScene.Said);
        DemoScene.Run(0.2f);
        DemoScene.Page();
        Assert.Equal(5, DemoScene.Said.Count);
        Assert.Equal("Okay, I'm back!", DemoScene.PlainSaid[0]);
        DemoScene.Examine(KeyCode.S);
        DemoScene.Run(2.5f);
        Assert.Single(DemoScene.PlainSaid.Where(l => l == "Okay, I'm back!"));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void WalkingIntoTheDoorSaysItOnceUntilReadyThenTheBuddyMeltsDownAndEndsTheGame(int trust)
    {
        DemoScene.Greeted(() => ZPlayerPrefs.SetInt("Player_Trust", trust));
        DemoScene.Said.Clear();
        // Bumping the door twice before it is ready logs its line only once.
        DemoScene.Hold(KeyCode.W, 1.5f);
        DemoScene.Page();
        DemoScene.Hold(KeyCode.W, 0.5f);
        Assert.Equal(new[] { "The door won't open yet." }, DemoScene.PlainSaid);

        // The door is made ready directly, without the four examinations.
        GameObject.Find("RoomDoor").GetComponent<Bedroom_Door>().ready = true;
        DemoScene.Said.Clear();
        DemoScene.Hold(KeyCode.W);
        // The bump starts the Buddy's audio, and no text appears for the next 3.9 seconds.
        Assert.True(GameObject.Find("Buddy").GetComponent<AudioSource>().isPlaying);
        DemoScene.Run(3.9f);
        Assert.Empty(DemoScene.Said);
        // Steps until the box is destroyed, with a 60 second cap so a stuck box can't hang the
        // test.
        for (float t = 0; t < 60f && DemoScene.Box != null; t += Game.Frame) DemoScene.Step();
        Assert.Equal(23, DemoScene.Said.Count);
        // "YOU TRUSTED ME" appears only when the save's trust is 1.
        Assert.Equal(trust == 1, DemoScene.PlainSaid.Contains("YOU TRUSTED ME"));
        Assert.Equal("SAM IS MY FRIEND", DemoScene.PlainSaid.Last());
        Assert.True(Camera.main.GetComponent<AnalogGlitch>().colorDrift > 0.1f);
        Assert.All(new[] { "Bed", "Desk", "Dresser", "Bookshelf" }, n => Assert.Null(GameObject.Find(n)));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheAdventuresBedroomPlayedThroughHandsBackToTheTerminalWhichQuits()
    {
        DemoScene.Said.Clear();
        // Runs the text adventure from a saved checkpoint and steps until the bedroom's box first
        // types. The name here is Ann, not the Sam that DemoScene.Show saves.
        AdventureScene.Run(() => ZPlayerPrefs.SetInt("Adventure_Checkpoint", 635));
        for (float t = 0; t < 60f && DemoScene.Said.Count == 0; t += Game.Frame) DemoScene.Step();
        DemoScene.Page();
        DemoScene.ExploreFurniture(4);
        DemoScene.Run(2.1f);
        DemoScene.Page();
        DemoScene.Hold(KeyCode.D, 1.6f);
        DemoScene.Hold(KeyCode.W, 1.5f);
        for (float t = 0; t < 60f && DemoScene.Box != null; t += Game.Frame) DemoScene.Step();
        // When the bedroom's box closes, the terminal's farewell has not been shown yet.
        Assert.False(Game.Shows("Please come back Ann."));
        DemoScene.AssertBackToTheTerminal("Ann");
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AGlitchPropFlickersForItsWaitThenShowsItsSpriteOrTakesItsThingAway(bool destroyParent)
    {
        DemoScene.Show();
        Transform sprite = GameObject.Find("Plant").transform.GetChild(0);
        GlitchSpawn glitch = sprite.GetComponentInChildren<GlitchSpawn>();
        BootScene.Set(glitch, "destroyParent", destroyParent);
        // During its wait the glitch sprite is hidden. GlitchAppear shows it in place of the
        // plant's own sprite, and 0.2 seconds later either the plant is destroyed or the two
        // sprites swap back.
        Game.Run(0.5f);
        Assert.False(glitch.GetComponent<SpriteRenderer>().enabled);
        glitch.GlitchAppear();
        Host.Step(Game.Frame);
        Assert.True(glitch.GetComponent<SpriteRenderer>().enabled);
        Assert.False(sprite.GetComponent<SpriteRenderer>().enabled);
        Game.Run(0.2f);
        Assert.Equal(destroyParent, GameObject.Find("Plant") == null);
        Assert.True(destroyParent || !glitch.GetComponent<SpriteRenderer>().enabled && sprite.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void BumpingTheDemoDoorFadesToTheClosetWithThePlayerMovedAndFreed()
    {
        DemoScene.Greeted();
        DemoScene.Hold(KeyCode.A, 1.2f);
        // Walking left and then up bumps the demo door, which shows the fade and disables the
        // player.
        DemoScene.Hold(KeyCode.W, 1.5f);
        GameObject fade = GameObject.Find("SceneFade_Demo");
        Assert.False(Player2D.player.enabled);
        // The fade's steps are called directly: UpdateObjects removes the door, shows the closet
        // and moves the player; hideSelf hides the fade and frees the player.
        fade.GetComponent<SceneFade_Demo>().UpdateObjects();
        Host.Step(Game.Frame);
        Assert.Null(GameObject.Find("ClosetDoor"));
        Assert.True(GameObject.Find("Closet").activeSelf);
        Assert.Equal(new Vector3(0.9f, -8.5f, 0f), Player2D.player.transform.localPosition);
        fade.GetComponent<SceneFade_Demo>().hideSelf();
        Assert.False(fade.activeSelf);
        Assert.True(Player2D.player.enabled);
        Assert.Empty(Host.Errors);
    }
}
