/*
 * Builds a "Them" prefab whose forms sit as inactive child enemies. It starts the final fight
 * through an initiator whose opening narration fires Event_BeginFinalFight, then checks that each
 * party hit swaps in the next form until the last hit wins. The checks read ThemBattleController's
 * static state (battleController, isFinalFight, won), which is set once Begin has run. The order
 * matters: the party and scene props come first, then one frame step, then the battle, two
 * form-changing strikes, the form's own turn and the winning strike.
 */
using System.Collections.Generic;
using System.Linq;
using Kino;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using static EncounterEnemyScene;
using ID = FriendlyEncounterActorInfo.CharacterID;

// The final fight against "Them": a battle whose enemy wears one form after another, built as the final scene holds it.
public class EncounterFinalFightTests
{
    // Them (prefab): its forms under its fourth child (each an enemy with its plain move), its name tag, the lines each new form
    // brings, the win and lose lines, the black that ends it; its moves hand on to the form's.
    static GameObject Them(int forms)
    {
        // Them(forms) gives forms enemies that Them swaps between. The plain enemy actor and its
        // basic move are removed, so the ThemBattleController added here stands in as the enemy
        // actor on g.
        return Host.Prefab(() =>
        {
            GameObject g = Enemy("THEM", 100);
            // The holder must end up as g's fourth child, because the lines below read the first
            // form's damage text and hit particles through GetChild(3).GetChild(0).
            Transform holder = Node("Forms", g.transform).transform;
            for (int i = 0; i < forms; i++)
            {
                GameObject form = Enemy("Form" + i, 100);
                form.transform.SetParent(holder, false);
                // Every form starts inactive, so currentForm stays null until the opening
                // narration has been read; after that, Form0 becomes active.
                form.SetActive(false);
            }
            Object.DestroyImmediate(g.GetComponent<EnemyEncounterActor>().basicAttack);
            Object.DestroyImmediate(g.GetComponent<EnemyEncounterActor>());
            g.AddComponent<ObjectShaker>();
            ThemBattleController them = g.AddComponent<ThemBattleController>();
            // These fields are set by reflection. The messages list holds one chain per form, so
            // form i's line is "Form i speaks.", and the first hit brings out index 0.
            foreach (var f in new (string, object)[] { ("maxFriendshipMeter", 100f), ("introDialouge", new List<NPCMessage>()), ("exitDialouge", new List<NPCMessage>()),
                ("nameTag", Text("NameTag", g.transform)), ("brokenBoxes", new List<MessageBox>()), ("modifierParents", new List<Transform>()),
                ("messages", Enumerable.Range(0, forms).Select(i => Chain(Line("Form " + i + " speaks."))).ToList()),
                ("black", Node("Black", g.transform, typeof(SpriteRenderer), typeof(FinalFightBlack))), ("postFightPosition", new Vector3(-9f, 0.5f, 0f)) })
                Set(them, f.Item1, f.Item2);
            // The black stays disabled and hidden until the win, when the test expects it to be
            // active and then destroyed.
            Get<GameObject>(them, "black").GetComponent<FinalFightBlack>().enabled = false;
            Get<GameObject>(them, "black").SetActive(false);
            them.winFightDialouge = Chain(Line("We won."));
            them.loseFightDialouge = Chain(Line("We lost."));
            them.centerHeight = 1f;
            EncounterScene.Set(them, "damageTextPrefab", Get<GameObject>(g.transform.GetChild(3).GetChild(0).GetComponent<EnemyEncounterActor>(), "damageTextPrefab"));
            EncounterScene.Set(them, "hitParticles", Get<GameObject>(g.transform.GetChild(3).GetChild(0).GetComponent<EnemyEncounterActor>(), "hitParticles"));
            them.mySpotlightMask = g.transform.GetChild(1).gameObject;
            // Them's own move does no damage. The 10 FP checked on Them's turn therefore comes
            // from the current form's move.
            them.basicAttack = EnemyMove(g, "Them", 0, typeof(Move_Them_Basic));
            return g;
        });
    }

    [Fact]
    public void ThemChangesFormAtEachHitUntilTheLastEndsTheStory()
    {
        EncounterScene.Start();
        ZPlayerPrefs.SetInt("PartyMemberHealth_0", 50);
        ZPlayerPrefs.SetInt("PartyMemberHealth_1", 40);
        GameObject[] actors = { Friend("Friendo", 50, true), Friend("Grin", 40) };
        foreach (GameObject a in actors)
        {
            a.AddComponent<CharacterSpriteInterpolater>();
            for (int i = 0; i < 4; i++) Node("MoveButton" + i, a.transform.GetChild(0), typeof(SpriteRenderer));
        }
        Build(actors, ("Friendo", ID.FRIENDO, 50), ("Grin", ID.GRIN, 40), ("Nobody", ID.NONE, 20));
        // The final fight gets empty lists, so it has no scene objects to switch off or on.
        Set(Controller, "finalFightsDisables", new List<GameObject>());
        Set(Controller, "finalFightsEnables", new List<GameObject>());
        GameObject bar = Node("BlackBar_Top", Node("Bars", MainCamera.transform).transform, typeof(SpriteRenderer));
        Node("Shadow", bar.transform);
        StatPanel(3, Node("UI", bar.transform).transform);
        GameObject darkness = Node("Darkness", null, typeof(SpriteRenderer));
        Node("Glow", Node("Lantern", darkness.transform).transform);
        Set(darkness.AddComponent<DarknessController>(), "playerDarkness", Node("PlayerDarkness", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        new GameObject("CollectableManager").AddComponent<CollectableManager>();
        GameObject background = Node("Background", null);
        FinalFightBackground strips = background.AddComponent<FinalFightBackground>();
        foreach (var f in new (string, object)[] { ("minTime", 0.1f), ("maxTime", 0.2f), ("minY", -2f), ("maxY", 2f),
            ("glitchPrefab", Host.Prefab(() => { GameObject c = Node("Chunk", null, typeof(SpriteRenderer)); Set(c.AddComponent<FinalFightGlitchChunk>(), "sprites", new[] { Blank(), Blank() }); return c; })) })
            Set(strips, f.Item1, f.Item2);
        // One frame runs before the battle begins, so the bars, darkness, collectable manager and
        // background already exist when it starts.
        Host.Step(Game.Frame);

        // With three forms, hits 1 and 2 each bring in a new form, and the third strike ends the
        // fight.
        EncounterInitiator initiator = Initiator("THEM", Them(3));
        initiator.gameObject.SetActive(false);
        // The second line of the narration, which has empty text, fires Event_BeginFinalFight on
        // the initiator before the first friendly turn.
        Narration(initiator, Before(NarratorEvent.TurnEvent.FriendlyTurn, 0, Line("It begins."), Line("", On<Event_BeginFinalFight>(initiator.gameObject))));
        Begin(initiator, true);
        ThemBattleController them = ThemBattleController.battleController;
        Assert.True(ThemBattleController.isFinalFight);
        Assert.Null(them.currentForm);
        Run(1f, Talking);
        ReadAll();
        Assert.Equal("Form0", them.currentForm.name);
        Assert.True(them.currentForm.gameObject.activeSelf);

        // Each hit on Them brings the next form with its lines, more glitch and faster strips.
        var seen = new List<EnemyEncounterActor> { them.currentForm };
        // Trace for hit 1: Friends[0] strikes, Form0 goes inactive, a form not yet seen becomes
        // active, and the line is "Form 0 speaks."; the jitter and strip speed recorded before the
        // strike must both have risen.
        for (int hit = 1; hit <= 2; hit++)
        {
            float jitter = MainCamera.GetComponent<AnalogGlitch>().scanLineJitter, speed = strips.extraSpeed;
            Strike(Friends[hit - 1]);
            Assert.DoesNotContain(them.currentForm, seen);
            Assert.False(seen.Last().gameObject.activeSelf);
            Assert.True(them.currentForm.gameObject.activeSelf);
            seen.Add(them.currentForm);
            Assert.Equal("Form " + (hit - 1) + " speaks.", them.GetComponent<NPC>().GetDialogue()[0].text);
            Assert.True(MainCamera.GetComponent<AnalogGlitch>().scanLineJitter > jitter);
            Assert.True(strips.extraSpeed > speed);
            ReadAll();
        }
        Run(0.5f);
        Assert.Contains(background.GetComponentsInChildren<FinalFightGlitchChunk>(), c => c.moveSpeed >= 6f + strips.extraSpeed);

        // Them's turn runs the form's move: the form walks up and hits.
        Assert.True(Swings(them.currentForm, seconds: 6f));
        // The party's combined FP is taken before the hit, so the difference afterwards is exactly
        // what the form's move dealt.
        float fp = Friends.Sum(f => f.GetHealth());
        Hit(them.currentForm);
        Assert.Equal(10f, fp - Friends.Sum(f => f.GetHealth()));
        Assert.True(TurnEnded());

        // The last form's hit wins: the win lines, the black over the scene, the chapter's ending is ready.
        Strike(Friends[0]);
        // After the last form is struck, won is set, the controller speaks the win line, and
        // ChapterEndingReady is stored as 1.
        Assert.True(ThemBattleController.won);
        Assert.Equal("We won.", Controller.GetComponent<NPC>().GetDialogue()[0].text);
        Assert.Equal(1, ZPlayerPrefs.GetInt("ChapterEndingReady"));
        GameObject black = Get<GameObject>(them, "black");
        Assert.True(black.activeSelf);
        ReadAll();
        // A destroyed Unity object compares equal to null, which is how this check sees the black
        // removed within two seconds.
        Run(2f, () => black == null);
        Assert.True(black == null);
        NoErrors();
    }
}
