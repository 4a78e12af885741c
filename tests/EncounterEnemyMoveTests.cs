/*
 * Runs each enemy's moves one at a time in a fresh fight and checks the total hurt, the end of the
 * turn, and any modifiers or dialogue left behind. Fight gets the enemy name and either a Move
 * builder or a lambda that also adds the parts the move needs. In a Move builder, a tuple field
 * whose value is a Func gets the enemy's GameObject and yields the object to store. Play gets a
 * clip state and the event names listed after it, and Event fires a single event, so each test
 * replays the clip sequence of a turn. Expected totals are multiples of Move's second argument;
 * for example, SproutLauncher's 60 is six hits of 10.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using static EncounterEnemyScene;
using MOD = Modifier.MODIFIER;

// Each enemy's moves from its turn: it walks up, its clip's events throw what it throws, the hits land, it walks back and the turn ends.
public class EncounterEnemyMoveTests
{
    // The Warrior's Mantarang flies at one member and comes back round at another; his head rolls at his target; a tough
    // situation puts up his EMOTIONAL BARRIER.
    [Theory]
    [InlineData("BoomToss", 20f)]
    [InlineData("HeadToss", 10f)]
    [InlineData("ToughSituation", 0f)]
    public void TheWarriorsMoves(string name, float hurt)
    {
        // Moves that need no extra parts pass their Move builder straight to Fight.
        EnemyEncounterActor warrior = Fight("Warrior", name == "BoomToss"
            ? Move<Move_MWarrior_BoomToss>(name, 10, ("boomerangPrefab", Projectile<MantarangBoomerang>(("spinSpeed", 360f), ("tossSpeed", 12f), ("returnTossSpeed", 12f))))
            : name == "HeadToss" ? Move<Move_MWarrior_HeadToss>(name, 10, ("headPrefab", Projectile<MantarangHead>(("spinSpeed", 360f), ("toGroundSpeed", 10f), ("toPlayerSpeed", 10f))))
            : Move<Move_MWarrior_ToughSituation>(name, 0));
        // Clip names come from the move name, so "BoomToss" gives "move_boomtoss_intro" and
        // "move_boomtoss_succeed".
        string intro = "move_" + name.ToLower() + "_intro", succeed = "move_" + name.ToLower() + "_succeed";
        if (name == "BoomToss") { Assert.True(Play(warrior, intro, "TossBoomerang")); Assert.True(Play(warrior, succeed, "EndBoomerangMove")); }
        if (name == "HeadToss") { Assert.True(Play(warrior, intro, "TossHead")); Assert.True(Play(warrior, succeed, "EndHeadTossMove")); }
        // ToughSituation plays all of its events within its intro clip and has no succeed clip.
        if (name == "ToughSituation") Assert.True(Play(warrior, intro, "PerformToughSituation", "EndToughSituation"));
        Assert.Equal(hurt, Hurt());
        Assert.True(TurnEnded());
        // The barrier must appear for ToughSituation only; the two attacks must not set it.
        Assert.Equal(name == "ToughSituation", warrior.GetComponent<ModifierController>().CheckModifier(MOD.Emotional_Barrier));
        NoErrors();
    }

    // The Mage shows the Boomerang's path through every member, then throws it along it; her heal orbs fall on each member and
    // heal her as much as they hurt.
    [Theory]
    [InlineData("BoomToss", 20f, 100f)]
    [InlineData("Heal", 20f, 80f)]
    public void TheMagesMoves(string name, float hurt, float meter)
    {
        // The path viewer is a child carrying MagePathViewer, with sounds added by WithSounds.
        EnemyEncounterActor mage = Fight("Mage", name == "BoomToss"
            ? Move<Move_MMage_BoomToss>(name, 10, ("boomerangPrefab", Projectile<MageBoomerang>(("spinSpeed", 360f), ("tossSpeed", 12f))),
                ("darknessViewer", Child("Darkness", typeof(SpriteRenderer))),
                ("pathViewer", (System.Func<GameObject, GameObject>)(g => WithSounds(Child("Path", typeof(MagePathViewer))(g), 3))))
            : Move<Move_MMage_Heal>(name, 10, ("healOrb", Projectile<MageHealOrb>(("ascendSpeed", 40f), ("descendSpeed", 20f))),
                ("healOrbSpawnParent", Spot("OrbSpawn")),
                ("orbParticlePrefab", Projectile<ParticleSystem>())));
        if (name == "BoomToss")
        {
            Assert.True(Play(mage, "move_boomtoss_intro", "TossBoomerang"));
            Assert.True(Play(mage, "move_boomtoss_succeed", "EndBoomerangMove"));
        }
        else
        {
            Assert.True(Play(mage, "move_heal_intro", "BeginFiringOrbs"));
            // The heal's end clip and event use a different name from the move itself, so they are
            // spelled out here instead of built from the move name.
            Assert.True(Play(mage, "move_herbal medicine_end", "EndHerbalMedicine"));
        }
        Assert.Equal(hurt, Hurt());
        // The two expected readings, 100 and 80, differ by exactly the 20 that the orbs deal.
        Assert.Equal(meter, mage.GetHealth());
        Assert.True(TurnEnded());
        NoErrors();
    }

    // Kelper's arm charges and whips its target; his kelping hand gives an ally GOOD VIBES; his sprouts run at each member three times.
    [Theory]
    [InlineData("Entangle", 10f)]
    [InlineData("KelpingHand", 0f)]
    [InlineData("SproutLauncher", 60f)]
    public void KelpersMoves(string name, float hurt)
    {
        // This Func sets whipController on the Entangle component it fetches from g, so it depends
        // on that component already being on the enemy when field values are resolved.
        EnemyEncounterActor kelper = Fight("Kelper", name == "Entangle"
            ? Move<Move_Kelper_Entangle>(name, 10, ("kelperArm", Child("Arm", typeof(SpriteRenderer), typeof(Animator))), ("darkness", (System.Func<GameObject, SpriteRenderer>)(g =>
                {
                    GameObject whip = Node("Whip", g.transform.Find("Arm"));
                    Node("Sprite", whip.transform, typeof(SpriteRenderer));
                    whip.SetActive(false);
                    Sounds(whip.AddComponent<KelperWhipController>());
                    Set(g.GetComponent<Move_Kelper_Entangle>(), "whipController", whip.GetComponent<KelperWhipController>());
                    return Node("Darkness", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
                })))
            : name == "KelpingHand" ? Move<Move_Kelper_KelpingHand>(name, 0)
            : Move<Move_Kelper_SproutLauncher>(name, 10, ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy), ("sproutPrefab", Projectile<KelperSprout>(("moveSpeed", 20f)))),
            name == "KelpingHand" ? "Bonko" : null);
        // With no ally, this slot is expected to be null, and the later checks skip Bonko in that
        // case.
        EnemyEncounterActor bonko = Controller.enemyTeamFront[2];
        if (name == "Entangle")
        {
            Transform arm = kelper.transform.Find("Arm");
            Run(6f, () => Holds(arm.GetComponent<Animator>(), "whip"));
            Assert.True(Holds(arm.GetComponent<Animator>(), "whip"));
            // Once the arm reaches its whip state, the test turns the Whip on itself, with no clip
            // event.
            arm.Find("Whip").gameObject.SetActive(true);
        }
        if (name == "KelpingHand") Assert.True(Play(kelper, "move_kelpinghand_intro", "PerformKelpingHand"));
        // SproutLauncher runs until the move reports goingBack, which gets up to 20 seconds for
        // its six runs.
        if (name == "SproutLauncher") Run(20f, () => Get<bool>(kelper.basicAttack, "goingBack"));
        if (bonko != null) Assert.True(bonko.GetComponent<ModifierController>().CheckModifier(MOD.Good_Vibes));
        Assert.True(TurnEnded());
        // With Bonko present, 10 of the total is taken off as not coming from Kelper's move, so
        // KelpingHand's expected 0 means Kelper hurt no one.
        Assert.Equal(hurt, Hurt() - (bonko != null ? 10f : 0f));
        NoErrors();
    }

    // Snoodlewonker roars four sound waves through the party; his teeth, each aimed at a member, fly at the one it aimed at.
    [Theory]
    [InlineData("Roar", 40f)]
    [InlineData("ToothFire", 15f)]
    public void SnoodlewonkersMoves(string name, float hurt)
    {
        EnemyEncounterActor snoodle = Fight("Snoodlewonker", g =>
        {
            Head(g, 300f, 300f, 300f);
            GameObject tongue = Node("Wiggler", g.transform, typeof(Animator));
            if (name == "Roar")
                return WithSounds(Move<Move_Snoodlewonker_Roar>(name, 5, ("wiggler", tongue.AddComponent<SnoodlewonkerTongueWiggler>()),
                    ("roarSoundPrefab", Projectile<SnoodlewonkerSoundWave>(("moveSpeed", 10f))), ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy))(g).gameObject, 2)
                    .GetComponent<Move_Snoodlewonker_Roar>();
            Transform teeth = Node("TeethSpots", g.transform).transform;
            // Each of the three Tooth parents holds a Spot, and the whole set stays hidden until
            // the intro.
            for (int i = 0; i < 3; i++) Node("Spot" + i, Node("Tooth" + i, teeth).transform);
            teeth.gameObject.SetActive(false);
            return Move<Move_Snoodlewonker_ToothFire>(name, 5, ("teethSrcParent", teeth), ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy),
                ("toothProjectile", Projectile<SnoodlewonkerTooth>(("fireSpeed", 12f))))(g);
        });
        if (name == "ToothFire")
        {
            Assert.True(Play(snoodle, "move_toothfire_intro"));
            snoodle.transform.Find("TeethSpots").gameObject.SetActive(true);
            // characterTooth maps each tooth index to the member it aimed at.
            var aimed = Get<System.Collections.Generic.Dictionary<int, FriendlyEncounterActor>>(snoodle.basicAttack, "characterTooth");
            for (int i = 0; i < 3; i++)
            {
                // After each FireTooth, the newest tooth must target the member recorded for that
                // index.
                Event(snoodle.basicAttack, "FireTooth", i);
                Assert.Same(aimed[i], Get<FriendlyEncounterActor>(snoodle.GetComponentsInChildren<SnoodlewonkerTooth>().Last(), "targetActor"));
            }
            // The end event is sent only after every tooth has gone, or after 2 seconds.
            Run(2f, () => snoodle.GetComponentsInChildren<SnoodlewonkerTooth>().Length == 0);
            Event(snoodle.basicAttack, "EndToothFire");
        }
        else Run(8f, () => Get<bool>(snoodle.basicAttack, "goingBack"));
        Assert.True(TurnEnded());
        // Roar's 40 is eight hits of 5, and ToothFire's 15 is three teeth at 5.
        Assert.Equal(hurt, Hurt());
        NoErrors();
    }

    // His meter passing each break point (or the line's event) loosens his jaw; the third tears it off, shows his tongue and gives him
    // the second phase's moves; befriended, he earns OUR HERO.
    [Fact]
    public void SnoodlewonkersJawBreaksIntoHisSecondPhase()
    {
        // The jaw's three break points are 150, 170 and 190.
        EnemyEncounterActor snoodle = Fight("Snoodlewonker", g => { Head(g, 150f, 170f, 190f); return EnemyMove(g, "Shove", 10); });
        SnoodlewonkerController_V2 head = snoodle.GetComponentInChildren<SnoodlewonkerController_V2>();
        Assert.True(Swings(snoodle));
        Hit(snoodle);
        Assert.True(TurnEnded());
        // 155 passes only the first break point, so after a frame the jaw state is 1.
        Set(snoodle, "currentFriendshipPoints", 155f);
        Host.Step(Game.Frame);
        Assert.Equal(1, Get<int>(head, "currentJawState"));
        NPC box = Speaker(Node("Sign", null));
        // The dialogue line carries a jaw-break event, which moves the jaw to state 2 with no
        // change to his meter.
        box.ReplaceDialouge(new System.Collections.Generic.List<NPCMessage> { Line("CRACK", On<Event_SnoodleJawBreak>(box.gameObject, ("targetSnoodle", head))) });
        box.InitiateDialouge(false, true);
        ReadAll();
        Assert.Equal(2, Get<int>(head, "currentJawState"));
        // At state 2 he still has no extra attacks.
        Assert.Empty(snoodle.extraAttacks);
        // 195 passes the last break point, which takes the jaw to 3, shows the tongue and adds the
        // second phase's moves in the order Lick, Bite, Lick, Bite.
        Set(snoodle, "currentFriendshipPoints", 195f);
        Host.Step(Game.Frame);
        Assert.Equal(3, Get<int>(head, "currentJawState"));
        Assert.True(Get<GameObject>(head, "tongue").activeSelf);
        Assert.Equal(new[] { "Lick", "Bite", "Lick", "Bite" }, snoodle.extraAttacks.Select(m => m.GetMoveName()));
        // The unlocked list is static, so it is checked for OUR_HERO right before the strike that
        // should add it.
        Assert.DoesNotContain(SteamAchievementUnlock.Achievement.OUR_HERO, SteamAchievementUnlock.unlocked);
        Strike(Friends[0]);
        Assert.Contains(SteamAchievementUnlock.Achievement.OUR_HERO, SteamAchievementUnlock.unlocked);
        NoErrors();
    }

    // Gluggy stumbles up and trips into his target; his taste-me blob goes up, hangs over the target and falls on it.
    [Theory]
    [InlineData("DizzyHaste")]
    [InlineData("TasteMe")]
    public void GluggysMoves(string name)
    {
        EnemyEncounterActor gluggy = Fight("Gluggy", name == "DizzyHaste"
            ? Move<Move_Gluggy_DizzyHaste>(name, 10, ("walkSpeed", 4f), ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy),
                ("tripIndicatorParent", Spot("TripSpot")), ("attackIndicator", Projectile<SpriteRenderer>()))
            : Move<Move_Gluggy_TasteMe>(name, 10, ("projectileSpawnSrc", Spot("Mouth")), ("projectilePrefab", (System.Func<GameObject, GameObject>)(g =>
                {
                    // Every copy of the blob gets its own burst prefab and a trail child.
                    GameObject blob = Projectile<GluggyProjectile>(("moveSpeed", 10f), ("burstPrefab", Projectile<ParticleSystem>()(g)))(g);
                    Host.Prefab(() => Node("Trail", blob.transform, typeof(ParticleSystem)));
                    return blob;
                }))));
        if (name == "DizzyHaste")
        {
            // The trip clip's events are listed in the order it fires them: show the indicator,
            // play the sound, then attempt the damage.
            Assert.True(Play(gluggy, "move_dizzyhaste_trip", "ShowTripIndicator", "PlayTripSound", "AttemptTripDamage"));
            Assert.True(Play(gluggy, "move_dizzyhaste_stand", "EndDizzyHate"));
        }
        else
        {
            Assert.True(Play(gluggy, "move_tasteme_intro", "LaunchTasteMeProjectile"));
            // The turn is checked only after the blob is gone, or after 8 seconds.
            Run(8f, () => gluggy.GetComponentInChildren<GluggyProjectile>() == null);
        }
        Assert.True(TurnEnded());
        Assert.Equal(10f, Hurt());
        NoErrors();
    }

    // Groncho runs at his target and kicks him sorry; he cries three tears, each at a member.
    [Theory]
    [InlineData("ImSoSorry")]
    [InlineData("Take My Tears")]
    public void GronchosMoves(string name)
    {
        EnemyEncounterActor groncho = Fight("Groncho", name == "ImSoSorry"
            ? Move<Move_Groncho_ImSoSorry>(name, 10, ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Custom))
            : Move<Move_Groncho_TakeMyTears>(name, 10, ("tearProjectilePrefab", Projectile<TearProjectile>()), ("tearEmitter", (System.Func<GameObject, GameObject>)(g =>
                {
                    GameObject emitter = Child("Eyes", typeof(AudioSource))(g);
                    // The eyes sit one unit up and start hidden; each emission releases one tear
                    // with a force of 50 over half a second.
                    emitter.transform.localPosition = Vector3.up;
                    TearEmitter tears = emitter.AddComponent<TearEmitter>();
                    foreach (var f in new (string, object)[] { ("tearPrefab", Projectile<Rigidbody>()(g)), ("emissionTime", 0.5f), ("tearCount", 1), ("tearForce", 50f) })
                        Set(tears, f.Item1, f.Item2);
                    emitter.SetActive(false);
                    return emitter;
                }))));
        if (name == "ImSoSorry")
        {
            Assert.True(Play(groncho, "move_imsosorry_intro", "ImSorryAttack"));
            Assert.True(Play(groncho, "move_imsosorry_succeed", "ImSorryEnd"));
        }
        else
        {
            Assert.True(Play(groncho, "move_take my tears_intro"));
            for (int i = 0; i < 3; i++)
            {
                Assert.True(Play(groncho, "move_take my tears_fire", "LaunchTear"));
                // The fire trigger is cleared after each tear, so a trigger still set can't carry
                // into the next Play.
                groncho.GetComponent<Animator>().ResetTrigger("move_take my tears_fire");
            }
            // The wait looks for tear projectiles anywhere in the scene, not just under Groncho.
            Run(4f, () => Object.FindObjectsOfType<TearProjectile>().Length == 0);
        }
        Assert.True(TurnEnded());
        // Take My Tears hurts 30, which is three tears at 10.
        Assert.Equal(name == "ImSoSorry" ? 10f : 30f, Hurt());
        NoErrors();
    }

    // Captain Chunk belches six chunks, each at a member; his piece of me bounces six pieces at the members in turn.
    [Theory]
    [InlineData("Indigestion")]
    [InlineData("PieceOfMe")]
    public void CaptainChunksMoves(string name)
    {
        // The last move component on the enemy is returned, taken as the one just built.
        EnemyEncounterActor chunk = Fight("CaptainChunk", g => WithSounds((name == "Indigestion"
            ? Move<Move_CaptainChunk_Indigestion>(name, 5, ("launchSrc", Spot("Mouth")),
                ("launchProjectilePrefab", Projectile<CaptainChunkProjectile>(("moveSpeed", 15f), ("burstPrefab", Projectile<ParticleSystem>()(g)))))
            : Move<Move_CaptainChunk_PieceOfMe>(name, 5, ("walkSpeed", 6f), ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Custom),
                ("launchFace", Child("Face", typeof(Animator))), ("projectileSrc", Spot("Belly")),
                ("bouncyProjectilePrefab", Projectile<CaptainChunkBounceProjectile>(("moveSpeed", 15f), ("rotSpeed", 90f), ("burstPrefab", Projectile<ParticleSystem>()(g))))))(g).gameObject, 2)
            .GetComponents<EnemyEncounterMove>().Last());
        if (name == "Indigestion")
        {
            Assert.True(Play(chunk, "move_indigestion_intro"));
            for (int i = 0; i < 6; i++)
            {
                Assert.True(Play(chunk, "move_indigestion_launch", "LaunchProjectile"));
                // The launch trigger is cleared after each chunk, so each of the six Plays starts
                // from a clear trigger.
                chunk.GetComponent<Animator>().ResetTrigger("move_indigestion_launch");
            }
        }
        else Assert.True(Play(chunk, "move_pieceofme_intro", "StartFiring"));
        Assert.True(TurnEnded());
        // Both moves reach 30, which is six hits of 5.
        Assert.Equal(30f, Hurt());
        NoErrors();
    }

    // Raff digs under his target and bursts up into him; his attack bites three times.
    [Theory]
    [InlineData("Dig", 5f)]
    [InlineData("RaffAttack", 15f)]
    public void RaffsMoves(string name, float hurt)
    {
        EnemyEncounterActor raff = Fight("Raff", name == "Dig"
            ? Move<Move_Raff_Dig>(name, 5, ("digSpeed", 6f), ("launchSpeed", 40f), ("indicatorPrefab", Projectile<SpriteRenderer>()), ("digIndicatorParent", Spot("Hole")),
                ("raffLauncher", (System.Func<GameObject, GameObject>)(g =>
                {
                    GameObject launch = Node("Launch", g.transform);
                    // The launcher's parent is turned -90 degrees and hidden until the dig brings
                    // the Raff up.
                    launch.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                    launch.SetActive(false);
                    return Node("Launcher", launch.transform, typeof(SpriteRenderer));
                })))
            : Move<Move_Raff_RaffAttack>(name, 5, ("minBiteTimer", 0.3f), ("maxBiteTimer", 0.5f), ("attackIndicatorPrefab", Projectile<SpriteRenderer>()),
                ("indicatorParent", Spot("Mouth"))));
        if (name == "Dig")
        {
            Assert.True(Play(raff, "move_dig_intro", "BeginDigging"));
            Assert.True(Play(raff, "move_dig_land", "EndRaffDig"));
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                // Each bite shows its indicator before attempting damage. Three bites at 5 give
                // 15, and Dig's single burst gives 5.
                Assert.True(Play(raff, "raff_bite", "ShowBiteIndicator", "AttemptDamage"));
                raff.GetComponent<Animator>().ResetTrigger("raff_bite");
            }
        }
        Assert.True(TurnEnded());
        Assert.Equal(hurt, Hurt());
        NoErrors();
    }

    // Rad Raff lifts his target and insults him by name before dropping him; his thumbs-up arm stretches through one member, then another.
    [Theory]
    [InlineData("Bully", 10f)]
    [InlineData("Thumbs Up", 20f)]
    public void RadRaffsMoves(string name, float hurt)
    {
        EnemyEncounterActor raff = Fight("RadRaff", name == "Bully"
            ? Move<Move_RadRaff_Bully>(name, 10, ("indicatorPrefab", Projectile<SpriteRenderer>()), ("indicatorTransform", Spot("Sign")),
                ("liftedNPC", Child("Lifted", typeof(SpriteRenderer))), ("insults", Enumerable.Range(0, 14).Select(i => "Loser " + i).ToArray()),
                ("insultBox", (System.Func<GameObject, MessageBox>)(g => MessageBox("InsultBox", g.transform).GetComponent<MessageBox>())))
            : Move<Move_RadRaff_ThumbsUp>(name, 10, ("armStartTransform", Spot("Shoulder")), ("stretchArmPrefab", (System.Func<GameObject, GameObject>)(g => Arm(Arm(null)))),
                ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Friendly)));
        FriendlyEncounterActor target = null;
        if (name == "Bully")
        {
            Assert.True(Play(raff, "move_bully_indicate", "ShowIndicator", "AttemptPickup"));
            target = Get<FriendlyEncounterActor>(raff.basicAttack, "currentFriendlyTarget");
            // Once picked up, the target is hidden while he is held.
            Assert.False(target.gameObject.activeSelf);
            Assert.True(Play(raff, "move_bully_pickup", "SayInsult"));
            string[] insults = Get<string[]>(raff.basicAttack, "insults");
            string said = raff.GetComponent<NPC>().GetDialogue()[0].text;
            // The line he says must be one of the insults.
            Assert.Contains(said, insults);
            // The move rewrites the insult array it was given: entry 12 is built from the target's
            // name, so a target named Grin gives "Grin? More like loser.", while Friendo's entry
            // uses a different name.
            Assert.Equal((target.name == "Friendo" ? "Ann" : target.name) + "? More like loser.", insults[12]);
            ReadAll();
            Assert.True(Play(raff, "move_bully_putdown", "PutDown", "EndBully"));
            // Putting the target down must show him again.
            Assert.True(target.gameObject.activeSelf);
        }
        else
        {
            Assert.True(Play(raff, "move_thumbs up_intro", "BeginStretching"));
            Assert.True(Play(raff, "move_thumbs up_end", "EndThumbsUp"));
        }
        Assert.True(TurnEnded());
        Assert.Equal(hurt, Hurt());
        NoErrors();
    }

    // Rad Raff's stretching arm (prefab) pointing left, its hand at its end, and the arm it makes for the next member.
    static GameObject Arm(GameObject next)
    {
        // Arm returns a prefab built by Host.Prefab; each arm stores next as its armPrefab, so the
        // chain ends where next is null.
        return Host.Prefab(() =>
        {
            GameObject arm = Node("Arm", null, typeof(SpriteRenderer), typeof(CharacterSpriteInterpolater));
            arm.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
            GameObject hand = Projectile<RadRaffHand>()(null);
            // Passing false keeps the hand's local position and rotation, so it stays placed
            // relative to the arm.
            hand.transform.SetParent(arm.transform, false);
            RadRaffArm a = arm.AddComponent<RadRaffArm>();
            Sounds(a);
            foreach (var f in new (string, object)[] { ("growSpeed", 200f), ("returnSpeed", 400f), ("armPrefab", next) }) Set(a, f.Item1, f.Item2);
            return arm;
        });
    }

    // The Shape Gang's cone flies out and fires five cones at the members in turn; its cube smashes down on each member.
    [Theory]
    [InlineData("ConeSmack", 25f)]
    [InlineData("CubeSmash", 10f)]
    public void TheShapeGangsMoves(string name, float hurt)
    {
        EnemyEncounterActor gang = Fight("ShapeGang", g =>
        {
            GameObject shape = Node(name == "ConeSmack" ? "Cone" : "Cube", g.transform, typeof(SpriteRenderer), typeof(Animator), typeof(CharacterSpriteInterpolater));
            Node("Muzzle", shape.transform).transform.localPosition = Vector3.left * 0.5f;
            // The cast gives the two branches a common type, so one variable can hold either part.
            MonoBehaviour part = name == "ConeSmack" ? (MonoBehaviour)shape.AddComponent<ConeSmack>() : shape.AddComponent<CubeSmash>();
            Sounds(part);
            GameObject burst = Projectile<ParticleSystem>()(g);
            foreach (var f in name == "ConeSmack"
                ? new (string, object)[] { ("rotSpeed", 360f), ("moveSpeed", 10f), ("fireParticles", burst),
                    ("coneProjectile", Projectile<ConeProjectile>(("launchSpeed", 15f), ("myParticles", burst))(g)) }
                : new (string, object)[] { ("moveSpeed", 10f), ("myParticles", burst), ("indicatorObject", Projectile<SpriteRenderer>()(g)) })
                Set(part, f.Item1, f.Item2);
            return name == "ConeSmack" ? Move<Move_ShapeGang_ConeSmack>(name, 5, ("coneSmack", part), ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy))(g)
                : Move<Move_ShapeGang_CubeSmash>(name, 5, ("cubeSmash", part), ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy))(g);
        });
        if (name == "CubeSmash")
        {
            CubeSmash cube = gang.GetComponentInChildren<CubeSmash>();
            // Each of the two smashes waits for the smash state, clears its trigger, then fires
            // the Smash event. Two smashes at 5 give CubeSmash's 10, and ConeSmack's 25 is five
            // cones at 5.
            for (int i = 0; i < 2; i++)
            {
                Run(6f, () => Holds(cube.GetComponent<Animator>(), "smash"));
                Assert.True(Holds(cube.GetComponent<Animator>(), "smash"));
                cube.GetComponent<Animator>().ResetTrigger("smash");
                Event(cube, "Smash");
            }
        }
        Assert.True(TurnEnded());
        Assert.Equal(hurt, Hurt());
        NoErrors();
    }

    // Blugster flexes his arm off: it runs through his target and back, and he takes it back.
    [Fact]
    public void BlugstersWeirdFlex()
    {
        EnemyEncounterActor blugster = Fight("Blugster", Move<Move_Blugster_WeirdFlex>("Weird Flex", 10, ("arm", (System.Func<GameObject, GameObject>)(g =>
        {
            GameObject arm = Projectile<BlugsterArm>(("moveSpeed", 15f))(g);
            // The arm is an inactive copy under Blugster; the intro's PopArm event brings it out.
            GameObject child = Object.Instantiate(arm, g.transform);
            child.SetActive(false);
            return child;
        }))));
        Assert.True(Play(blugster, "move_weird flex_intro", "PopArm"));
        BlugsterArm arm = blugster.GetComponentInChildren<BlugsterArm>();
        Event(arm, "BeginRun");
        Run(4f, () => Holds(arm.GetComponent<Animator>(), "return"));
        Assert.True(Holds(arm.GetComponent<Animator>(), "return"));
        // After its run through the target, the arm must be allowed to apply Insecure.
        Assert.True(arm.canApplyInsecure);
        Event(arm, "Return");
        // The Return event must hide the arm before he ends the move.
        Assert.False(arm.gameObject.activeSelf);
        ReadAll();
        Assert.True(Play(blugster, "move_weird flex_end", "EndWeirdFlex"));
        Assert.True(TurnEnded());
        Assert.Equal(10f, Hurt());
        NoErrors();
    }

    // King Raff's hairs crash down over each member and strike him, then go back up.
    [Fact]
    public void KingRaffsHairDangle()
    {
        EnemyEncounterActor king = Fight("KingRaff", g =>
        {
            GameObject[] heads = Enumerable.Range(0, 3).Select(i => Child("HeadHair" + i, typeof(SpriteRenderer), typeof(Animator))(g)).ToArray();
            GameObject crash = Projectile<ParticleSystem>()(g);
            GameObject[] dangles = Enumerable.Range(0, 3).Select(i =>
            {
                GameObject hair = Object.Instantiate(Projectile<KingRaffHair>(("descendSpeed", 40f), ("attackSpeed", 30f), ("crashParticles", crash), ("myHairOrigin", heads[i]),
                    ("isMiddle", i == 1))(g), g.transform);
                hair.SetActive(false);
                return hair;
            }).ToArray();
            return Move<Move_KingRaff_HairDangle>("Hair Dangle", 10, ("headHairs", heads), ("dangleHairs", dangles), ("crashParticles", crash))(g);
        });
        Assert.True(Play(king, "move_hair dangle_intro", "HairCrash", "InitiateDangle"));
        Run(10f, () => Holds(king.GetComponent<Animator>(), "move_hair dangle_end"));
        Assert.True(Play(king, "move_hair dangle_end", "EndHairDangle"));
        Assert.True(TurnEnded());
        // 20 is one hair crash of 10 on each of two members.
        Assert.Equal(20f, Hurt());
        NoErrors();
    }

    // Dunch takes his break: he says a line, then throws his sandwich's five parts at the members; five hits put him in a
    // POSITIVE ATTITUDE.
    [Fact]
    public void DunchsBreak()
    {
        // With a single possible response, the line he says is known in advance.
        EnemyEncounterActor dunch = Fight("Dunch", Move<Move_Dunch_DunchBreak>("DunchBreak", 5, ("possibleResponses", new[] { "Lunch time." }), ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy),
            ("sandwhichParent", (System.Func<GameObject, Transform>)(g =>
            {
                Transform sandwich = Node("Sandwich", g.transform).transform;
                // Five inactive food parts sit inside an inactive Sandwich, one for each throw.
                for (int i = 0; i < 5; i++) Object.Instantiate(Projectile<DunchFood>(("tossSpeed", 15f), ("rotSpeed", 90f))(g), sandwich).SetActive(false);
                sandwich.gameObject.SetActive(false);
                return sandwich;
            }))));
        Assert.True(Play(dunch, "move_dunchbreak_intro", "BuildSandwhich", "PerformDunchBreak"));
        Assert.Equal("Lunch time.", dunch.GetComponent<NPC>().GetDialogue()[0].text);
        ReadAll();
        // The modifier is checked once the Controller's NPC reports initiated, or after 6 seconds.
        Run(6f, () => Controller.GetComponent<NPC>().initiated);
        Assert.True(dunch.GetComponent<ModifierController>().CheckModifier(MOD.Positive_Attitude));
        Assert.True(TurnEnded());
        // 25 is the five food hits at 5.
        Assert.Equal(25f, Hurt());
        NoErrors();
    }

    // Pupath's super gust blows six winds at the members in turn while the wind overlay blows across the screen.
    [Fact]
    public void PupathsSuperGust()
    {
        EnemyEncounterActor pupath = Fight("Pupath", Move<Move_Pupath_SuperGust>("Super Gust", 5, ("movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy),
            ("windPrefab", Projectile<PupathProjectile>(("moveSpeed", 15f), ("rotSpeed", 90f))), ("windOverlay", (System.Func<GameObject, GameObject>)(g =>
            {
                GameObject overlay = Node("WindOverlay", g.transform, typeof(AudioSource));
                Pupath_WindSpawner wind = overlay.AddComponent<Pupath_WindSpawner>();
                foreach (var f in new (string, object)[] { ("windSprite", Blank()), ("yDistance", 1f), ("minSpawnTime", 0.1f), ("maxSpawnTime", 0.2f),
                    ("minXLength", 1f), ("maxXLength", 2f), ("windSpeed", 10f), ("windBobSpeed", 1f), ("removeXPos", -20f) })
                    Set(wind, f.Item1, f.Item2);
                return overlay;
            }))));
        Assert.True(Play(pupath, "move_super gust_intro"));
        // Each wind is followed by 0.2 seconds of running, the longest spawn time, so the overlay
        // runs 1.2 seconds in all across the six winds.
        for (int i = 0; i < 6; i++) { Event(pupath.basicAttack, "LaunchWind"); Run(0.2f); }
        // The overlay must have spawned at least one wind child while the winds flew.
        Assert.NotEmpty(Object.FindObjectOfType<Pupath_WindSpawner>().transform.Cast<Transform>());
        Assert.True(TurnEnded());
        Assert.Equal(30f, Hurt());
        NoErrors();
    }
}
