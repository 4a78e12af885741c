/*
 * Plays the 3D house's visitor sequence end to end. A visitor appears, walks to the door and
 * knocks, and the pressure builds until the player answers. The visitor speaks, goes to its spot,
 * the ending starts, and ten seconds later the buddy comes with a line naming the player.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player3DScene;

public class HouseTests
{
    /// <summary>
    /// Steps frame by frame until done is true or the time runs out. It checks done once more
    /// afterwards, so a timeout fails with the host's errors in the message.
    /// </summary>
    static void Until(System.Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += Game.Frame) Host.Step(Game.Frame);
        Assert.True(done(), "timed out; errors: " + string.Join(" | ", Host.Errors));
    }

    [Fact]
    public void AVisitorKnocksThenKeepsKnockingTillTheDoorIsAnsweredThenGoesToItsSpotAndTheEndBreakBegins()
    {
        GameObject visitor = null, door = null;
        Game3DGlitchManager glitches = null;
        Load(() =>
        {
            Palette();
            Player(new Vector3(-27.2f, 1.5f, 8f));
            Node("Floor", null, typeof(BoxCollider)).transform.localScale = new Vector3(1000f, 1f, 1000f);
            door = Door();
            visitor = Visitor("Grin", door, new Vector3(-24f, 0f, 6f), "Hi, I'm Grin.");
            glitches = House(new[] { visitor }, 1f, ListOf("GlitchEventData"), "Grin seems nice, [PLAYER].");
        });
        // Fog is set far out after loading, so the later 10 to 15 range shows the knocking pulled
        // it in.
        RenderSettings.fogEndDistance = 100f;
        AudioSource knocks = visitor.GetComponent<AudioSource>();
        Until(() => visitor.activeSelf, 1.5f);
        // Within 6 s the visitor's agent stops at the door. The door shakes and its NPC is
        // enabled, but no knock clip is playing yet.
        Until(() => visitor.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped, 6f);
        Assert.True(door.GetComponent<ObjectShaker>().isShaking);
        Assert.True(door.GetComponent<NPC>().enabled);
        Assert.Null(knocks.clip);
        // After 10.1 s of being ignored, the knocks loop, fog closes in and the music plays above
        // normal pitch.
        Game.Run(10.1f);
        Assert.True(knocks.isPlaying && knocks.loop && knocks.clip != null);
        Assert.InRange(RenderSettings.fogEndDistance, 10f, 15f);
        Assert.True(MusicController.controller.GetComponent<AudioSource>().pitch > 1f);

        // E answers the door: Grin's first line shows, the door NPC is disabled, the knocks stop
        // and the door turns to a yaw of 350.
        Tap(KeyCode.E);
        Game.Run(1f);
        NPC grin = visitor.transform.GetChild(0).GetComponent<NPC>();
        Assert.Equal("Hi, I'm Grin. ", Shown(grin.MessageBoxObject));
        Assert.False(door.GetComponent<NPC>().enabled);
        Assert.False(knocks.isPlaying);
        Assert.Equal(350f, door.transform.localEulerAngles.y, 1);
        Assert.False(glitches.ending);
        // A second E ends Grin's lines, and within 3 s the ending begins with the visitor back at
        // its spot's x.
        Tap(KeyCode.E);
        Until(() => glitches.ending, 3f);
        Assert.Equal(new Vector3(-24f, 0f, 6f).x, visitor.transform.position.x, 0);
        NPC buddy = GameObject.Find("Buddy3D").GetComponent<NPC>();
        // The buddy arrives between 9.5 and 10.5 s after the ending starts, with [PLAYER] filled
        // by the name the scene provides.
        Game.Run(9.5f);
        Assert.False(buddy.initiated);
        Game.Run(1f);
        Assert.True(buddy.initiated);
        Assert.Equal("Grin seems nice, Ann.", buddy.GetDialogue()[0].text);
        Assert.Empty(Host.Errors);
    }
}
