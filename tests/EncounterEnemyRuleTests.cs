using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using ID = FriendlyEncounterActorInfo.CharacterID;
using POS = EnemyActorSetting.BATTLE_POSITION;
using MOD = Modifier.MODIFIER;

// The rules every enemy move rests on: which move a turn takes, how its hit lands, and what a move does before it starts.
public class EncounterEnemyRuleTests
{
    /// <summary>
    /// Friendo starts at 50 FP and Grin at 40, in both the saved prefs and the built actors, so any
    /// later change to either comes from the battle.
    /// </summary>
    static void Members()
    {
        Start();
        ZPlayerPrefs.SetInt("PartyMemberHealth_0", 50);
        ZPlayerPrefs.SetInt("PartyMemberHealth_1", 40);
        Build(new[] { Friend("Friendo", 50, true), Friend("Grin", 40) }, ("Friendo", ID.FRIENDO, 50), ("Grin", ID.GRIN, 40), ("Nobody", ID.NONE, 20));
    }

    // The hit with the mover's modifier: DIZZY misses half the time, KUDOS doubles it, LOVE heals the lover, and a target's
    // POSITIVE ATTITUDE sends half back (rolled 20 times: the hurt taken each time, and the enemy's meter after).
    [Theory]
    [InlineData(MOD.Dumb_And_Dizzy, false, new[] { 0f, 10f }, 0f)]
    [InlineData(MOD.Kudos, false, new[] { 20f }, 0f)]
    [InlineData(MOD.Unconditional_Love, false, new[] { -10f }, 0f)]
    [InlineData(MOD.Positive_Attitude, true, new[] { 10f }, 100f)]
    public void TheHitFollowsTheModifiers(MOD mod, bool onTarget, float[] hurts, float meter)
    {
        Members();
        // The third argument is taken here as the enemy's hit. 10 matches the single hurt expected
        // for KUDOS (20) and LOVE (-10).
        Begin(Initiator("Groncho_1", Enemy("Groncho", 200, 10)), false);
        EnemyEncounterActor groncho = Controller.enemyTeamFront[1];
        Assert.True(Swings(groncho));
        FriendlyEncounterActor target = Get<FriendlyEncounterActor>(groncho.basicAttack, "currentFriendlyTarget");
        // LOVE ties Groncho to the target as its lover. Every other modifier goes on the mover, or
        // on the target when onTarget is set.
        if (mod == MOD.Unconditional_Love) groncho.GetComponent<ModifierController>().ApplyLoverMod(target);
        else (onTarget ? (Component)target : groncho).GetComponent<ModifierController>().ApplyModifier(mod, 3);
        // KUDOS is switched on as well as applied; the doubled hurt of 20 is only expected with
        // both.
        if (mod == MOD.Kudos) groncho.GetComponent<ModifierController>().EnableKudos();
        var seen = new System.Collections.Generic.HashSet<float>();
        // Twenty rolls give a chancy modifier room to show both its outcomes in the set.
        for (int i = 0; i < 20; i++)
        {
            // The target is reset to 30 before each roll, so each hurt is measured from 30 rather
            // than piling up.
            Set(target, "currentFriendshipPoints", 30f);
            Event(groncho.basicAttack, "PerformDamage");
            seen.Add(30f - target.GetHealth());
        }
        Assert.Equal(hurts, seen.OrderBy(h => h));
        // POSITIVE ATTITUDE sends back half of each 10 hurt: 20 rolls × 5 = 100 on the enemy's
        // meter. Without it the meter stays at 0.
        Assert.Equal(meter, groncho.GetHealth());
        if (mod == MOD.Dumb_And_Dizzy) Assert.Contains(target.GetComponentsInChildren<TextMesh>(), t => t.text == "MISS");
        NoErrors();
    }

    // An enemy in an EXISTENTIAL CRISIS at times hurts itself for 5 instead of moving; the turn passes either way.
    [Fact]
    public void AnExistentialCrisisAtTimesHurtsTheMoverInstead()
    {
        Members();
        Begin(Initiator("Groncho_1", Enemy("Groncho", 200, 0)), false);
        EnemyEncounterActor groncho = Controller.enemyTeamFront[1];
        groncho.GetComponent<ModifierController>().ApplyModifier(MOD.Existential_Crisis, 99);
        bool swung = false;
        // The loop keeps going until the enemy has both hurt itself and swung at least once,
        // capped at 12 turns.
        for (int turn = 0; turn < 12 && (groncho.GetHealth() == 0 || !swung); turn++)
        {
            // Waiting until either the shove starts or a party menu opens covers both outcomes: a
            // move, or a turn lost to the crisis.
            Run(3f, () => Holds(groncho.GetComponent<Animator>(), "move_shove_intro") || Friends.Any(MenuOpen));
            if (Holds(groncho.GetComponent<Animator>(), "move_shove_intro")) { swung = true; Hit(groncho); }
            Run(4f, () => Friends.Any(MenuOpen));
            Rest();
            Rest();
        }
        Assert.True(swung);
        // A meter above 0 that is a multiple of 5 shows at least one self-hurt landed.
        Assert.True(groncho.GetHealth() > 0 && groncho.GetHealth() % 5 == 0);
        NoErrors();
    }

    // Which move a turn takes, over many turns: the special only when it has one and it is not cooling down (taking it
    // starts its cooldown); with extra moves too.
    [Theory]
    [InlineData(false, false, 0, new[] { "Shove" })]
    [InlineData(false, true, 0, new[] { "Shove", "Spit" })]
    [InlineData(true, false, 0, new[] { "Shove", "Slam" })]
    [InlineData(true, true, 0, new[] { "Shove", "Slam", "Spit" })]
    [InlineData(true, false, 3, new[] { "Shove" })]
    [InlineData(true, true, 3, new[] { "Shove", "Spit" })]
    public void ATurnTakesTheSpecialOnlyWhenReady(bool special, bool extra, int cooling, string[] taken)
    {
        Members();
        Begin(Initiator("Groncho_1", Host.Prefab(() =>
        {
            GameObject g = Enemy("Groncho", 200);
            EnemyEncounterActor a = g.GetComponent<EnemyEncounterActor>();
            if (special) a.specialAttack = EnemyMove(g, "Slam", 20, cooldown: 2);
            a.extraAttacks = extra ? new[] { EnemyMove(g, "Spit", 5) } : new EnemyEncounterMove[0];
            return g;
        })), false);
        EnemyEncounterActor groncho = Controller.enemyTeamFront[1];
        var seen = new System.Collections.Generic.HashSet<string>();
        EnemyEncounterMove[] moves = groncho.GetComponents<EnemyEncounterMove>();
        for (int i = 0; i < 60; i++)
        {
            // Clearing every move's flag first lets Single find the one move this turn chose, and
            // fails if two were chosen.
            foreach (EnemyEncounterMove m in moves) Set(m, "preparingMove", false);
            // Taking the special sets its cooldown to 2, so it is reset each turn to the case
            // under test.
            if (special) groncho.specialAttack.curCoolDown = cooling;
            groncho.InitiateTurn();
            EnemyEncounterMove chosen = moves.Single(m => Get<bool>(m, "preparingMove"));
            seen.Add(chosen.GetMoveName());
            if (chosen == groncho.specialAttack) Assert.Equal(2, chosen.curCoolDown);
        }
        Assert.Equal(taken, seen.OrderBy(n => n));
        NoErrors();
    }

    // King Raff left alone never takes Raff Blast again (there is nobody to load into it).
    [Fact]
    public void RaffBlastIsNotTakenAlone()
    {
        Members();
        Begin(Initiator("Groncho_1", Host.Prefab(() =>
        {
            GameObject g = Enemy("Groncho", 200);
            EnemyEncounterActor a = g.GetComponent<EnemyEncounterActor>();
            a.specialAttack = EnemyMove(g, "RaffBlast", 10, typeof(Move_KingRaff_RaffBlast));
            a.extraAttacks = new[] { EnemyMove(g, "Spit", 5) };
            return g;
        })), false);
        EnemyEncounterActor king = Controller.enemyTeamFront[1];
        for (int turn = 0; turn < 6; turn++)
        {
            Run(4f, () => Holds(king.GetComponent<Animator>(), "move_shove_intro") || Holds(king.GetComponent<Animator>(), "move_spit_intro"));
            Assert.False(Holds(king.GetComponent<Animator>(), "move_raffblast_intro"));
            Assert.Equal(50, king.specialAttack.curCoolDown);
            // The move is found by its lower-cased name in the intro state, e.g. "Spit" →
            // "move_spit_intro".
            EnemyEncounterMove move = king.GetComponents<EnemyEncounterMove>().First(m => Holds(king.GetComponent<Animator>(), "move_" + m.GetMoveName().ToLower() + "_intro"));
            // Its clip events are fired by hand so the move lands and the turn ends.
            Event(move, "PerformDamage");
            Event(move, "EndMove");
            Run(4f, () => Friends.Any(MenuOpen));
            Rest();
            Rest();
        }
        NoErrors();
    }
}
