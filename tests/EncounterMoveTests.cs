using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using static EncounterMoveScene;
using ITEM = EquipmentManager.EquipmentList;
using MOD = Modifier.MODIFIER;
using ID = FriendlyEncounterActorInfo.CharacterID;
using POS = EnemyActorSetting.BATTLE_POSITION;

public class EncounterMoveTests
{
    static FriendlyEncounterActor Punch()
    {
        // The party is Friendo alone, whose basic move "Friend Punch" reads its own keys
        // (Move_PlayerChoice).
        return Turn(friendo: () => Friend("Friendo", 50, true, basic: "Friend Punch", basicType: typeof(Move_PlayerChoice)));
    }

    // W/S pick the target, Esc goes back to the menu, Space walks up to it and begins; the letter tapped at once is a
    // critical hit (double); the member walks back and the turn passes to the enemies.
    [Fact]
    public void AMoveTargetsWalksUpPromptsHitsAndEndsTheTurn()
    {
        FriendlyEncounterActor friendo = Punch();
        FriendlyEncounterMove punch = friendo.basicAttack;
        EnemyEncounterActor groncho = Controller.enemyTeamFront[1], bonko = Controller.enemyTeamFront[0];
        Tap(KeyCode.Space);
        // The first highlight falls on Bonko, the front row's first spot.
        Assert.True(bonko.mySpotlightMask.activeSelf);
        Tap(KeyCode.W);
        Assert.True(groncho.mySpotlightMask.activeSelf);
        // Only one enemy is spotlit at a time.
        Assert.False(bonko.mySpotlightMask.activeSelf);
        // Esc backs out of targeting without using the move.
        Tap(KeyCode.Escape);
        Assert.True(MenuOpen(friendo));
        Assert.True(Use(punch, KeyCode.W));
        Assert.Equal(groncho, Get<EnemyEncounterActor>(punch, "currentEnemyTarget"));
        Assert.True(Holds(friendo.GetComponent<Animator>(), "move_friend punch_intro"));
        // The friendly spots lie at x -3 and below, so x > 1 means Friendo has walked up.
        Assert.True(friendo.transform.position.x > 1f);
        Event(punch, "PerformPlayerEvent");
        GameObject prompt = Get<GameObject>(punch, "buttonBox");
        // The key is tapped as soon as it shows, which makes the hit critical.
        Tap(Key(prompt));
        Assert.False(prompt.activeSelf);
        Assert.True(Holds(friendo.GetComponent<Animator>(), "move_friend punch_succeed"));
        Event(punch, "PerformDamage_PlayerChoice");
        // criticalDamage is baseDamage × 2, so 10 becomes 20. Groncho's meter, second here, takes
        // it.
        Assert.Equal(new[] { 0f, 20f }, Meters());
        Event(punch, "EndMove_PlayerChoice");
        // Five seconds allows Friendo to walk back before Bonko's swing.
        Assert.True(Swings(bonko, seconds: 5f));
        // Friendo is back on the first friendly spot.
        Assert.Equal(Controller.transform.GetChild(0).GetChild(0).position.x, friendo.transform.position.x);
        NoErrors();
    }

    // A thrown move picks from both rows: D steps to the back row, A back to the front, past its empty first spot.
    [Fact]
    public void AThrownMoveStepsBackToTheFrontRowPastAnEmptySpot()
    {
        Start();
        Build(new[] { Friend("Friendo", 50, true) }, ("Friendo", ID.FRIENDO, 50), ("Nobody", ID.NONE, 20), ("Nobody", ID.NONE, 20));
        // Bonko stands in the back row, so the front row holds only Groncho, in its middle spot.
        Begin(Initiator("Groncho_1", Enemy("Groncho", 100), POS.Front_Middle, Other(Enemy("Bonko", 100), POS.Back_Front)), true);
        ReadAll();
        FriendlyEncounterActor friendo = Friends[0];
        // Projectile is the aim that lets D reach the back row.
        Aim(friendo.basicAttack, "Projectile");
        Run(3f, () => MenuOpen(friendo));
        Tap(KeyCode.Space);
        Tap(KeyCode.D);
        Assert.True(Controller.enemyTeamBack[0].mySpotlightMask.activeSelf);
        Tap(KeyCode.A);
        Assert.True(Controller.enemyTeamFront[1].mySpotlightMask.activeSelf);
        NoErrors();
    }

    // A member without a special still takes the basic move from its menu.
    [Fact]
    public void AMemberWithoutASpecialTakesItsBasicMove()
    {
        // With no special, the menu still offers the basic move, and Use taps no S.
        FriendlyEncounterActor grin = Turn(() => Friend("Grin", 40, special: null));
        Assert.True(Use(grin.basicAttack));
        NoErrors();
    }

    // The prompt tapped later hits for the base damage; a wrong key or no key in 1.75 s fails and does nothing.
    [Theory]
    [InlineData(20, false, "succeed", 10f)]
    [InlineData(0, true, "fail", 0f)]
    [InlineData(40, false, "fail", 0f)]
    public void ThePromptHitsWhenTappedInTimeAndFailsOtherwise(int frames, bool wrongKey, string outcome, float damage)
    {
        FriendlyEncounterActor friendo = Punch();
        Assert.True(Use(friendo.basicAttack));
        Event(friendo.basicAttack, "PerformPlayerEvent");
        KeyCode key = Key(Get<GameObject>(friendo.basicAttack, "buttonBox"));
        // The key is tapped this many frames after the prompt shows: 20 is late but in time, 40 is
        // too late.
        Run(frames * Game.Frame);
        Tap(wrongKey ? Wrong(key) : key);
        Assert.True(Holds(friendo.GetComponent<Animator>(), "move_friend punch_" + outcome));
        // Only a successful move plays its damage clip event.
        if (damage > 0) Event(friendo.basicAttack, "PerformDamage_PlayerChoice");
        Assert.Equal(new[] { damage, 0f }, Meters());
        NoErrors();
    }

    // What a plain hit (10, tapped late) comes to: the Sa adds 5, a Coin held 2, the Pear Cake doubles it, Kudos doubles it; an
    // enemy Friendo is in love with is healed instead (30 to 20); an enemy with a Positive Attitude sends half back to Friendo.
    [Theory]
    [InlineData(ITEM.None, null, null, 0f, 10f, 50f)]
    [InlineData(ITEM.Sa, null, null, 0f, 15f, 50f)]
    [InlineData(ITEM.Coin, null, null, 0f, 12f, 50f)]
    [InlineData(ITEM.PearCake, null, null, 0f, 20f, 50f)]
    [InlineData(ITEM.None, MOD.Kudos, null, 0f, 20f, 50f)]
    [InlineData(ITEM.None, MOD.Unconditional_Love, null, 30f, 20f, 50f)]
    [InlineData(ITEM.None, null, MOD.Positive_Attitude, 0f, 10f, 45f)]
    public void AHitCountsItemsAndModifiers(ITEM item, MOD? own, MOD? targets, float meter, float after, float fp)
    {
        // Index 0 of the save is Friendo's equipment.
        FriendlyEncounterActor friendo = Turn(friendo: () => Friend("Friendo", 50, true, basic: "Friend Punch", basicType: typeof(Move_PlayerChoice)),
            save: () => { if (item != ITEM.None) ZPlayerPrefs.SetString("PartyMemberEquip0", EquipmentManager.GetEquipmentName(item)); });
        EnemyEncounterActor bonko = Controller.enemyTeamFront[0];
        bonko.SetHealth(meter);
        // The modifier goes on Friendo, the one hitting.
        if (own != null) friendo.GetComponent<ModifierController>().ApplyModifier(own.Value, 0, true);
        // lover is Bonko in every row, but only the Unconditional_Love row heals Bonko instead.
        Set(friendo.GetComponent<ModifierController>(), "lover", bonko);
        if (targets != null) bonko.GetComponent<ModifierController>().ApplyModifier(targets.Value, 0, true);
        Assert.True(Use(friendo.basicAttack));
        Event(friendo.basicAttack, "PerformPlayerEvent");
        // Waiting 1 s makes the tap late, so the hit is based on the base damage of 10 rather than
        // the critical value.
        Run(1f);
        Tap(Key(Get<GameObject>(friendo.basicAttack, "buttonBox")));
        Event(friendo.basicAttack, "PerformDamage_PlayerChoice");
        // Sa gives 10 + 5 = 15 and Coin gives 12. Pear Cake and Kudos each give 20. With love, 30
        // - 10 = 20.
        Assert.Equal(after, bonko.GetHealth());
        // Positive Attitude sends half of 10 back to Friendo: 50 - 5 = 45.
        Assert.Equal(fp, friendo.GetHealth());
        NoErrors();
    }
}
