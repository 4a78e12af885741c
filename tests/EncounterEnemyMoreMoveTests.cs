/*
 * Runs one enemy move in a fresh fight and checks what it leaves behind. Each test passes Fight an
 * enemy name and a builder that gets the enemy's GameObject, adds the parts the move reaches for
 * (heads, hats, shapes, tongue, lazer), and returns the move configured through Move, Projectile
 * and Set. An optional last argument to Fight brings a named ally. The test then drives clip
 * states and animation events itself with Play, Event and Run. It ends by checking that the turn
 * is over, the running total from Hurt, and NoErrors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using static EncounterEnemyScene;
using MOD = Modifier.MODIFIER;

// More enemies' moves from their turn (beside EncounterEnemyMoveTests): each runs from the turn, its hits land, the turn ends.
public class EncounterEnemyMoreMoveTests
{
    // Skulk's three heads hark: each fires a lazer at a member. His omnivore: each head eats, its hat charges up and flies at a
    // member and back; with one head left he harks instead.
    [Theory]
    [InlineData("Hark", 3, 15f)]
    [InlineData("Omnivore", 3, 15f)]
    [InlineData("Omnivore", 1, 5f)]
    public void SkulksMoves(string name, int heads, float hurt)
    {
        EnemyEncounterActor skulk = Fight("Skulk", g =>
        {
            Transform group = Node("Heads", g.transform).transform;
            // Heads is moved ahead of any children already on the enemy, so it becomes his first
            // child.
            group.SetAsFirstSibling();
            for (int i = 0; i < heads; i++)
            {
                GameObject head = Node("Head" + i, group, typeof(SpriteRenderer), typeof(Animator));
                // Each head sits one unit above the last, which gives every head its own position.
                head.transform.localPosition = Vector3.up * i;
                GameObject fake = Node("FakeHat", head.transform, typeof(SpriteRenderer));
                // The Charge point at (-1, 2) beside each head is where that head's hat gathers
                // before it flies.
                Node("Charge", head.transform).transform.localPosition = new Vector3(-1f, 2f, 0f);
                Node("FireSpot", head.transform);
                // Each head gets its own hat copy as a child; the hat starts inactive and is wired
                // into that head's SkulkOmnivore together with its fake hat.
                GameObject hat = Object.Instantiate(Projectile<SkulkHat>(("moveSpeed", 6f), ("launchSpeed", 15f), ("hatChargePosition", head.transform.Find("Charge")))(g), head.transform);
                Node("Sparkles", hat.transform, typeof(ParticleSystem)).transform.SetAsFirstSibling();
                hat.SetActive(false);
                SkulkOmnivore eat = head.AddComponent<SkulkOmnivore>();
                Set(eat, "myHat", hat.GetComponent<SkulkHat>());
                Set(eat, "fakeHat", fake);
            }
            // Hark is added in every case, including the Omnivore ones, so a lone head has a Hark
            // to fall back on. Expected hurt is 5 per acting head: three heads give 15, and one
            // head gives 5.
            EnemyEncounterMove hark = Move<Move_Skulk_Hark>("Hark", 5, ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy), ("lazerPrefab", Projectile<SkulkLazer>(("lazerSpeed", 15f), ("fireSounds", new[] { Clip("zap") }))),
                ("drumSounds", new[] { Clip("drum0"), Clip("drum1") }))(g);
            return name == "Hark" ? hark : WithSounds(Move<Move_Skulk_Omnivore>(name, 5, ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy), ("hatAmbienceSrc", g.GetComponent<AudioSource>()),
                ("launchSounds", new[] { Clip("toss") }))(g).gameObject, 1).GetComponent<Move_Skulk_Omnivore>();
        });
        // The eat states are driven only with two or more heads; the one-head case expects no
        // eating.
        if (name == "Omnivore" && heads > 1)
            foreach (SkulkOmnivore eat in skulk.GetComponentsInChildren<SkulkOmnivore>())
            {
                // Run waits up to 6 seconds for the eat state, and the assert that follows
                // confirms it was reached, since Run's outcome is not checked on its own.
                Run(6f, () => Holds(eat.GetComponent<Animator>(), "move_omnivore_eat"));
                Assert.True(Holds(eat.GetComponent<Animator>(), "move_omnivore_eat"));
                // The swallow event comes before levitation, in the order the eat clip gives them.
                Event(eat, "PlaySwallowFood");
                Event(eat, "BeginLevitating");
            }
        Assert.True(TurnEnded());
        Assert.Equal(hurt, Hurt());
        // After the turn, every hat's sprite must be off, including those that flew.
        Assert.True(skulk.GetComponentsInChildren<SkulkHat>().All(h => !h.GetComponent<SpriteRenderer>().enabled));
        NoErrors();
    }

    // Dunch's supreme attack: he charges through his target and sinks, twice more surfaces in bubbles before a member and charges
    // through him, then comes back up behind his spot.
    [Fact]
    public void DunchsSupremeAttack()
    {
        EnemyEncounterActor dunch = Fight("Dunch", g =>
        {
            // Without gravity, the body can travel its charge path without falling.
            g.AddComponent<Rigidbody>().useGravity = false;
            // He sinks at x = -12, rises at -1 and finishes at his start at 0; all three speeds
            // are 10.
            return Move<Move_Dunch_SupremeAttack>("SupremeAttack", 10, ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Custom),
                ("speed_1", 10f), ("speed_2", 10f), ("speed_3", 10f), ("sinkXPosition", -12f), ("riseXPosition", -1f), ("startXPosition", 0f),
                ("dunchBubbleParticles", Projectile<ParticleSystem>()))(g);
        });
        Assert.True(Play(dunch, "dunch_supremesmack_intro", "StartMoving"));
        // The whole charge sequence gets up to 10 seconds to reach the end clip.
        Run(10f, () => Holds(dunch.GetComponent<Animator>(), "dunch_supremesmack_end"));
        Assert.True(Play(dunch, "dunch_supremesmack_end", "EndSupremeAttack"));
        Assert.True(TurnEnded());
        // 30 is three charges at 10 each.
        Assert.Equal(30f, Hurt());
        NoErrors();
    }

    // The Shape Gang's cylinder takes in the cone, sphere and cube and fires each up to fall on a member and come back; its sphere
    // rolls through one member and back at another, striking each member it touches (here, standing close, both each way).
    [Theory]
    [InlineData("CylinderFire", 15f)]
    [InlineData("SphereRoll", 20f)]
    public void TheShapeGangsOtherMoves(string name, float hurt)
    {
        EnemyEncounterActor gang = Fight("ShapeGang", g =>
        {
            // One particle prefab serves every burst in both moves.
            GameObject burst = Projectile<ParticleSystem>()(g);
            if (name == "SphereRoll")
            {
                GameObject sphere = Object.Instantiate(Projectile<SphereRoll>(("attackSpeed", 15f), ("myParticles", burst), ("loopSrc", null))(g), g.transform);
                Node("Spinning", sphere.transform, typeof(SpriteRenderer)).transform.SetAsFirstSibling();
                // loopSrc is pointed at the copied sphere's own AudioSource, which only exists
                // once the copy is made; it was null on the prefab.
                Set(sphere.GetComponent<SphereRoll>(), "loopSrc", sphere.GetComponent<AudioSource>());
                return Move<Move_ShapeGang_SphereRoll>(name, 5, ("sphereRoll", sphere.GetComponent<SphereRoll>()), ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy))(g);
            }
            GameObject cylinder = Node("Cylinder", g.transform, typeof(SpriteRenderer), typeof(Animator));
            Transform shapes = Node("Shapes", cylinder.transform).transform, fired = Node("Fired", cylinder.transform).transform;
            CylinderProjectileLaunch launch = cylinder.AddComponent<CylinderProjectileLaunch>();
            Sounds(launch);
            // For each shape the loader gets an inactive small shape and an inactive projectile
            // that returns to it, plus fields named from the shape, so "Cube" fills cubeTransform
            // and cubeParticles.
            foreach (string shape in new[] { "Cube", "Sphere", "Cone" })
            {
                GameObject small = Node(shape, shapes, typeof(SpriteRenderer));
                small.SetActive(false);
                GameObject projectile = Object.Instantiate(Projectile<CylinderProjectile>(("ascendSpeed", 40f), ("descendSpeed", 20f), ("myParticles", burst),
                    ("originalTransform", small.transform))(g), fired);
                Set(projectile.GetComponent<CylinderProjectile>(), "smallShape", Node("Small", projectile.transform, typeof(SpriteRenderer)));
                projectile.SetActive(false);
                Set(launch, shape.ToLower() + "Transform", Node(shape + "Member", g.transform, typeof(SpriteRenderer)).transform);
                Set(launch, shape.ToLower() + "Particles", burst);
            }
            foreach (var f in new (string, object)[] { ("loadSpeed", 10f), ("shapeFirePosition", Node("Muzzle", cylinder.transform).transform) }) Set(launch, f.Item1, f.Item2);
            return Move<Move_ShapeGang_CylinderFire>(name, 5, ("cylinderLaunch", launch), ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy))(g);
        });
        if (name == "CylinderFire")
        {
            CylinderProjectileLaunch launch = gang.GetComponentInChildren<CylinderProjectileLaunch>();
            Run(6f, () => Holds(launch.GetComponent<Animator>(), "begin_firing"));
            Assert.True(Holds(launch.GetComponent<Animator>(), "begin_firing"));
            // The three pairs of sound and fire events send out the three loaded shapes; after the
            // third, the cylinder must be back in idle_spin.
            for (int i = 0; i < 3; i++) { Event(launch, "PlayFireSound"); Event(launch, "FireNextShape"); }
            Assert.True(Holds(launch.GetComponent<Animator>(), "idle_spin"));
        }
        Assert.True(TurnEnded());
        // Both totals count hits of 5: CylinderFire's 15 is three shapes, and SphereRoll's 20 is
        // two members struck each way.
        Assert.Equal(hurt, Hurt());
        NoErrors();
    }

    // Blugster curls up into his spinner, spins up and rolls through his target, comes back round from behind and uncurls.
    [Fact]
    public void BlugstersSpinnerachnid()
    {
        EnemyEncounterActor blugster = Fight("Blugster", g =>
        {
            g.AddComponent<Rigidbody>().useGravity = false;
            GameObject spinner = Node("Spinner", g.transform, typeof(SpriteRenderer), typeof(AudioSource));
            // The spinner stays hidden until the intro's ShowSpinner event.
            spinner.SetActive(false);
            Sounds(spinner.AddComponent<BlugsterSpinner>());
            return Move<Move_Blugster_Spinnerachnid>("Spinnerachnid", 10, ("spinner", spinner), ("launchSpeed", 15f), ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy))(g);
        });
        Assert.True(Play(blugster, "move_spinnerachnid_intro", "ShowSpinner"));
        Assert.True(blugster.transform.Find("Spinner").gameObject.activeSelf);
        Assert.True(TurnEnded());
        // The turn's end must hide the spinner again.
        Assert.False(blugster.transform.Find("Spinner").gameObject.activeSelf);
        Assert.Equal(10f, Hurt());
        NoErrors();
    }

    // Pupath's pupa missile: he flies up off the screen, teases over his target, his shadow on the ground, and dives onto him.
    [Fact]
    public void PupathsPupaMissile()
    {
        EnemyEncounterActor pupath = Fight("Pupath", g =>
        {
            g.AddComponent<Rigidbody>().useGravity = false;
            return Move<Move_Pupath_PupaMissile>("PupaMissile", 10, ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy), ("pupathShadow", Child("Shadow", typeof(SpriteRenderer))),
                ("upwardFlightSpeed", 30f), ("teaseSpeed", 40f), ("attackSpeed", 30f), ("rotateSpeed", 90f), ("shadowDamper", 1f), ("flapSrc", null))(g);
        });
        Assert.True(Play(pupath, "move_pupamissile_intro"));
        // The shadow is checked once moveState reads 3, which gets up to 8 seconds of running.
        Run(8f, () => Get<int>(pupath.basicAttack, "moveState") == 3);
        Assert.True(pupath.transform.Find("Shadow").gameObject.activeSelf);
        Assert.True(TurnEnded());
        // The shadow is hidden again once the turn has ended.
        Assert.False(pupath.transform.Find("Shadow").gameObject.activeSelf);
        Assert.Equal(10f, Hurt());
        NoErrors();
    }

    // Snoodlewonker's head leaves, his body follows, and he rushes back through the whole party like a subway; his tongue sweeps
    // up and down through the party five times, then curls back.
    [Theory]
    [InlineData("SubwaySmash", 20f)]
    [InlineData("TongueAttack", 50f)]
    public void SnoodlewonkersOtherMoves(string name, float hurt)
    {
        EnemyEncounterActor snoodle = Fight("Snoodlewonker", g =>
        {
            Head(g, 300f, 300f, 300f);
            // The head is taken as the enemy's first child.
            Transform head = g.transform.GetChild(0);
            if (name == "SubwaySmash")
            {
                head.gameObject.AddComponent<Rigidbody>().useGravity = false;
                BoxCollider box = head.gameObject.AddComponent<BoxCollider>();
                // The box reaches 8 deep and is centred 3 ahead of the head. It starts disabled.
                box.size = new Vector3(4f, 4f, 8f);
                box.center = new Vector3(0f, 0f, 3f);
                box.enabled = false;
                return Move<Move_Snoodlewonker_SubwaySmash>(name, 10, ("leaveSpeed", 40f), ("attackSpeed", 60f), ("bodyTransform", Spot("Body")),
                    ("indicatorPrefab", Projectile<SpriteRenderer>()), ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy))(g);
            }
            GameObject tongue = Node("AttackingTongue", head, typeof(SpriteRenderer), typeof(Animator), typeof(Rigidbody));
            tongue.GetComponent<Rigidbody>().useGravity = false;
            // At 270 degrees, the tongue's box runs along its local x, 8 long and centred at 4, so
            // it extends out from the head.
            tongue.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
            tongue.AddComponent<BoxCollider>().size = new Vector3(8f, 0.5f, 3f);
            tongue.GetComponent<BoxCollider>().center = new Vector3(4f, 0f, 0f);
            Sounds(tongue.AddComponent<SnoodlewonkerTongue>());
            tongue.SetActive(false);
            // The tongue sweeps between 110 and 250 degrees while the head rocks between -5 and 5,
            // each taking 2 seconds per leg.
            return WithSounds(Move<Move_Snoodlewonker_TongueAttack>(name, 5, ("OriginalTongue", head.Find("Tongue").gameObject), ("AttackingTongue", tongue),
                ("straightTongue", Blank()), ("upMovingTongue", Blank()), ("downMovingTongue", Blank()), ("tongueJourneyTime", 2f), ("headJourneyTime", 2f),
                ("maxTongueZRot", 250f), ("minTongueZRot", 110f), ("maxHeadZRot", 5f), ("minHeadZRot", -5f), ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy))(g).gameObject, 0)
                .GetComponent<Move_Snoodlewonker_TongueAttack>();
        });
        if (name == "TongueAttack")
        {
            Transform tongue = snoodle.transform.GetChild(0).Find("AttackingTongue");
            // The wait needs the attacking tongue both shown and in its end state, since that
            // state only matters while the tongue is out.
            Run(8f, () => tongue.gameObject.activeSelf && Holds(tongue.GetComponent<Animator>(), "end"));
            Assert.True(Holds(tongue.GetComponent<Animator>(), "end"));
            // The End event must hide the attacking tongue and show the head's own Tongue again.
            Event(tongue.GetComponent<SnoodlewonkerTongue>(), "End");
            Assert.False(tongue.gameObject.activeSelf);
            Assert.True(snoodle.transform.GetChild(0).Find("Tongue").gameObject.activeSelf);
        }
        else Run(12f, () => Get<int>(snoodle.GetComponent<Move_Snoodlewonker_SubwaySmash>(), "moveState") == 3);
        Assert.True(TurnEnded());
        Assert.Equal(hurt, Hurt());
        NoErrors();
    }

    // King Raff's Raff Blast: his Raff walks into him as ammo, the room darkens, he charges and fires his lazer at a member, the Raff
    // walks back to his spot and the room lightens (then the Raff's own turn shoves once); the lazer's sight keeps looking at its mark.
    [Fact]
    public void KingRaffsRaffBlast()
    {
        EnemyEncounterActor king = Fight("KingRaff", g =>
        {
            g.AddComponent<Rigidbody>().useGravity = false;
            GameObject lazer = Node("Lazer", g.transform, typeof(SpriteRenderer));
            Transform indicator = Node("IndicatorSpot", g.transform).transform;
            indicator.localPosition = new Vector3(0f, 3f, 0f);
            Set(Node("Sight", lazer.transform).AddComponent<KingRaffLazer>(), "target", indicator);
            lazer.SetActive(false);
            SpriteRenderer darkness = Node("LazerDarkness", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            darkness.color = new Color(0f, 0f, 0f, 0f);
            return Move<Move_KingRaff_RaffBlast>("RaffBlast", 10, ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy), ("lazer", lazer),
                ("lazerDarkness", darkness), ("indicatorSrc", indicator),
                ("lazerParticlesSrc", Spot("Muzzle")), ("indicatorPrefab", Projectile<SpriteRenderer>()), ("lazerParticles", Projectile<ParticleSystem>()),
                ("raffEnterSounds", new[] { Clip("enter1"), Clip("enter2") }))(g);
        }, "Raff");
        // The Raff ally named to Fight is read from the third front slot, and his spot is kept for
        // the final check.
        EnemyEncounterActor raff = Controller.enemyTeamFront[2];
        Vector3 spot = raff.transform.position;
        Assert.True(Play(king, "move_raffblast_intro"));
        // The Raff going inactive marks that he has walked into King Raff as ammo.
        Run(6f, () => !raff.gameObject.activeSelf);
        Assert.True(Holds(king.GetComponent<Animator>(), "move_raffblast_tier1"));
        Transform lazer = king.transform.Find("Lazer");
        Run(6f, () => lazer.gameObject.activeSelf);
        FriendlyEncounterActor target = Get<FriendlyEncounterActor>(king.basicAttack, "currentFriendlyTarget");
        Assert.Equal(10f, Hurt());
        // The lazer must point within 1 degree of the target's centre, which is his position
        // raised by centerHeight along his up.
        Assert.True(Vector3.Angle(lazer.forward, target.transform.position + target.transform.up * target.centerHeight - lazer.position) < 1f);
        Transform sight = lazer.Find("Sight");
        // One frame lets the sight turn before its aim is checked.
        Host.Step(Game.Frame);
        Assert.True(Vector3.Angle(sight.forward, king.transform.Find("IndicatorSpot").position - sight.position) < 1f);
        Assert.True(TurnEnded());
        Assert.True(raff.gameObject.activeSelf);
        // The Raff must come back to exactly the spot he left.
        Assert.Equal(spot, raff.transform.position);
        // By now the total is 20: 10 from the lazer and 10 from the Raff's own shove.
        Assert.Equal(10f, Hurt() - 10f);
        NoErrors();
    }
}
