/*
 * Tests the 3D band members' behaviours in a small scene built by Player3DScene.Load: a palette,
 * the player, a large floor and one member from a builder each test passes. Start stores the
 * builder's result in the static member field inside the load callback and returns it after Load.
 * Tests drive input with Hold, Tap or Host.Press and step frames. They then check animator
 * triggers, NPC dialogue, positions and the NavMeshAgent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.StandIn;
using Xunit;
using static Player3DScene;

public class BandTests
{
    /// <summary>
    /// Carries the builder's result out of the load callback. Each Start overwrites it.
    /// </summary>
    static GameObject member;

    // The player in the forest clearing, facing +z, with a band member built by the given builder.
    static GameObject Start(System.Func<GameObject> build)
    {
        Load(() =>
        {
            Palette();
            Player(new Vector3(0f, 1.5f, 0f));
            // A 1000-by-1000 floor keeps the player and the walkers on solid ground wherever they
            // move.
            Node("Floor", null, typeof(BoxCollider)).transform.localScale = new Vector3(1000f, 1f, 1000f);
            member = build();
        });
        return member;
    }

    /// <summary>
    /// Reads the text of the dialogue's second entry, which the controllers below fill with their
    /// current response.
    /// </summary>
    static string Says(GameObject character) { return character.GetComponent<NPC>().GetDialogue()[1].text; }

    [Fact]
    public void ABandMemberAppearsAtThePlayerAndWalksBehind()
    {
        GameObject rudy = Start(() =>
        {
            GameObject c = Member("Rudy", new Vector3(30f, 0f, 30f), new[] { "Hey." }, new[] { "Hey." });
            // The follow target goes on the parent, the walker, while the animator sits on the
            // child returned here.
            Add<BandFollow3D>(c.transform.parent.gameObject, "target", Object.FindObjectOfType<Player3D>().transform);
            return c;
        });
        Transform walker = rudy.transform.parent;
        Game.Run(0.6f);
        // Although Rudy is built at (30, 0, 30), after 0.6 s the walker's x matches the player's
        // to three decimals, so it appears at the player.
        Assert.Equal(Player3D.player.transform.position.x, walker.position.x, 3);
        Hold(KeyCode.W, 0.5f);
        Assert.True(Host.Triggered(rudy.GetComponent<Animator>(), "rudy_walkf"));
        Game.Run(3f);
        // After moving, the walker settles 1.75 units behind the player along z, to one decimal
        // place, and returns to its idle animation.
        Vector3 behind = Player3D.player.transform.position - Vector3.forward * 1.75f;
        Assert.Equal(behind.z, walker.position.z, 1);
        Assert.True(Host.Triggered(rudy.GetComponent<Animator>(), "rudy_idlef"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnEventWalksTheNamedMemberUpWithItsOwnWalk()
    {
        GameObject sign = null;
        GameObject scroobert = Start(() =>
        {
            GameObject c = Member("Scroobert", new Vector3(10f, 0f, 0f), new[] { "Hey." }, new[] { "Hey." });
            sign = Node("Sign", null, typeof(BoxCollider));
            sign.transform.position = new Vector3(0f, 1.5f, 2.5f);
            // The walk-up event is the sign's first message, so pressing E at the sign starts it.
            Npc(sign, null).ReplaceDialouge(new List<NPCMessage> { Do<Event_BandWalkUp3D>(sign, "targetMember", c.transform.parent.gameObject, "target", new Vector3(0f, 0f, 5f)),
                Lines("Here they come.")[0] });
            return c;
        });
        Game.Run(0.6f);
        Assert.False(Host.Triggered(scroobert.GetComponent<Animator>(), "scroobert_walkf"));
        Tap(KeyCode.E);
        Assert.True(Host.Triggered(scroobert.GetComponent<Animator>(), "scroobert_walkf"));
        Game.Run(4f);
        // The walker's parent ends exactly on the event's target, (0, 0, 5).
        Assert.Equal(new Vector3(0f, 0f, 5f), scroobert.transform.parent.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MortonSaysTheNextResponseEachTimeHeIsPutDown()
    {
        GameObject morton = Start(() =>
        {
            // The builder starts Morton inactive, so each SetActive(true) in the loop is a fresh
            // put-down.
            GameObject c = Member("Morton", Vector3.zero, new[] { "Hi." }, new[] { "Put me down.", "" });
            Add<MortonController3D>(c, "responses", new[] { "Nice spot.", "Lovely." });
            c.transform.parent.gameObject.SetActive(false);
            return c;
        });
        ZPlayerPrefs.SetInt("Morton_DialougeID", 1);
        var said = new List<string>();
        // With two responses, three put-downs wrap around: "Nice spot.", "Lovely.", "Nice spot.".
        for (int i = 0; i < 3; i++)
        {
            morton.transform.parent.gameObject.SetActive(true);
            Host.Step(Game.Frame);
            Assert.True(morton.GetComponent<NPC>().initiated);
            said.Add(Says(morton));
            // The dialogue is ended and Morton deactivated before the next activation.
            morton.GetComponent<NPC>().EndDialogue();
            morton.transform.parent.gameObject.SetActive(false);
        }
        Assert.Equal(new[] { "Nice spot.", "Lovely.", "Nice spot." }, said);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ScroobertKeepsTalkingWithTheNextResponseAndChasesThePlayerWhenFar()
    {
        GameObject scroobert = Start(() =>
        {
            GameObject c = Member("Scroobert", new Vector3(0f, 0f, 20f), new[] { "Hi." }, new[] { "Listen.", "" });
            Add<ScroobertController3D>(c, "responses", new[] { "One.", "Two." });
            return c;
        });
        ZPlayerPrefs.SetInt("Scroobert_DialougeID", 1);
        NavMeshAgent agent = scroobert.transform.parent.GetComponent<NavMeshAgent>();
        Host.Step(Game.Frame);
        Assert.Equal("One.", Says(scroobert));
        // Starting 20 units away, the agent is moving after the first frame.
        Assert.False(agent.isStopped);
        Game.Run(6f);
        Assert.True(agent.isStopped);
        // Within six seconds the agent stops with Scroobert 2.5 to 5.5 units from the player along
        // z.
        Assert.InRange(scroobert.transform.position.z, 2.5f, 5.5f);
        scroobert.GetComponent<NPC>().EndDialogue();
        Host.Step(Game.Frame);
        // Ending the dialogue makes Scroobert start again with the next response.
        Assert.Equal("Two.", Says(scroobert));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RudyComplainsWhenNotWatchedOrLeftThenVanishes()
    {
        GameObject rudy = Start(() =>
        {
            GameObject c = Member("Rudy", new Vector3(0f, 1.5f, 5f), new[] { "Hi." }, new[] { "" });
            // The allowed x range is -10 to 10, with a 120-degree safe angle.
            Add<RudyController3D>(c, "minXZone", -10f, "maxXZone", 10f, "safeAngleZone", 120f, "worriedMessages", new[] { "Where are you going?", "Don't leave me!" });
            return c;
        });
        ZPlayerPrefs.SetInt("Rudy_DialougeID", 1);
        NPC npc = rudy.GetComponent<NPC>();
        Host.Step(Game.Frame);
        Assert.False(npc.initiated);
        // Holding D for 1.25 s brings up the first worried message. Holding A for 1.25 s
        // afterwards and pressing E clears the dialogue.
        Hold(KeyCode.D, 1.25f);
        Assert.True(npc.initiated);
        Assert.Equal("Where are you going?", npc.GetDialogue()[0].text);
        Hold(KeyCode.A, 1.25f);
        Game.Run(1f);
        Tap(KeyCode.E);
        Host.Step(Game.Frame);
        Assert.False(npc.initiated);
        // Nine taps of L bring up the second worried message. Dismissing it with E deactivates
        // Rudy.
        for (int i = 0; i < 9; i++) Tap(KeyCode.L);
        Assert.Equal("Don't leave me!", npc.GetDialogue()[0].text);
        Game.Run(1f);
        Tap(KeyCode.E);
        Host.Step(Game.Frame);
        Assert.False(rudy.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TootIsPluggedWhileTheButtonIsHeldAndLeaksWhenLetGo()
    {
        GameObject toot = Start(() =>
        {
            GameObject c = Member("Toot", new Vector3(0f, 1.5f, 2f), new[] { "Hi." }, new[] { "" });
            // The leak particle system is a child named Leak, found again below after the load.
            Add<TootController3D>(c, "leak", Node("Leak", c.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>(), "plugResponse", "Ahh, thanks!", "unplugResponse", "I'm leaking!");
            return c;
        });
        Host.Step(Game.Frame);
        ParticleSystem leak = toot.transform.Find("Leak").GetComponent<ParticleSystem>();
        leak.Play();
        // While the mouse button is held, the player is frozen, the leak stops, Toot looks happy
        // and says the plug response.
        Host.Press(KeyCode.Mouse0);
        Host.Step(Game.Frame);
        Assert.True(Player3D.Frozen());
        Assert.False(leak.isPlaying);
        Assert.True(Host.Triggered(toot.GetComponent<Animator>(), "toot_idle_happy"));
        Assert.Equal("Ahh, thanks!", toot.GetComponent<NPC>().GetDialogue()[0].text);
        // Releasing the button reverses each of these.
        Host.Release(KeyCode.Mouse0);
        Host.Step(Game.Frame);
        Assert.False(Player3D.Frozen());
        Assert.True(leak.isPlaying);
        Assert.True(Host.Triggered(toot.GetComponent<Animator>(), "toot_idle_worried"));
        Assert.Equal("I'm leaking!", toot.GetComponent<NPC>().GetDialogue()[0].text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TortleySmilesWhenLookedAtAndIsSeriousOtherwise()
    {
        GameObject tortley = Start(() =>
        {
            GameObject c = Member("Tortley", new Vector3(0f, 1.5f, 5f), new[] { "Hi." }, new[] { "" });
            c.AddComponent<TortleyController3D>();
            return c;
        });
        Animator face = tortley.GetComponent<Animator>();
        Host.Step(Game.Frame);
        // Facing the player at the start makes Tortley happy, and three L taps make him serious.
        Assert.True(Host.Triggered(face, "tortley_idle_happy"));
        Assert.False(Host.Triggered(face, "tortley_idle_serious"));
        Tap(KeyCode.L);
        Tap(KeyCode.L);
        Tap(KeyCode.L);
        Assert.True(Host.Triggered(face, "tortley_idle_serious"));
        Assert.Empty(Host.Errors);
    }
}
