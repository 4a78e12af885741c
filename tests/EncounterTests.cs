/*
 * Runs the turn-based encounter end to end through the scene helpers. Each test writes save values
 * to ZPlayerPrefs, builds the party and an initiator, and begins the encounter. It then steps
 * frames and taps keys while checking actors, menus, stat texts and saved values. Every test but
 * the one-key test starts through Members, which writes the save before Build. Every test ends
 * with NoErrors, so an error the host logged fails it even after all its asserts pass.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using ID = FriendlyEncounterActorInfo.CharacterID;
using POS = EnemyActorSetting.BATTLE_POSITION;

public class EncounterTests
{
    // Friendo and Grin (or nobody) on the map with an empty last slot, as a save left them; Ann is the player's name.
    static void Members(int friendoFP = 50, int grinFP = 40, EquipmentManager.EquipmentList grinItem = EquipmentManager.EquipmentList.None,
        string special = "Kick", System.Action save = null, bool grin = true)
    {
        Start();
        ZPlayerPrefs.SetString("Player_Name", "Ann");
        // FP is written before Build so the friendly actors and stat boxes start from these
        // numbers; Members(50, 33, letter) shows 50 FP and 33 FP.
        ZPlayerPrefs.SetInt("PartyMemberHealth_0", friendoFP);
        ZPlayerPrefs.SetInt("PartyMemberHealth_1", grinFP);
        // None means no item, so PartyMemberEquip1 is written only for a real item, stored under
        // the name GetEquipmentName gives it.
        if (grinItem != EquipmentManager.EquipmentList.None) ZPlayerPrefs.SetString("PartyMemberEquip1", EquipmentManager.GetEquipmentName(grinItem));
        // The hook runs after the defaults and before Build, so keys such as SpecialUnlocked are
        // in the save when the party is built.
        save?.Invoke();
        // Three map slots are always passed; with grin false the second slot takes the same NONE
        // placeholder as the third.
        Build(new[] { Friend("Friendo", 50, true), Friend("Grin", 40, special: special) },
            ("Friendo", ID.FRIENDO, 50), grin ? ("Grin", ID.GRIN, 40) : ("Nobody", ID.NONE, 20), ("Nobody", ID.NONE, 20));
    }

    [Fact]
    public void ATouchSetsUpTheBattleAndAfterTheTransitionTheFirstMemberTakesATurn()
    {
        Members(50, 33, EquipmentManager.EquipmentList.ExtremelyNiceLetter);
        // Front_Middle lands in enemyTeamFront[1] and Back_Front in enemyTeamBack[0], as the
        // asserts below check.
        EncounterInitiator groncho = Initiator("Groncho_1", Enemy("Groncho", 30), POS.Front_Middle, Other(Enemy("Bonko", 20), POS.Back_Front));
        // With true the party's menu comes first; the tests that pass false see an enemy swing
        // before any menu opens.
        Begin(groncho, true);
        Assert.Equal(new[] { "Friendo", "Grin" }, Friends.Select(f => f.name));
        Assert.Equal("Groncho", Controller.enemyTeamFront[1].name);
        Assert.Equal("Bonko", Controller.enemyTeamBack[0].name);
        Assert.False(groncho.gameObject.activeSelf);
        Assert.Equal(groncho.battleMusic, Music());
        Assert.True(MainCamera.GetComponent<EncounterCameraController>().enabled);
        Assert.True(MainCamera.orthographic);
        Assert.Equal(Controller.transform, MainCamera.transform.parent);
        // In a stat box, child 0/0 holds the name text and child 1/0 the FP text; the first box
        // shows the saved player name in capitals, not Friendo.
        Assert.Equal(new[] { "ANN", "GRIN" }, Stats.Take(2).Select(s => s.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text));
        Assert.Equal(new[] { "50 FP", "33 FP" }, Stats.Take(2).Select(s => s.transform.GetChild(1).GetChild(0).GetComponent<TextMesh>().text));

        // The letter Grin holds is read out and gives every enemy 12 before the first turn.
        Assert.True(Talking());
        Assert.Equal(new[] { 12f, 12f }, Controller.GetAllEnemyActors().Select(e => e.GetHealth()));
        // The letter is used up: Grin's map party member holds no equipment afterwards.
        Assert.Equal(EquipmentManager.EquipmentList.None, Party.transform.GetChild(1).GetComponent<PartyMember>().GetCurrentEquipment());
        Assert.False(MenuOpen(Friends[0]));
        ReadAll();
        // The menu stays shut while the letter's lines are read, so Run waits up to a second after
        // they are read.
        Run(1f, () => MenuOpen(Friends[0]));
        // Entry 3 of the menu is the turn header, named after the player rather than the actor.
        Assert.Equal("ANN'S TURN", MenuText(Friends[0], 3));
        NoErrors();
    }

    /// <summary>
    /// One Groncho with 30 FP in the front middle, so he is always enemyTeamFront[1]; damage is the
    /// strength of his hit, which the block test halves or cancels.
    /// </summary>
    static EncounterInitiator Groncho(int damage = 10, string id = "Groncho_1")
    {
        return Initiator(id, Enemy("Groncho", 30, damage), POS.Front_Middle);
    }

    // W/S move the menu's highlight, Space takes it: the locked special does nothing, REST heals 5 and ends the turn.
    [Fact]
    public void TheMenuRestsForFiveAndTheNextMemberTakesTheTurn()
    {
        Members(30, 40);
        // The saved Player_Move names the first menu entry, shown upper-cased.
        ZPlayerPrefs.SetString("Player_Move", "Friend Punch");
        Begin(Groncho(), true);
        Run(1f, () => MenuOpen(Friends[0]));
        // Entry 1 is the special, masked while SpecialUnlocked is not set.
        Assert.Equal(new[] { "FRIEND PUNCH", "???????", "REST" }, new[] { 0, 1, 2 }.Select(i => MenuText(Friends[0], i)));
        Transform menu = Friends[0].moveSelectionWindow.transform;
        // The highlight goes 0, 1, 2, then back to 1, and only that entry's highlight child is
        // active.
        Tap(KeyCode.S);
        Tap(KeyCode.S);
        Tap(KeyCode.W);
        Assert.Equal(new[] { false, true, false }, new[] { 0, 1, 2 }.Select(i => menu.GetChild(i).GetChild(0).gameObject.activeSelf));
        // Taking the masked special keeps the menu open and spends no turn.
        Tap(KeyCode.Space);
        Assert.True(MenuOpen(Friends[0]));
        // S moves the highlight to REST; taking it closes the menu and heals 30 to 35.
        Tap(KeyCode.S);
        Tap(KeyCode.Space);
        Assert.False(MenuOpen(Friends[0]));
        Assert.Equal(35f, Friends[0].GetHealth());
        Assert.Equal("35 FP", Stats[0].transform.GetChild(1).GetChild(0).GetComponent<TextMesh>().text);
        // The new FP is saved at once, not only when the battle ends.
        Assert.Equal(35, ZPlayerPrefs.GetInt("PartyMemberHealth_0"));
        HealVisual heal = Friends[0].GetComponentInChildren<HealVisual>();
        Transform number = heal.transform.GetChild(0);
        Assert.Equal("5", number.GetComponent<TextMesh>().text);
        // The heal number appears at the actor's centre: its position plus up times centerHeight.
        Assert.True(Vector3.Distance(Friends[0].transform.position + Friends[0].transform.up * Friends[0].centerHeight, heal.transform.position) < 0.001f);
        float y = number.position.y;
        // One frame later the number has risen, so it drifts upward.
        Host.Step(Game.Frame);
        Assert.True(number.position.y > y);
        Run(3f, () => MenuOpen(Friends[1]));
        Assert.Equal("GRIN'S TURN", MenuText(Friends[1], 3));
        // The heal visual is gone within five seconds; Unity's null check counts a destroyed
        // object as null.
        Run(5f, () => heal == null);
        Assert.True(heal == null);
        NoErrors();
    }

    [Theory]
    [InlineData(0, "???????")]
    [InlineData(1, "WINGMAN")]
    public void TheSpecialMoveIsNamedOnceUnlocked(int unlocked, string shown)
    {
        // SpecialUnlocked 0 keeps the mask; 1 shows the special's name in capitals.
        Members(special: "Wingman", save: () => ZPlayerPrefs.SetInt("SpecialUnlocked", unlocked));
        Begin(Groncho(), true);
        // Friendo rests to pass the turn so that Grin's menu, with his special in entry 1, can be
        // read.
        Rest();
        Run(3f, () => MenuOpen(Friends[1]));
        Assert.Equal(shown, MenuText(Friends[1], 1));
        NoErrors();
    }

    // The enemy walks up to its target and swings (its clip's PerformDamage event); the target's block key pressed
    // this many frames (0.05 s) before the hit blocks it all (perfect), halves it, or comes too late.
    [Theory]
    [InlineData(2, 0f)]
    [InlineData(5, 5f)]
    [InlineData(9, 10f)]
    public void AnEnemyTurnHitsItsTargetUnlessTheBlockKeyIsPressedInTime(int framesBefore, float damage)
    {
        Members(50, 40);
        // With false Groncho swings first, and his 10 damage is what the block halves or cancels.
        Begin(Groncho(10), false);
        EnemyEncounterActor groncho = Controller.enemyTeamFront[1];
        Assert.True(Swings(groncho));
        // The attack picks its own target; the private currentFriendlyTarget field tells which
        // member has to block.
        FriendlyEncounterActor target = Get<FriendlyEncounterActor>(groncho.basicAttack, "currentFriendlyTarget");
        float fp = target.GetHealth();
        // The block key is A for member 0 and D for the other.
        Host.Press(target.partyMemberOrder == 0 ? KeyCode.A : KeyCode.D);
        // Each step is one frame of 0.05 s, so the press comes 0.1 s, 0.25 s or 0.45 s before the
        // hit.
        for (int i = 0; i < framesBefore; i++) Host.Step(Game.Frame);
        Host.Release(KeyCode.A);
        Host.Release(KeyCode.D);
        // Both keys are up when the hit comes, so only the timing of the press counts: with 10
        // damage, 2 frames gives 0, 5 gives 5 and 9 gives the full 10.
        Hit(groncho);
        Assert.Equal(fp - damage, target.GetHealth());
        // The save keeps whole FP, so 50 minus 5 is stored as 45.
        Assert.Equal((int)(fp - damage), ZPlayerPrefs.GetInt("PartyMemberHealth_" + target.partyMemberOrder));
        // A damage number is checked only when something got through; a perfect block is not
        // checked for one.
        if (damage > 0) Assert.Contains(target.GetComponentsInChildren<TextMesh>(), t => t.GetComponent<DamageNumber>() != null && t.text == ((int)damage).ToString());
        Assert.Equal((int)(fp - damage) + " FP", Stats[target.partyMemberOrder].transform.GetChild(1).GetChild(0).GetComponent<TextMesh>().text);
        // After the swing the turn goes back to the party, with Friendo's menu first.
        Run(4f, () => MenuOpen(Friends[0]));
        Assert.True(MenuOpen(Friends[0]));
        NoErrors();
    }

    // With the front's first slot empty, both enemies behind it act in their order before the party's turn.
    [Fact]
    public void EveryEnemyActsInSlotOrderAroundAnEmptySlot()
    {
        Members();
        Begin(Initiator("Groncho_1", Enemy("Groncho", 30), POS.Front_Middle, Other(Enemy("Bonko", 20), POS.Front_Back)), false);
        // Front_Back fills front slot 2, so slot 0 stays null and the order has to skip it.
        Assert.Null(Controller.enemyTeamFront[0]);
        EnemyEncounterActor groncho = Controller.enemyTeamFront[1], bonko = Controller.enemyTeamFront[2];
        Assert.True(Swings(groncho));
        // Bonko does not start his intro while Groncho is still swinging.
        Assert.False(Holds(bonko.GetComponent<Animator>(), "move_shove_intro"));
        Hit(groncho);
        // Bonko's swing starts only after Groncho's hit, with up to 4 s for his walk.
        Assert.True(Swings(bonko, seconds: 4f));
        Assert.False(Friends.Any(MenuOpen));
        Hit(bonko);
        Run(4f, () => MenuOpen(Friends[0]));
        Assert.True(MenuOpen(Friends[0]));
        NoErrors();
    }

    // An enemy in the back row's second spot, behind a front with empty slots, acts once after the front, then the party.
    [Theory]
    [InlineData(POS.Front_Front)]
    [InlineData(POS.Front_Back)]
    public void AnEnemyInTheSecondBackSpotActsOnceAfterTheFront(POS front)
    {
        Members();
        Begin(Initiator("Groncho_1", Enemy("Groncho", 30), front, Other(Enemy("Bonko", 20), POS.Back_Back)), false);
        // The front slot index is the BATTLE_POSITION value cast to int, and Back_Back is back
        // slot 1.
        EnemyEncounterActor groncho = Controller.enemyTeamFront[(int)front], bonko = Controller.enemyTeamBack[1];
        Assert.True(Swings(groncho));
        Hit(groncho);
        Assert.True(Swings(bonko, seconds: 4f));
        Hit(bonko);
        Run(4f, () => MenuOpen(Friends[0]));
        Assert.True(MenuOpen(Friends[0]));
        NoErrors();
    }

    // Groncho's meter fills: he says his exit line and walks off, Bonko moves up from the back row; the last one befriended
    // ends the battle: the map party is back, the encounter is saved as won, the passer-by speaks and nobody was hurt.
    [Fact]
    public void BefriendingEveryEnemyWinsTheBattle()
    {
        Members();
        // Each enemy has only 10 FP, so in this test one strike from each member befriends both.
        EncounterInitiator groncho = Initiator("Groncho_1", Enemy("Groncho", 10), POS.Front_Middle, Other(Enemy("Bonko", 10), POS.Back_Front));
        Begin(groncho, true);
        EnemyEncounterActor first = Controller.enemyTeamFront[1], bonko = Controller.enemyTeamBack[0];
        Strike(Friends[0]);
        Run(2f, Talking);
        Assert.True(first.GetComponent<NPC>().initiated);
        Assert.Equal("Fine, friends.", first.GetComponent<NPC>().GetDialogue()[0].text);
        ReadAll();
        // Bonko's move up takes time; the wait ends only once he is in front slot 1 and
        // IsReplacing is false.
        Run(4f, () => Controller.enemyTeamFront[1] == bonko && !bonko.IsReplacing());
        Assert.Equal(new[] { bonko }, Controller.GetAllEnemyActors());
        Assert.Equal(EnemyActorSetting.BATTLE_POSITION.Front_Middle, bonko.currentPosition);

        Strike(Friends[1]);
        ReadAll();
        // The wait lasts until the transition UI plays transitionEnd; its ForceEndEncounter event
        // is then fired by hand, and one more frame lets the battle objects go.
        Run(4f, () => Holds(Get<GameObject>(Controller, "encounterTransitionUI").GetComponent<Animator>(), "transitionEnd"));
        Event(Get<GameObject>(Controller, "encounterTransitionUI").GetComponent<EncounterTransition>(), "ForceEndEncounter");
        Host.Step(Game.Frame);
        Assert.Empty(Object.FindObjectsOfType<EncounterActor>());
        Assert.True(Party.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(Player.enabled);
        // A won encounter saves 1 under the initiator's id.
        Assert.Equal(1, ZPlayerPrefs.GetInt("Groncho_1"));
        Assert.True(groncho.postFightNPC.initiated);
        Assert.Equal(groncho.originalMusic, Music());
        // Nobody lost FP, so the flawless achievement is unlocked.
        Assert.Contains(SteamAchievementUnlock.Achievement.FLAWLESS_FRIENDSHIP, SteamAchievementUnlock.unlocked);
        NoErrors();
    }

    // Friendo's FP runs out: white fade, game-over music, the party respawns healed and saved at the checkpoint, the buddy's
    // prompt; its last line's event brings the map music back, the initiator back on the map and frees the player.
    [Fact]
    public void FriendoAtZeroIsGameOverAndTheMapComesBack()
    {
        // Friendo has 10 FP and Groncho hits for 10, so one unblocked hit takes him to 0.
        Members(10, grin: false);
        EncounterInitiator groncho = Groncho(10);
        groncho.playerRespawnPos = new Vector3(-5f, 0.5f, 0f);
        Begin(groncho, false);
        Assert.True(Swings(Controller.enemyTeamFront[1]));
        Hit(Controller.enemyTeamFront[1]);
        Assert.True(GameOverController.isGameOver);
        // The fade is under way once the controller's private gameOverStage is above 0.
        Run(3f, () => Get<int>(GameOver, "gameOverStage") > 0);
        Assert.Equal(Get<AudioClip>(GameOver, "gameOverMusic"), Music());
        Assert.Empty(Object.FindObjectsOfType<EncounterActor>());
        Assert.Equal(new Vector3(-5f, 0.5f, 0f), Player.transform.localPosition);
        // The respawn heals Friendo back to 50 and saves that value.
        Assert.Equal(50, Party.transform.GetChild(0).GetComponent<PartyMember>().GetCurrentHealth());
        Assert.Equal(50, ZPlayerPrefs.GetInt("PartyMemberHealth_0"));
        Run(4f, Talking);
        Assert.Equal("Oof.", GameOver.GetComponent<NPC>().GetDialogue()[0].text);
        // The initiator stays hidden until the prompt's last line is read, then comes back along
        // with the map music.
        Assert.False(groncho.gameObject.activeSelf);
        ReadAll();
        Assert.False(GameOverController.isGameOver);
        Assert.Equal(groncho.originalMusic, Music());
        Assert.True(groncho.gameObject.activeSelf);
        // The player is freed a little after that, within 2 s.
        Run(2f, () => Player.enabled);
        Assert.True(Player.enabled);
        Assert.False(Get<bool>(Player, "isFrozen"));
        NoErrors();
    }

    // A member hit to 0 FP says an exit line and walks off; the battle goes on without them.
    [Fact]
    public void AMemberAtZeroLeavesTheBattle()
    {
        Members(50, 5);
        Begin(Groncho(10), false);
        EnemyEncounterActor groncho = Controller.enemyTeamFront[1];
        FriendlyEncounterActor grin = Friends[1];
        // Grin's 5 FP falls to one unblocked hit, but the attack chooses its own target, so up to
        // 8 rounds run; the two rests pass both members' turns.
        for (int round = 0; round < 8 && grin.GetHealth() > 0; round++)
        {
            Assert.True(Swings(groncho));
            Hit(groncho);
            if (grin.GetHealth() > 0) { Rest(); Rest(); }
        }
        Run(2f, Talking);
        Assert.True(grin.GetComponent<NPC>().initiated);
        // The exit line is one of two, so either one is accepted.
        Assert.Contains(grin.GetComponent<NPC>().GetDialogue()[0].text, new[] { "See you, Ann.", "I need a break." });
        ReadAll();
        Run(5f, () => MenuOpen(Friends[0]));
        Assert.Equal(new[] { "Friendo" }, Friends.Select(f => f.name));
        // Grin's stat box is hidden and 0 is saved for him.
        Assert.False(Stats[1].gameObject.activeSelf);
        Assert.Equal(0, ZPlayerPrefs.GetInt("PartyMemberHealth_1"));
        Assert.True(MenuOpen(Friends[0]));
        NoErrors();
    }

    // M turns one-key mode on and off and saves it; while on, Friendo's move prompt asks his own key (A) and takes it.
    [Fact]
    public void OneKeyModeAsksForTheMembersOwnKey()
    {
        Start();
        // Friendo's basic move is built as a player-choice move, so it shows a key prompt.
        Build(new[] { Friend("Friendo", 50, true, basic: "Friend Punch", basicType: typeof(Move_PlayerChoice)), Friend("Grin", 40) },
            ("Friendo", ID.FRIENDO, 50), ("Grin", ID.GRIN, 40), ("Nobody", ID.NONE, 20));
        // The toggle is added while its object is inactive, so toggleText is set before it wakes;
        // one frame later it shows OFF.
        GameObject settings = Node("OneKeyMode", null, typeof(AudioSource));
        settings.SetActive(false);
        TextMesh state = Text("State", settings.transform);
        Set(settings.AddComponent<OneKeyModeToggle>(), "toggleText", state);
        settings.SetActive(true);
        Host.Step(Game.Frame);
        Assert.Equal("OFF", state.text);
        Tap(KeyCode.M);
        Assert.Equal("ON", state.text);
        Assert.Equal(1, ZPlayerPrefs.GetInt("OneKeyMode"));

        Begin(Groncho(), true);
        FriendlyEncounterActor friendo = Friends[0];
        Run(2f, () => MenuOpen(friendo));
        // The two Space presses lead to Friend Punch's intro.
        Tap(KeyCode.Space);
        Tap(KeyCode.Space);
        Run(3f, () => Holds(friendo.GetComponent<Animator>(), "move_friend punch_intro"));
        // The player event is fired by hand, as the clip's event would fire it, to bring up the
        // prompt.
        Event(friendo.basicAttack, "PerformPlayerEvent");
        GameObject prompt = Get<GameObject>(friendo.basicAttack, "buttonBox");
        Assert.True(prompt.activeSelf);
        // In one-key mode the prompt shows Friendo's own key, A.
        Assert.Equal("A", prompt.GetComponentInChildren<TextMesh>().text);
        Tap(KeyCode.A);
        Assert.False(prompt.activeSelf);
        Assert.True(Holds(friendo.GetComponent<Animator>(), "move_friend punch_succeed"));
        Event(friendo.basicAttack, "PerformDamage_PlayerChoice");
        Assert.True(Controller.enemyTeamFront[1].GetHealth() >= 10f);

        // Pressing M again turns the mode off and saves 0.
        Tap(KeyCode.M);
        Assert.Equal("OFF", state.text);
        Assert.Equal(0, ZPlayerPrefs.GetInt("OneKeyMode"));
        NoErrors();
    }
}
