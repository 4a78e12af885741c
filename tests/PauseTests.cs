/*
 * Checks the 2D pause menu. Resumed loads a save and spaces through the welcome so pausing is
 * allowed; the taps then move the cursor, resume, and open and close the settings. Without that
 * welcome, pause stays locked and Esc only plays a sound.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class PauseTests
{
    /// <summary>
    /// Child 0 of the controller holds the menu pages; on page 0, row 1 is Resume and row 2 is
    /// Quit.
    /// </summary>
    static Transform Menu { get { return PauseController_2D.controller.transform.GetChild(0); } }

    static string Line(int page, int line) { return Menu.GetChild(page).GetChild(line).GetComponent<TextMesh>().text; }

    // A 2D save resumed: the welcome spoken, the player free to pause.
    static void Resumed()
    {
        SaveScene.Resume(1, SaveScene.Scene2D, "RoomID", 0);
        SaveScene.SpaceThrough(WorldLoader_2D.loader.GetComponent<NPC>());
    }

    [Fact]
    public void EscPausesWSMoveResumeUnpausesAndTabOpensTheSettings()
    {
        Resumed();
        SaveScene.Tap(KeyCode.Escape);
        Assert.True(PauseController_2D.paused);
        Assert.True(Menu.gameObject.activeSelf);
        Assert.Equal(new[] { ">Resume", " Quit" }, new[] { Line(0, 1), Line(0, 2) });
        SaveScene.Tap(KeyCode.S);
        Assert.Equal(new[] { " Resume", ">Quit" }, new[] { Line(0, 1), Line(0, 2) });
        SaveScene.Tap(KeyCode.W);
        Assert.Equal(new[] { ">Resume", " Quit" }, new[] { Line(0, 1), Line(0, 2) });
        // Space confirms the selected Resume and closes the menu.
        SaveScene.Tap(KeyCode.Space);
        Assert.False(PauseController_2D.paused);
        Assert.False(Menu.gameObject.activeSelf);

        SaveScene.Tap(KeyCode.Escape);
        SaveScene.Tap(KeyCode.Tab);
        GameObject settings = GameObject.Find("ExtraSettings");
        Assert.NotNull(settings);
        Assert.False(Menu.gameObject.activeSelf);
        // Esc in the settings returns to the menu, which is still paused.
        SaveScene.Tap(KeyCode.Escape);
        Assert.False(settings.activeSelf);
        Assert.True(Menu.gameObject.activeSelf);
        Assert.True(PauseController_2D.paused);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EscWhilePauseIsLockedPlaysTheDenySound()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        SaveScene.Register2D();
        Host.LoadScene(SaveScene.Scene2D);
        // No save is resumed and the welcome is never spoken, so after 1.5 seconds canPause is
        // still false.
        Game.Run(1.5f);
        Assert.False(PauseController_2D.canPause);
        AudioSource source = PauseController_2D.controller.GetComponent<AudioSource>();
        Assert.False(source.isPlaying);
        SaveScene.Tap(KeyCode.Escape);
        Assert.False(PauseController_2D.paused);
        Assert.True(source.isPlaying);
    }
}
