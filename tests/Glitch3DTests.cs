/*
 * Builds small 3D scenes with the statically imported Player3DScene helpers and checks
 * Game3DGlitchManager by stepping frames. Start loads a palette, a player above a wide floor box
 * and a house with one visitor, passes the glitch event list into House and returns the manager
 * House gives back. The first test ORs each effect into a flag over twenty frames, since each only
 * has to appear once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player3DScene;

public class Glitch3DTests
{
    static Game3DGlitchManager Start(object glitchEvents)
    {
        Game3DGlitchManager glitches = null;
        Load(() =>
        {
            Palette();
            Player(new Vector3(0f, 1.5f, 0f));
            Node("Floor", null, typeof(BoxCollider)).transform.localScale = new Vector3(1000f, 1f, 1000f);
            glitches = House(new[] { Visitor("Grin", Door(), new Vector3(-24f, 0f, 6f), "Hi.") }, 0.5f, glitchEvents);
        });
        return glitches;
    }

    /// <summary>
    /// Copies the mesh's vertices into a new list, so a snapshot taken before the glitch can be
    /// compared with later ones.
    /// </summary>
    static List<Vector3> Vertices(string name)
    {
        var v = new List<Vector3>();
        GameObject.Find(name).GetComponent<MeshFilter>().mesh.GetVertices(v);
        return v;
    }

    [Fact]
    public void AVisitorBringsSnapRotationsAShatteredMeshScreenTearsAndFog()
    {
        // For the first 0.4 s the furniture is unrotated and no Tear object exists. Fog starts at
        // 100 and must end below 20.
        Start(ListOf("GlitchEventData", Data("GlitchEventData", "glitchTimeSpeed", 2000f, "objectShatterAmount", 0.5f, "tearCountdownMin", 0.1f, "tearCountdownMax", 0.2f, "tearAmount", 100f)));
        RenderSettings.fogEndDistance = 100f;
        var still = Vertices("Furniture");
        Game.Run(0.4f);
        Assert.Equal(Vector3.zero, GameObject.Find("Furniture").transform.localEulerAngles);
        Assert.Null(GameObject.Find("Tear"));
        bool snapped = false, shattered = false, torn = false, broken = false;
        for (int i = 0; i < 20; i++)
        {
            Host.Step(Game.Frame);
            snapped |= GameObject.Find("Furniture").transform.localEulerAngles != Vector3.zero;
            shattered |= !Vertices("Furniture").SequenceEqual(still);
            torn |= GameObject.Find("Tear") != null;
            broken |= GameObject.Find("Mesh").GetComponent<MeshRenderer>().enabled && !GameObject.Find("Sprite").GetComponent<SpriteRenderer>().enabled;
        }
        Assert.True(snapped && shattered && torn && broken, snapped + " " + shattered + " " + torn + " " + broken + string.Join(" | ", Host.Errors));
        Assert.True(RenderSettings.fogEndDistance < 20f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheEndBreakShiftsPitchBreaksTheTalkAndLoopsPositionsFasterUntilLineEighteen()
    {
        Game3DGlitchManager glitches = Start(ListOf("GlitchEventData"));
        Host.Step(Game.Frame);
        Transform player = Player3D.player.transform;
        Transform other = GameObject.Find("Characters/Other").transform;
        Game3DGlitchManager.BeginEndBreak();
        AudioSource music = MusicController.controller.GetComponent<AudioSource>();
        var pitches = new HashSet<float>();
        for (int i = 0; i < 20; i++) { Host.Step(Game.Frame); pitches.Add(music.pitch); }
        Assert.True(pitches.Count > 2, string.Join(",", pitches) + string.Join(" | ", Host.Errors));

        // W is held for 22 seconds while Other is pushed one unit right each frame. A loop is a
        // frame where the player's z drops; at each one Other must be back at (3, 0, 3), and the
        // gaps between the first four loops must shrink.
        var loops = new List<float>();
        Host.Press(KeyCode.W);
        float t = 0f, z = player.position.z;
        for (; t < 22f; t += Game.Frame)
        {
            other.position += Vector3.right;
            Host.Step(Game.Frame);
            if (player.position.z < z)
            {
                loops.Add(t);
                Assert.Equal(new Vector3(3f, 0f, 3f), other.position);
            }
            z = player.position.z;
        }
        Host.Release(KeyCode.W);
        NPC talk = glitches.GetComponent<NPC>();
        Assert.True(talk.initiated);
        Assert.True(talk.MessageBoxObject.GetComponent<MessageBoxBreaker>().enabled);
        Assert.True(loops.Count >= 4);
        Assert.True(loops[2] - loops[1] < loops[1] - loops[0] && loops[3] - loops[2] < loops[2] - loops[1]);

        // E is tapped every half second, at most 40 times, until the box reaches message 18; then
        // the breaker is off and three seconds of W carry the player more than 10 units forward.
        for (int i = 0; i < 40 && talk.MessageBoxObject.GetComponent<MessageBox>().currentMessage < 18; i++)
        {
            Game.Run(0.5f);
            Tap(KeyCode.E);
        }
        Game.Run(0.1f);
        Assert.False(talk.MessageBoxObject.GetComponent<MessageBoxBreaker>().enabled);
        z = player.position.z;
        Hold(KeyCode.W, 3f);
        Assert.True(player.position.z > z + 10f);
        Assert.Empty(Host.Errors);
    }
}
