/*
 * Tests Friendo's basic punch and his three class specials in an encounter. Friendo builds a
 * prefab whose FriendoMoveSetter holds all three specials, and Turn saves the chosen class and
 * Friendo's FP before Friendo's turn opens with that prefab. Each test then uses a move and drives
 * it with key taps, waits and named clip events. It checks the two damage meters, modifiers,
 * animator states, saved prefs or the move menu, and ends by asserting that no errors were logged.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using static EncounterMoveScene;

public class EncounterFriendoMoveTests
{
    // Friendo's prefab: the Friend Punch and the three specials the setter picks from, each with the parts it moves.
    static GameObject Friendo()
    {
        // Friendo is built with no special of his own; the menu test below shows the setter's
        // saved class supplying one.
        GameObject g = Friend("Friendo", 50, true, basic: "Friend Punch", special: null, basicType: typeof(Move_PlayerChoice));
        return Host.Prefab(() =>
        {
            g.AddComponent<ObjectShaker>();
            // The 5 is also what Warriors Might deals when it is not mashed (see the warrior
            // test).
            Move_Friendo_WarriorsMight warrior = (Move_Friendo_WarriorsMight)Move(g, "Warriors Might", 5, typeof(Move_Friendo_WarriorsMight));
            Kind(warrior, "Mash");
            Set(warrior, "chargeParticlesParent", g.transform);
            // The charge particles have no parent, unlike the glow and darkness, which sit under
            // Friendo.
            Set(warrior, "chargeParticles", Node("Charge", null, typeof(ParticleSystem)));
            Set(warrior, "glowTransform", Node("Glow", g.transform, typeof(SpriteRenderer)).transform);
            Set(warrior, "darkness", Node("Darkness", g.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());

            Move_Friendo_WizardsMight wizard = (Move_Friendo_WizardsMight)Move(g, "Wizards Might", 5, typeof(Move_Friendo_WizardsMight));
            Kind(wizard, "Custom");
            Set(wizard, "movePosition", FriendlyEncounterMove.MOVE_POSITION.Friendly);
            Set(wizard, "levitationSpeed", 2f);
            Set(wizard, "levitationParticles", Node("Levitation", g.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            Set(wizard, "orbParent", Node("Orbs", g.transform).transform);
            Set(wizard, "whiteOverlay", Node("White", g.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            Set(wizard, "shuffleSrc", Node("Shuffle", g.transform, typeof(AudioSource)).GetComponent<AudioSource>());
            // Template for the Wizards Might orbs. The wizard test reads the first character of
            // its Letter text as the key, and gravity is off so a flying orb does not fall.
            GameObject orb = Node("Orb", null, typeof(SphereCollider));
            orb.AddComponent<Rigidbody>().useGravity = false;
            Text("Letter", orb.transform);
            Node("Glow", orb.transform);
            Node("Ring", orb.transform);
            // The burst child starts hidden.
            Node("Burst", orb.transform).SetActive(false);
            WizardMightOrb orbMove = orb.AddComponent<WizardMightOrb>();
            Set(orbMove, "launchSpeed", 3f);
            Set(orbMove, "idleSpeed", 1f);
            Set(orbMove, "burstedLayer", Node("Layer", orb.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            foreach (string p in new[] { "burstParticle", "dissolveParticle", "explodeParticle" }) Set(orbMove, p, Node(p, null, typeof(ParticleSystem)));
            Sounds(orbMove);
            Set(wizard, "orbPrefab", orb);

            Move_Friendo_PaladinsMight paladin = (Move_Friendo_PaladinsMight)Move(g, "Paladins Might", 5, typeof(Move_Friendo_PaladinsMight));
            Kind(paladin, "Custom");
            GameObject target = Node("HealthTarget", g.transform);
            Text("Key", Node("Box", target.transform, typeof(SpriteRenderer)).transform);
            Sounds(target.AddComponent<PaladinsMight_HealthTarget>());
            // The target starts hidden, so the paladin test's wait for it to become active means
            // the move has shown it.
            target.SetActive(false);
            Set(paladin, "healthTarget", target);

            // The setter gets all three specials; the saved class decides which one fills
            // Friendo's special slot.
            FriendoMoveSetter setter = g.AddComponent<FriendoMoveSetter>();
            Set(setter, "warriorMove", warrior);
            Set(setter, "wizardMove", wizard);
            Set(setter, "paladinMove", paladin);
            return g;
        });
    }

    static FriendlyEncounterActor Turn(string type, int fp = 50)
    {
        // Both prefs are written in the save step, ahead of the turn. The default FP of 50 matches
        // the prefab's 50, and the paladin test passes 20 to leave room for healing.
        return EncounterMoveScene.Turn(friendo: Friendo, save: () => { ZPlayerPrefs.SetString("Player_MoveType", type); ZPlayerPrefs.SetInt("PartyMemberHealth_0", fp); });
    }

    // The class chosen at the start ("Player_MoveType") is Friendo's special in battle; anything else is the warrior's.
    [Theory]
    [InlineData("", "WARRIORS MIGHT")]
    [InlineData("paladin", "PALADINS MIGHT")]
    [InlineData("mage", "WIZARDS MIGHT")]
    [InlineData("bard", "WARRIORS MIGHT")]
    public void TheSavedClassIsFriendosSpecial(string type, string special)
    {
        FriendlyEncounterActor friendo = Turn(type);
        // Menu entry 1 is the special; an empty or unknown class shows the warrior's.
        Assert.Equal(special, MenuText(friendo, 1));
        NoErrors();
    }

    // In the tutorial's scene (build index 4) the punch's key waits for the narrator's lines and always hits critically.
    [Fact]
    public void ThePunchWaitsForTheTutorialsLinesAndIsCritical()
    {
        Host.RegisterScene(4, "Tutorial", () => { });
        // Friendo here is a plain friend with only the punch, and loading scene 4 in the save step
        // sets the build index before the turn starts.
        FriendlyEncounterActor friendo = EncounterMoveScene.Turn(friendo: () => Friend("Friendo", 50, true, basic: "Friend Punch", basicType: typeof(Move_PlayerChoice)),
            save: () => Host.LoadScene(4));
        Move_PlayerChoice punch = (Move_PlayerChoice)friendo.basicAttack;
        GameObject box = Node("TutorialBox", null);
        Text("Key", box.transform);
        box.SetActive(false);
        Set(punch, "tutorialButtonBox", box);
        Set(punch, "tutorialDialouge", Chain(Line("Press the key!")));
        Assert.True(Use(punch));
        Event(punch, "PerformPlayerEvent");
        Assert.True(box.activeSelf);
        Assert.True(Talking());
        KeyCode key = Key(box);
        // While the narrator is still talking, a tap leaves the box up.
        Tap(key);
        Assert.True(box.activeSelf);
        ReadAll();
        // Once every line has been read, the same key closes the box.
        Tap(key);
        Assert.False(box.activeSelf);
        Event(punch, "PerformDamage_PlayerChoice");
        // 20 on the first meter and none on the second is the critical punch.
        Assert.Equal(new[] { 20f, 0f }, Meters());
        NoErrors();
    }

    // Warriors Might: 4 s of mashing the key charges it to its cap of 30 (29 once the last frame fades it; a critical hit above 15);
    // without mashing it hits for 5.
    [Theory]
    [InlineData(true, 29f)]
    [InlineData(false, 5f)]
    public void WarriorsMightHitsAsHardAsItWasMashed(bool mash, float damage)
    {
        FriendlyEncounterActor friendo = Turn("warrior");
        Assert.True(Use(friendo.specialAttack));
        GameObject prompt = Get<GameObject>(friendo.specialAttack, "buttonBox");
        KeyCode key = Key(prompt);
        // Both branches run 41 iterations. Unmashed, each one waits two frames, which is long
        // enough for the prompt to time out.
        for (int i = 0; i < 41; i++) if (mash) Tap(key); else Run(2 * Game.Frame);
        Assert.False(prompt.activeSelf);
        Assert.True(Holds(friendo.GetComponent<Animator>(), "move_warriors might_succeed"));
        Event(friendo.specialAttack, "PerformDamage_WarriorsMight");
        Assert.Equal(new[] { damage, 0f }, Meters());
        Assert.Equal(mash, Get<bool>(friendo.specialAttack, "critical"));
        Event(friendo.specialAttack, "EndMove_WarriorsMight");
        // After the move ends, the front enemy swinging within 5 s shows that the turn has passed
        // to the enemies.
        Assert.True(Swings(Controller.enemyTeamFront[0], seconds: 5f));
        NoErrors();
    }

    // Wizards Might: six orbs fly one by one; the key shown bursts one (it hits), a wrong key dissolves it; six bursts give
    // the target an Existential Crisis.
    [Theory]
    [InlineData(0, 30f, true)]
    [InlineData(1, 25f, false)]
    public void WizardsMightBurstsOrbsWithTheirKeys(int wrong, float damage, bool crisis)
    {
        FriendlyEncounterActor friendo = Turn("mage");
        Move_Friendo_WizardsMight wizard = (Move_Friendo_WizardsMight)friendo.specialAttack;
        Assert.True(Use(wizard));
        for (int orb = 0; orb < 6; orb++)
        {
            WizardMightOrb flying = null;
            // Waits up to 4 s for an orb that is launching and not yet bursted or dissolving.
            Run(4f, () => (flying = Object.FindObjectsOfType<WizardMightOrb>().FirstOrDefault(o => Get<bool>(o, "launching") && !Get<bool>(o, "bursted") && !Get<bool>(o, "dissolving"))) != null);
            Run(0.15f);
            // Unity's letter KeyCodes equal the lowercase character codes, so "Q" becomes 'q' and
            // then KeyCode.Q.
            KeyCode key = (KeyCode)char.ToLower(flying.GetComponentInChildren<TextMesh>().text[0]);
            // The first `wrong` orbs get a wrong key. With wrong = 1, five bursts at 5 each give
            // 25, and the crisis needs all six.
            Tap(orb < wrong ? Wrong(key) : key);
        }
        // The move is over only when Friendo is going back and every orb object has been
        // destroyed.
        Run(6f, () => Get<bool>(wizard, "goingBack") && Object.FindObjectsOfType<WizardMightOrb>().Length == 0);
        Assert.Equal(new[] { damage, 0f }, Meters());
        Assert.Equal(crisis, Controller.enemyTeamFront[0].GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Existential_Crisis));
        NoErrors();
    }

    // Paladins Might: three keys, one after another, each heals everyone by its 5; the special then waits 4 turns (saved): on
    // Friendo's next turn the menu shows what is left and refuses it.
    [Fact]
    public void PaladinsMightHealsEveryoneAtEachKeyAndCoolsDown()
    {
        FriendlyEncounterActor friendo = Turn("paladin", 20);
        Assert.True(Use(friendo.specialAttack));
        // The cooldown is saved as soon as the move is used, before any key is pressed.
        Assert.Equal(4, ZPlayerPrefs.GetInt("0_cooldown"));
        GameObject target = Get<GameObject>(friendo.specialAttack, "healthTarget");
        for (int i = 0; i < 3; i++)
        {
            Run(2f, () => target.activeSelf);
            Tap(Key(target));
        }
        // Starting from 20 FP, three heals of 5 give 35.
        Assert.Equal(35f, friendo.GetHealth());
        foreach (EnemyEncounterActor enemy in Controller.GetAllEnemyActors())
        {
            Assert.True(Swings(enemy, seconds: 5f));
            Hit(enemy);
        }
        Run(4f, () => MenuOpen(friendo));
        // The cooldown label sits in the menu's second child, as that child's third child.
        Transform cooldown = friendo.moveSelectionWindow.transform.GetChild(1).GetChild(2);
        Assert.True(cooldown.gameObject.activeSelf);
        // The label shows the saved count rather than a fixed number.
        Assert.Equal(ZPlayerPrefs.GetInt("0_cooldown").ToString(), cooldown.GetComponentInChildren<TextMesh>().text);
        // S then Space picks the special. The menu stays open and plays ShakeCooldown instead of
        // using the move.
        Tap(KeyCode.S);
        Tap(KeyCode.Space);
        Assert.True(MenuOpen(friendo));
        Assert.True(Holds(friendo.moveSelectionWindow.GetComponent<Animator>(), "ShakeCooldown"));
        NoErrors();
    }
}
