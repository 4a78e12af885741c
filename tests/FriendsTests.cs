using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.StandIn;
using Xunit;
using static Player3DScene;

public class FriendsTests
{
    /// <summary>
    /// Builds the player at height 1.5 over a 1000 by 1000 floor inside Load, then runs build with
    /// that player so each test adds to the same scene.
    /// </summary>
    static void Start(System.Action<Player3D> build)
    {
        Load(() =>
        {
            Palette();
            Player3D player = Player(new Vector3(0f, 1.5f, 0f));
            Node("Floor", null, typeof(BoxCollider)).transform.localScale = new Vector3(1000f, 1f, 1000f);
            build(player);
        });
    }

    /// <summary>
    /// Held items sit under the first child of the player's first child; the tests expect Hand.Find
    /// to see items parented here.
    /// </summary>
    static Transform HandOf(Player3D player) { return player.transform.GetChild(0).GetChild(0); }

    // Presses the key every frame until done, as a player clicks at something moving past.
    static void Mash(KeyCode key, System.Func<bool> done)
    {
        // Each press lasts exactly one frame; after 60 presses the loop gives up, and the final
        // assert fails if done never became true.
        for (int i = 0; i < 60 && !done(); i++)
        {
            Host.Press(key);
            Host.Step(Game.Frame);
            Host.Release(key);
        }
        Host.Step(Game.Frame);
        Assert.True(done());
    }

    // Talks through the NPC's lines, a key a line, until it stops talking.
    static List<string> TalkThrough(NPC npc)
    {
        var shown = new List<string>();
        Tap(KeyCode.E);
        // At most 20 lines are read; after the opening E, each line is sampled every two frames
        // until its text stops changing, so a line still typing out is never recorded half-shown.
        for (int i = 0; i < 20 && npc.initiated; i++)
        {
            string line;
            do
            {
                line = Shown(npc.MessageBoxObject);
                Host.Step(Game.Frame);
                Host.Step(Game.Frame);
            } while (line != Shown(npc.MessageBoxObject));
            shown.Add(line);
            Tap(KeyCode.E);
        }
        return shown;
    }

    [Fact]
    public void GrinTakesTheHeartAndANewOneAppearsBobbing()
    {
        NPC grin = null;
        Start(player =>
        {
            GameObject hearts = Node("Hearts");
            GameObject held = Node("Heart", HandOf(player));
            held.SetActive(false);
            for (int i = 0; i < 3; i++)
            {
                GameObject heart = Node("Heart" + i, hearts.transform, typeof(BoxCollider));
                heart.transform.position = new Vector3(0f, 1.5f, 2f);
                heart.AddComponent<GrinHeart3D>();
                Add<GrabItem3D>(heart, "item", held, "disableOnGrab", true);
                heart.SetActive(false);
            }
            grin = Npc("Grin", new Vector3(0f, 1.5f, 3f), null);
            grin.ReplaceDialouge(new List<NPCMessage> { Do<GrinController3D>(grin.gameObject, "chatResponse", Lines("Hi!"), "heartResponse", Lines("A heart! Thank you!"),
                "notLoveResponse", Lines("Not that."), "heartParent", hearts.transform, "inventoryHeart", held,
                "heartEmitter", Node("Emitter", grin.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>()) });
        });
        Transform hearts = GameObject.Find("Hearts").transform;
        System.Func<int> shownHearts = () => hearts.Cast<Transform>().Count(h => h.gameObject.activeSelf);
        Host.Step(Game.Frame);
        // One of the three hearts shows at first; taking it hides all of them and shows the held
        // heart, and giving it to Grin brings one back.
        Assert.Equal(1, shownHearts());
        Tap(KeyCode.E);
        Assert.Equal(0, shownHearts());
        Assert.True(Hand.Find("Heart").gameObject.activeSelf);
        Tap(KeyCode.E);
        // The failure message gathers host errors, freeze state and the InteractUI lookup to show
        // why Grin did not start talking.
        Assert.True(grin.initiated, string.Join(" | ", Host.Errors) + " " + Player3D.Frozen() + " " + GameObject.Find("InteractUI"));
        Assert.False(Hand.Find("Heart").gameObject.activeSelf);
        Assert.Equal(1, shownHearts());
        Assert.True(grin.transform.Find("Emitter").GetComponent<ParticleSystem>().isPlaying);
        // The emitter plays on the hand-over and stops within a second, by which time the heart
        // line shows in full with a trailing space.
        Game.Run(1f);
        Assert.False(grin.transform.Find("Emitter").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal("A heart! Thank you! ", Shown(grin.MessageBoxObject));
        // The new heart must sit above the 1.5 height the hearts were placed at.
        Assert.True(hearts.Cast<Transform>().Single(h => h.gameObject.activeSelf).position.y > 1.6f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheCauldronAsksForAnotherShapeEachTimeNeverTheSameTwice()
    {
        NPC cauldron = null;
        Start(player =>
        {
            var shapes = new[] { "Star", "Moon", "Cube" }.Select(n => { GameObject s = Node(n, HandOf(player)); s.SetActive(false); return s; }).ToArray();
            cauldron = Npc("Cauldron", new Vector3(0f, 1.5f, 2.5f), null);
            var talk = Lines("Bubble bubble.", "I need a ?");
            cauldron.ReplaceDialouge(talk);
            // The customizer's only chain holds the same list object as the dialogue, so the
            // cauldron event added to talk afterwards is part of both.
            Add<NPCDialougeCustomizer>(cauldron.gameObject, "dialougeList", new List<NpcDialougeChain> { new NpcDialougeChain { dialogue = talk } });
            talk.Add(Do<CauldronController3D>(cauldron.gameObject, "chatResponse", Lines("Well?", "?"), "correctResponse", Lines("Yes!", "Yes!", "Yes!", "?"),
                "incorrectResponse", Lines("No!", "No!", "No!", "Wrong, [PLAYER]."), "possibleItems", shapes, "bowls", new[] { Node("Bowl", null, typeof(BoxCollider)) }));
        });
        Host.Step(Game.Frame);
        string asked = cauldron.GetDialogue()[1].text;
        Assert.StartsWith("I need a ", asked);
        string wanted = asked.Substring(9).TrimEnd('!');
        var requests = new List<string> { wanted };
        // Five rounds: the wanted shape is put in the hand, the talk runs, the shape must be
        // taken, and the next request must differ from the previous one.
        for (int round = 0; round < 5; round++)
        {
            Hand.Find(wanted).gameObject.SetActive(true);
            List<string> shown = TalkThrough(cauldron);
            Assert.False(Hand.Find(wanted).gameObject.activeSelf);
            string now = shown.Last(l => l.StartsWith("Perfection."));
            wanted = now.Substring("Perfection. Now I need a ".Length).TrimEnd(' ', '.');
            Assert.NotEqual(requests.Last(), wanted);
            requests.Add(wanted);
        }
        // A wrong shape is offered, Moon when Star was last asked for and Star otherwise, and the
        // reply must have [PLAYER] filled in as Ann.
        Hand.Find(requests.Last() == "Star" ? "Moon" : "Star").gameObject.SetActive(true);
        Assert.Contains("Wrong, Ann. ", TalkThrough(cauldron));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void APoppedBubbleGetsArborsNextLine()
    {
        NPC arbor = null;
        Start(player =>
        {
            arbor = Npc("Arbor", new Vector3(0f, 0.5f, 2f), null);
            GameObject bubble = Host.Prefab(() =>
            {
                GameObject b = Node("Bubble", null, typeof(SpriteRenderer), typeof(SphereCollider));
                b.GetComponent<SphereCollider>().radius = 2f;
                b.transform.localScale = Vector3.one * 0.2f;
                b.AddComponent<ArborBubble3D>();
                return b;
            });
            // Arbor has three chains; after a bubble is popped, the line at index 1 of its
            // dialogue must read the first bubble response.
            Add<NPCDialougeCustomizer>(arbor.gameObject, "dialougeList", new List<NpcDialougeChain> { new NpcDialougeChain { dialogue = Lines("Hi.") },
                new NpcDialougeChain { dialogue = Lines("Hi.") }, new NpcDialougeChain { dialogue = Lines("Oh!", "?") } });
            Add<ArborController3D>(arbor.gameObject, "bubblePrefab", bubble, "bubbleResponses", new[] { "My first bubble.", "Another one." });
        });
        Host.Step(Game.Frame);
        // A bubble clone must spawn under Arbor within one frame; mashing E must pop it and start
        // Arbor talking.
        Assert.NotNull(GameObject.Find("Arbor/Bubble(Clone)"));
        Mash(KeyCode.E, () => arbor.initiated);
        Assert.Equal("My first bubble.", arbor.GetDialogue()[1].text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FranceRacesToTheBottomWaitsForThePlayerThenRacesBack()
    {
        GameObject france = null;
        Start(player =>
        {
            france = Member("France", new Vector3(0f, 0f, 3f), new[] { "Hi." }, new[] { "Ready?", "?" });
            GameObject walker = france.transform.parent.gameObject;
            walker.AddComponent<AudioSource>();
            Add<CharacterKnocker3D>(walker, "ignoreSpawn", true, "doorNPC", Npc("Door", Vector3.zero, null));
            Add<FranceController3D>(france, "bottomPosition", new Vector3(0f, 0f, 30f), "topPosition", new Vector3(0f, 0f, 3f));
        });
        // France_DialougeID is saved after the scene is built and before any time runs.
        ZPlayerPrefs.SetInt("France_DialougeID", 1);
        NPC npc = france.GetComponent<NPC>();
        // Ten seconds take France from z 3 to within 1.75 of the bottom at 30, still silent;
        // moving the player to z 28 must start the race-back talk, and ending it sends France back
        // to within 1.75 of the top.
        Game.Run(10f);
        Assert.InRange(france.transform.position.z, 28.25f, 30f);
        Assert.False(npc.initiated);
        Player3D.player.transform.position = new Vector3(0f, 1.5f, 28f);
        Host.Step(Game.Frame);
        Assert.True(npc.initiated);
        Assert.Equal("Let's race back to the top now.", npc.GetDialogue()[1].text);
        npc.EndDialogue();
        Game.Run(10f);
        Assert.InRange(france.transform.position.z, 3f, 4.75f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BabyBeanRunsFromSpotToSpot()
    {
        GameObject bean = null;
        Start(player =>
        {
            bean = Node("BabyBean", null, typeof(NavMeshAgent), typeof(AudioSource));
            Add<BabyBeanController3D>(bean, "runPositions", new List<Vector3> { new Vector3(5f, 0f, 0f), new Vector3(-5f, 0f, 0f) }, "beanSound", Blank());
        });
        Game.Run(0.2f);
        AudioSource sound = bean.GetComponent<AudioSource>();
        Assert.False(sound.isPlaying);
        // Frames are stepped, at most 100, until the bean is within 0.25 of a run spot at x 5 or
        // -5; the sound is silent before arrival and must start one frame after.
        for (int i = 0; i < 100 && System.Math.Abs(bean.transform.position.x) < 4.75f; i++) Host.Step(Game.Frame);
        Assert.InRange(System.Math.Abs(bean.transform.position.x), 4.75f, 5f);
        Host.Step(Game.Frame);
        Assert.True(sound.isPlaying);
        Assert.Empty(Host.Errors);
    }
}
