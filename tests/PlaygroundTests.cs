/*
 * Plays the playground minigame through a dialogue scripted from minigame events. Start loads a
 * player on a floor together with the playground, whose dialogue comes from the caller's factory,
 * and activates the controller. WaitForPrompt steps frames until a letter, Space or Enter prompt
 * object exists, and Key answers it. The tests check three things: each prompt takes the next
 * character of Ending, wrong keys or lateness miss a prompt, and the catch game returns the player
 * to where it stood before the talk goes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player3DScene;

public class PlaygroundTests
{
    /// <summary>
    /// Each character answers one prompt, and '*' is sent as Return by Key. The line has 48
    /// characters.
    /// </summary>
    const string Ending = "uninstall the adventure of Ann*yes*myfriendmilo*";

    /// <summary>
    /// The factory is given the controller's game object so the events can be attached to it. The
    /// controller is activated only after the whole scene is built.
    /// </summary>
    static MiniGameController Start(Func<GameObject, List<NPCMessage>> dialogue)
    {
        MiniGameController game = null;
        Load(() =>
        {
            Palette();
            Player3D player = Player(new Vector3(0f, 1.5f, 0f));
            Node("Floor", null, typeof(BoxCollider)).transform.localScale = new Vector3(100f, 1f, 100f);
            game = Playground(player, dialogue);
        });
        game.gameObject.SetActive(true);
        return game;
    }

    static bool Prompted()
    {
        // A prompt counts as shown when any one of the three named objects exists.
        return new[] { "SingleLetter", "Space", "Enter" }.Any(n => GameObject.Find(n) != null);
    }

    // Steps until a prompt shows, and a frame more, as a player reads it before typing.
    static void WaitForPrompt()
    {
        // At most 200 frames are tried; the failure message lists host errors to explain a prompt
        // that never came.
        for (int i = 0; i < 200 && !Prompted(); i++) Host.Step(Game.Frame);
        Assert.True(Prompted(), "no prompt; errors: " + string.Join(" | ", Host.Errors));
        Host.Step(Game.Frame);
    }

    // A key as the prompt asks for it: Return for '*', else the character typed.
    static void Key(char c)
    {
        if (c == '*') Tap(KeyCode.Return);
        else
        {
            // Typed text is followed by one stepped frame so the input is read before the count is
            // checked.
            Host.Type(c.ToString());
            Host.Step(Game.Frame);
        }
    }

    [Fact]
    public void EachPromptTakesTheNextLetterOfTheUninstallLineAndTheLastCrashes()
    {
        // Game 1 runs until 2 letters and game 2 until 4. Game 1 then runs until 99, which the
        // 48-character line never reaches, so the last key ends the game instead.
        MiniGameController game = Start(g => new List<NPCMessage> { BeginMinigame(g, 1), Do<Event_WaitForLetterCount>(g, "targetLetterCount", 2),
            BeginMinigame(g, 2), Do<Event_WaitForLetterCount>(g, "targetLetterCount", 4), BeginMinigame(g, 1), Do<Event_WaitForLetterCount>(g, "targetLetterCount", 99) });
        Host.Step(Game.Frame);
        Assert.True(game.GetComponent<NPC>().initiated, string.Join(" | ", Host.Errors));
        // Game 1 seats the player on the swing. By index 2, after two letters, the player sits on
        // the seesaw.
        Assert.Equal(GameObject.Find("Swings/Swing/Seat").transform, Player3D.player.transform.parent);
        for (int i = 0; i < Ending.Length; i++)
        {
            WaitForPrompt();
            if (i == 2) Assert.Equal(GameObject.Find("Seesaw/Board/Seat").transform, Player3D.player.transform.parent);
            Key(Ending[i]);
            // Each correct key adds exactly one to the letter count.
            Assert.Equal(i + 1, game.GetLetterCount());
        }
        // One frame after the last key, the controller is disabled, the Crash NPC's talk has
        // started and the player is frozen.
        Host.Step(Game.Frame);
        Assert.False(game.enabled);
        Assert.True(GameObject.Find("Crash").GetComponent<NPC>().initiated);
        Assert.True(Player3D.Frozen());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void APromptIsMissedByAWrongKeyReturnOrLatenessAndTakesEitherCase()
    {
        MiniGameController game = Start(g => new List<NPCMessage> { BeginMinigame(g, 1), Do<Event_WaitForLetterCount>(g, "targetLetterCount", 99) });
        WaitForPrompt();
        // A wrong letter removes the prompt without counting.
        Key('x');
        Assert.False(Prompted());
        WaitForPrompt();
        // Return where a letter is asked for is also a miss.
        Key('*');
        WaitForPrompt();
        // Three seconds without a key lets the prompt lapse, so the count is still 0.
        Game.Run(3f);
        Assert.Equal(0, game.GetLetterCount());
        WaitForPrompt();
        // Uppercase 'U' is accepted for the lowercase 'u' of Ending.
        Key('U');
        Assert.Equal(1, game.GetLetterCount());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CatchStartsWherePlayerStoodAndTheBuddysCatchGoesOnWithTheTalk()
    {
        // After one letter the catch game, game 0, runs until its game moment, and then the talk
        // continues to "Nice throw!".
        MiniGameController game = Start(g => new List<NPCMessage> { BeginMinigame(g, 1), Do<Event_WaitForLetterCount>(g, "targetLetterCount", 1),
            BeginMinigame(g, 0), Do<Event_WaitForGameMoment>(g), new NPCMessage { text = "Nice throw!", readSpeed = 0.01f } });
        WaitForPrompt();
        Key('u');
        Host.Step(Game.Frame);
        // Leaving the swing unparents the player and restores its start position exactly.
        Assert.Null(Player3D.player.transform.parent);
        Assert.Equal(new Vector3(0f, 1.5f, 0f), Player3D.player.transform.position);

        GameObject ball = GameObject.Find("Playground/Ball");
        GameObject held = Hand.Find("InventoryBall").gameObject;
        // E is tapped up to 20 times until the ball is in the hand, which hides the ball in the
        // world.
        for (int i = 0; i < 20 && !held.activeSelf; i++) Tap(KeyCode.E);
        Assert.False(ball.activeSelf);
        Tap(KeyCode.Mouse0);
        Assert.True(ball.activeSelf);
        // A second after the throw the ball is gone and the talk has resumed.
        Game.Run(1f);
        Assert.False(ball.activeSelf);
        Assert.Equal("Nice throw! ", Shown(game.GetComponent<NPC>().MessageBoxObject));
        Assert.Empty(Host.Errors);
    }
}
