/*
 * Three scenario tests drive the battle scene's dialogue: each builds the party through Members,
 * places Groncho with an initiator and asserts what the narrator or a map speaker says and does.
 * Narrator chains run before the turn they name, and dialogue events change turn order, defense
 * locking, slash state and encounter start. Each test ends with NoErrors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using ID = FriendlyEncounterActorInfo.CharacterID;
using POS = EnemyActorSetting.BATTLE_POSITION;
using TURN = NarratorEvent.TurnEvent;

public class EncounterNarratorTests
{
    /// <summary>
    /// Writes the save the scene loads (name, move type, Friendo's health), then builds Friendo and
    /// Grin prefabs; with grin false the second party slot is an ID.NONE entry, so Grin does not
    /// join.
    /// </summary>
    static void Members(int friendoFP = 50, bool grin = true)
    {
        Start();
        ZPlayerPrefs.SetString("Player_Name", "Ann");
        ZPlayerPrefs.SetString("Player_MoveType", "mage");
        ZPlayerPrefs.SetInt("PartyMemberHealth_0", friendoFP);
        Build(new[] { Friend("Friendo", 50, true), Friend("Grin", 40) },
            ("Friendo", ID.FRIENDO, 50), grin ? ("Grin", ID.GRIN, 40) : ("Nobody", ID.NONE, 20), ("Nobody", ID.NONE, 20));
    }

    /// <summary>
    /// The narrator is the NPC that Build puts on the controller's own object.
    /// </summary>
    static NPC Narrator { get { return Controller.GetComponent<NPC>(); } }

    // Groncho's tutorial: a chain before the party's first turn hands the turn to Grin and keeps DEFENSE unlocked; the chain
    // before the enemies' first turn names the move that fits the player's type.
    [Fact]
    public void ChainsPlayBeforeTheirTurnsAndTheirEventsKeepTheirSettings()
    {
        Members();
        EncounterInitiator groncho = Initiator("Groncho_1", Enemy("Groncho", 30), POS.Front_Middle);
        GameObject g = groncho.gameObject;
        // The On arguments are evaluated before Narration runs, so those event components get
        // their fields set while g is inactive and wake only when Narration reactivates it.
        g.SetActive(false);
        Narration(groncho,
            Before(TURN.FriendlyTurn, 0, Line("First, a word."),
                Line("", On<Event_SetBattleTurnNumber>(g, ("newTurnNumber", 1), ("attackTeam", EncounterController.ATTACKING_TEAM.FRIENDLY))),
                Line("", On<Event_LockDefense>(g, ("myType", System.Enum.Parse(typeof(Event_LockDefense).GetNestedType("type", System.Reflection.BindingFlags.NonPublic), "UNLOCK")))),
                Line("Go on.")),
            Before(TURN.EnemyTurn, 0, Line("1"), Line("2"), Line("3"), Line("4"), Line("MOVE"), Line("WHAT IT DOES")));
        g.AddComponent<GronchoMoveDialogue>();
        g.SetActive(true);
        // With playerFirst true the friendly-turn chain plays first.
        Begin(groncho, true);
        Run(1f, Talking);
        Assert.Equal("First, a word.", Narrator.GetDialogue()[0].text);
        // No member's menu opens while the narrator is still talking.
        Assert.False(Friends.Any(MenuOpen));
        ReadAll();
        Run(3f, () => Friends.Any(MenuOpen));
        // The event set turn number 1 for the friendly team, so Grin at index 1 opens its menu
        // instead of Friendo at index 0.
        Assert.True(MenuOpen(Friends[1]));
        Assert.False(MenuOpen(Friends[0]));
        Assert.False(Get<bool>(Controller, "defenseLocked"));

        // Resting ends Grin's turn, which brings the enemy turn and its chain.
        Rest();
        Run(3f, Talking);
        // Index 4 held "MOVE"; the expected line names the move for the "mage" type written by
        // Members.
        Assert.Equal("I thought FRIENDSHIP FLURRY would fit you since you're smart and calculated.", Narrator.GetDialogue()[4].text);
        ReadAll(30f);
        // Front_Middle places Groncho at index 1 of the front row.
        Assert.True(Swings(Controller.enemyTeamFront[1]));
        Assert.Equal(EncounterController.ENCOUNTER_MODE.DEFENSE, EncounterController.encounterMode);
        NoErrors();
    }

    // After a game over the initiator still holds its chains: the retry plays them again.
    [Fact]
    public void ChainsPlayAgainWhenTheBattleIsRetriedAfterAGameOver()
    {
        // Saved health 10 against a Shove of baseDamage 10 means one Hit is expected to bring the
        // game over waited for below.
        Members(10, grin: false);
        EncounterInitiator groncho = Initiator("Groncho_1", Enemy("Groncho", 30, 10), POS.Front_Middle);
        Narration(groncho, Before(TURN.EnemyTurn, 0, Line("Watch out.")));
        Begin(groncho, false);
        Run(1f, Talking);
        Assert.Equal("Watch out.", Narrator.GetDialogue()[0].text);
        ReadAll();
        Assert.True(Swings(Controller.enemyTeamFront[1]));
        Hit(Controller.enemyTeamFront[1]);
        Run(8f, () => GameOver.GetComponent<NPC>().initiated);
        // The prompt's last line runs GameOver as its event; the test then waits for the player to
        // be enabled again.
        ReadAll();
        Run(2f, () => Player.enabled);

        // The same initiator is reused, so its chain must still be attached.
        Begin(groncho, false);
        Run(1f, Talking);
        Assert.True(Narrator.initiated);
        Assert.Equal("Watch out.", Narrator.GetDialogue()[0].text);
        NoErrors();
    }

    // A map character's lines: one unlocks and swings the player's slash, the dialogue goes on, the last starts the battle.
    [Fact]
    public void LinesSlashAndStartABattle()
    {
        Members();
        EncounterInitiator groncho = Initiator("Groncho_1", Enemy("Groncho", 30), POS.Front_Middle);
        GameObject slash = Node("Slash", Player.transform, typeof(Animator), typeof(AudioSource));
        SlashController slasher = slash.AddComponent<SlashController>();
        // Locked at first, so the later false shows the event unlocked it.
        slasher.lockSlash = true;
        NPC talker = Speaker(Node("Talker", null));
        talker.ReplaceDialouge(new List<NPCMessage>
        {
            Line("Watch this."),
            Line("", On<Event_EnableSlash>(talker.gameObject, ("performSlash", true), ("unlockSlash", true), ("targetSlasher", slasher))),
            Line("Now fight me!"),
            Line("", On<Event_InitiateEncounter>(talker.gameObject, ("initiator", groncho), ("playerFirst", true))),
        });
        // One frame lets the new talker and its box wake before dialogue starts.
        Host.Step(Game.Frame);
        talker.InitiateDialouge();
        ReadAll();
        Assert.True(Holds(slash.GetComponent<Animator>(), "slash_down"));
        Assert.True(SlashController.overrideSlash);
        Assert.False(slasher.lockSlash);
        Assert.True(Holds(Get<GameObject>(Controller, "encounterTransitionUI").GetComponent<Animator>(), "transition"));
        Assert.Equal("Groncho", Controller.enemyTeamFront[1].name);
        Assert.Equal(EncounterController.ATTACKING_TEAM.FRIENDLY, Controller.currentTeam);
        NoErrors();
    }
}
