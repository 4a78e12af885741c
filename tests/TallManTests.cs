/*
 * Builds a small 3D scene with the player facing the Tall Man and checks the scripted events his
 * dialogue fires when E is tapped: a split mesh, hopping inside bounds, waiting on another
 * character's box, walls leaving, spilled words and pushes toward a chair. Start builds the scene
 * inside Load and passes the NPC's GameObject to the test's talk builder, which attaches event
 * components to it and returns the dialogue. It then steps one frame before handing back the NPC.
 * Glitch reads the AnalogGlitch on the player's first child; several tests expect its colorDrift
 * to rise during an event and return to zero afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player3DScene;

public class TallManTests
{
    // The Tall Man in front of the player, whose talk is made by the given builder from his object.
    static NPC Start(System.Func<GameObject, List<NPCMessage>> talk)
    {
        NPC tallMan = null;
        Load(() =>
        {
            Palette();
            Player(new Vector3(0f, 1.5f, 0f));
            // The floor is a box collider scaled to 1000 by 1000, so the player at height 1.5 has
            // ground under it anywhere in the test.
            Node("Floor", null, typeof(BoxCollider)).transform.localScale = new Vector3(1000f, 1f, 1000f);
            tallMan = Npc("TallMan", new Vector3(0f, 1.5f, 2.5f), null);
            tallMan.gameObject.AddComponent<AudioSource>();
            // The talk builder's list replaces any dialogue the NPC already had, so the event is
            // the first thing he does.
            tallMan.ReplaceDialouge(talk(tallMan.gameObject));
        });
        // One step lets the new components start before the test presses anything.
        Host.Step(Game.Frame);
        return tallMan;
    }

    static Kino.AnalogGlitch Glitch { get { return Player3D.player.transform.GetChild(0).GetComponent<Kino.AnalogGlitch>(); } }

    [Fact]
    public void TheResponseBreakSplitsTheTallMansMeshAndShakesTheView()
    {
        CharacterGlitch3D mesh = null;
        Start(g =>
        {
            mesh = GlitchingCharacter(Node("Body", g.transform).transform);
            // The event comes first, followed by a single line so the dialogue still has something
            // to show afterwards.
            return new List<NPCMessage> { Do<Event_TortleyResponseBreak>(g, "tallMan", mesh), Lines("STOP.")[0] };
        });
        var still = new List<Vector3>();
        mesh.GetComponent<MeshFilter>().mesh.GetVertices(still);
        Tap(KeyCode.E);
        // Right after E the view should be glitched at drift 0.5 and shaking, with the mesh split
        // at offset 0.45 and still drawn.
        Assert.Equal(0.5f, Glitch.colorDrift);
        Assert.True(Player3D.player.transform.GetChild(0).GetComponent<ObjectShaker>().isShaking);
        Assert.Equal(0.45f, mesh.meshShatterPointOffset);
        Assert.True(mesh.GetComponent<MeshRenderer>().enabled);
        Game.Run(0.5f);
        // Half a second later the drift should be back to 0 and the split offset down to 0.015.
        Assert.Equal(0f, Glitch.colorDrift);
        Assert.Equal(0.015f, mesh.meshShatterPointOffset);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GlitchingTortleyJumpsAroundInsideItsBounds()
    {
        // The bounds are x from -3 to 3 and z from 2 to 6; he starts at (0, 1.5, 2.5), which lies
        // inside them.
        Start(g => new List<NPCMessage> { Do<Event_TortleyGlitching>(g, "minX", -3f, "maxX", 3f, "minZ", 2f, "maxZ", 6f), Lines("...")[0] });
        Transform tortley = GameObject.Find("TallMan").transform;
        Tap(KeyCode.E);
        var places = new HashSet<Vector3>();
        for (int i = 0; i < 80; i++)
        {
            Host.Step(Game.Frame);
            places.Add(tortley.localPosition);
            Assert.InRange(tortley.localPosition.x, -3f, 3f);
            // Each hop should stay at his starting height of 1.5.
            Assert.Equal(1.5f, tortley.localPosition.y);
        }
        // Over 80 frames he should have been in more than three distinct spots, which shows he
        // keeps moving.
        Assert.True(places.Count > 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheTallManWaitsForTortleysBoxToAdvanceOneLine()
    {
        NPC tortley = null;
        NPC tallMan = Start(g =>
        {
            tortley = Npc("Tortley", new Vector3(3f, 1.5f, 3f), null, "One.", "Two.", "Three.");
            return new List<NPCMessage> { Do<Event_WaitForTortleyLine>(g, "tortleyMsgBox", tortley.MessageBoxObject.GetComponent<MessageBox>(), "glitchSounds", new[] { Blank() }),
                Lines("Enough.")[0] };
        });
        MessageBox tortleyBox = tortley.MessageBoxObject.GetComponent<MessageBox>();
        tortley.InitiateDialouge();
        // Tortley's box is frozen on his first line, so only the Tall Man's event should be able
        // to move it forward.
        tortleyBox.conversationFrozen = true;
        Game.Run(0.5f);
        Tap(KeyCode.E);
        Assert.True(tallMan.initiated);
        Assert.Equal(1, tortleyBox.currentMessage);
        Assert.True(tortleyBox.conversationFrozen);
        Game.Run(0.5f);
        // The expected text ends with a space after the full stop.
        Assert.Equal("Enough. ", Shown(tallMan.MessageBoxObject));
        Tap(KeyCode.E);
        Assert.Equal(1, tortleyBox.currentMessage);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheWallsLeaveAndAreGone()
    {
        Start(g =>
        {
            var rooms = new[] { "Stairs", "Bedroom", "LivingRoom" }.Select(n => Node(n, null, typeof(MeshCollider))).ToArray();
            return new List<NPCMessage> { Do<Event_TallManRemoveWalls>(g, "leaveSpeed", 5f, "stairs", rooms[0], "bedroom", rooms[1], "livingRoom", rooms[2]), Lines("Out.")[0] };
        });
        Tap(KeyCode.E);
        // At the start of the event drift is 0.2, the stairs lose their collider, the bedroom goes
        // up, the living room down and the stairs off to positive x.
        Assert.Equal(0.2f, Glitch.colorDrift);
        Assert.False(GameObject.Find("Stairs").GetComponent<MeshCollider>().enabled);
        Assert.True(GameObject.Find("Bedroom").transform.position.y > 0f && GameObject.Find("LivingRoom").transform.position.y < 0f);
        Assert.True(GameObject.Find("Stairs").transform.position.x > 0f);
        // Six seconds at leaveSpeed 5 should be long enough for all three rooms to be destroyed
        // and the drift to return to 0.
        Game.Run(6f);
        Assert.Null(GameObject.Find("Stairs"));
        Assert.Null(GameObject.Find("Bedroom"));
        Assert.Null(GameObject.Find("LivingRoom"));
        Assert.Equal(0f, Glitch.colorDrift);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SpilledTextShowsTheWordForItsTime()
    {
        Start(g =>
        {
            GameObject spiller = Node("Spiller", null, typeof(AudioSource));
            GameObject words = Node("Words", spiller.transform);
            // Three TextMesh children under an inactive Words object stand for the spilled words.
            for (int i = 0; i < 3; i++) Node("Word", words.transform, typeof(TextMesh));
            words.SetActive(false);
            return new List<NPCMessage> { Do<Event_SpillText>(g, "word", "LEAVE", "spiller", spiller.AddComponent<TextSpiller3D>(), "spillTime", 1f), Lines("...")[0] };
        });
        Tap(KeyCode.E);
        Transform words = GameObject.Find("Spiller").transform.GetChild(0);
        Assert.True(words.gameObject.activeSelf);
        // When the event fires, the words are shown and each one reads LEAVE.
        Assert.All(words.Cast<Transform>(), w => Assert.Equal("LEAVE", w.GetComponent<TextMesh>().text));
        Assert.Equal(0.5f, Glitch.colorDrift);
        Game.Run(1f);
        // Once spillTime (1 second) has passed, the words are hidden again and the drift is back
        // to 0.
        Assert.False(words.gameObject.activeSelf);
        Assert.Equal(0f, Glitch.colorDrift);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EachLaunchPushesThePlayerAPartOfTheWayToTheChair()
    {
        Start(g =>
        {
            GameObject chair = Node("Chair");
            chair.transform.position = new Vector3(0f, 0f, 12f);
            // One launch event serves both empty messages, so each use is one of its pushCount 2
            // pushes toward targetZ 10.
            Event_LaunchPlayer launch = Add<Event_LaunchPlayer>(g, "pushCount", 2, "targetZ", 10f, "centerChair", chair, "launchSound", Blank());
            return new List<NPCMessage> { new NPCMessage { eventToPerform = launch, isEmpty = true, text = "" }, Lines("Sit.")[0],
                new NPCMessage { eventToPerform = launch, isEmpty = true, text = "" }, Lines("SIT.")[0] };
        });
        Tap(KeyCode.E);
        Assert.True(Player3D.Frozen());
        // Worked value: the first push takes the player from z 0 to 5, half of 10, and height from
        // 1.5 to 1.075, while he is frozen.
        Assert.Equal(new Vector3(0f, 1.075f, 5f), Player3D.player.transform.position);
        Game.Run(0.5f);
        Tap(KeyCode.E);
        // The second push reaches z 10 and height 0.65, another drop of 0.425.
        Assert.Equal(new Vector3(0f, 0.65f, 10f), Player3D.player.transform.position);
        Assert.Empty(Host.Errors);
    }
}
