using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using ID = FriendlyEncounterActorInfo.CharacterID;
using POS = EnemyActorSetting.BATTLE_POSITION;
using MOD = Modifier.MODIFIER;
using ITEM = EquipmentManager.EquipmentList;

/// <summary>
/// Each test builds its own scene through EncounterScene, so no state is carried between tests.
/// </summary>
public class EncounterModifierTests
{
    // Friendo and Grin with what they hold and Grin's FP, as a save left them.
    static void Members(ITEM friendoItem, ITEM grinItem, int grinFP = 40)
    {
        Start();
        ZPlayerPrefs.SetString("Player_Name", "Ann");
        // Index 1 is Grin's slot. The default of 40 equals his prefab's FP, while 20 leaves room
        // for heals to show.
        ZPlayerPrefs.SetInt("PartyMemberHealth_1", grinFP);
        // ITEM.None writes no key at all, so that member's save holds no equipment. Index 0 is
        // Friendo and 1 is Grin.
        if (friendoItem != ITEM.None) ZPlayerPrefs.SetString("PartyMemberEquip0", EquipmentManager.GetEquipmentName(friendoItem));
        if (grinItem != ITEM.None) ZPlayerPrefs.SetString("PartyMemberEquip1", EquipmentManager.GetEquipmentName(grinItem));
        // The third party slot is filled with an ID.NONE entry, so only two members join the
        // battle.
        Build(new[] { Friend("Friendo", 50, true), Friend("Grin", 40) }, ("Friendo", ID.FRIENDO, 50), ("Grin", ID.GRIN, 40), ("Nobody", ID.NONE, 20));
    }

    static NPC Narrator { get { return Controller.GetComponent<NPC>(); } }

    static Modifier Applied(EncounterActor actor, MOD mod) { return actor.GetComponent<ModifierController>().appliedModifiers.FirstOrDefault(m => m.modifier == mod); }

    // The modifier whose icon shows over the actor, if any.
    static MOD? Icon(Component actor)
    {
        ModifierIcon icon = actor.GetComponent<ModifierController>().iconViewer;
        // A null sprite means no icon is showing. The shown modifier is then read from the icon's
        // private "mType" field.
        return icon.GetComponent<SpriteRenderer>().sprite == null ? (MOD?)null : Get<MOD>(icon, "mType");
    }

    // Grin's umbrella gives him GOOD VIBES: the narrator shows its icon and says so before the first turn; each turn he ends heals 10;
    // Tab held shows his icons in turn; when its turns are over the narrator says it has gone.
    [Fact]
    public void GoodVibesAreToldHealEachTurnAndWearOff()
    {
        Members(ITEM.None, ITEM.Umbrella, 20);
        Begin(Initiator("Groncho_1", Enemy("Groncho", 90, 0), POS.Front_Middle), true);
        FriendlyEncounterActor grin = Friends[1];
        Run(1f, Talking);
        // The lines must come in this order. The SHOW ICON and HIDE ICON entries are the texts of
        // the lines that run the icon events.
        Assert.Equal(new[] { "SHOW ICON", "GRIN is feeling some GOOD VIBES right now!", "They will heal for a few turns.", "HIDE ICON" },
            Narrator.GetDialogue().Select(m => m.text));
        Skip();
        Assert.Equal(MOD.Good_Vibes, Icon(grin));
        ReadAll();
        Assert.Null(Icon(grin));

        Rest();
        // A second modifier is applied so that holding Tab has two icons to cycle through.
        grin.GetComponent<ModifierController>().ApplyModifier(MOD.Insecure);
        Run(4f, Talking);
        ReadAll();
        Run(4f, () => MenuOpen(grin));
        Host.Press(KeyCode.Tab);
        Host.Step(Game.Frame);
        // The first icon shows within one frame of Tab going down.
        Assert.Equal(MOD.Good_Vibes, Icon(grin));
        Run(0.6f);
        // Within 0.6 s of holding, the icon moves on to the next modifier.
        Assert.Equal(MOD.Insecure, Icon(grin));
        Host.Release(KeyCode.Tab);
        Host.Step(Game.Frame);
        // Releasing Tab hides the icon again within a frame.
        Assert.Null(Icon(grin));

        Rest();
        Assert.Equal(25f, grin.GetHealth());
        Run(2f, () => grin.GetHealth() > 25f);
        // The end of Grin's turn heals 10: 25 to 35.
        Assert.Equal(35f, grin.GetHealth());
        // Good_Vibes lasts 3 turns in EncounterScene.Modifiers, so one ended turn leaves 2.
        Assert.Equal(2, Applied(grin, MOD.Good_Vibes).GetCurrentCooldown());
        // Groncho deals 0, so these hits change no FP. Each round is an enemy hit, then a rest for
        // Friendo and one for Grin, which spends the last 2 turns.
        for (int round = 0; round < 2; round++)
        {
            Assert.True(Swings(Controller.enemyTeamFront[1]));
            Hit(Controller.enemyTeamFront[1]);
            Rest();
            Rest();
        }
        Run(2f, () => Applied(grin, MOD.Good_Vibes) == null);
        Assert.Null(Applied(grin, MOD.Good_Vibes));
        Assert.Contains("GRIN is no longer feeling GOOD VIBES!", Narrator.GetDialogue().Select(m => m.text));
        NoErrors();
    }

    // Friendo and Grin both hold an umbrella: each one's GOOD VIBES count their own turns.
    [Fact]
    public void TwoMembersCountTheirOwnModifierTurns()
    {
        Members(ITEM.Umbrella, ITEM.Umbrella);
        Begin(Initiator("Groncho_1", Enemy("Groncho", 90, 0), POS.Front_Middle), true);
        ReadAll();
        Rest();
        ReadAll();
        Rest();
        Run(3f, () => Controller.currentTeam == EncounterController.ATTACKING_TEAM.ENEMY);
        // Both counts sit at 2, which is 3 minus one. A turn is counted once for its own member,
        // not once for each member's end.
        Assert.Equal(new[] { 2, 2 }, Friends.Select(f => Applied(f, MOD.Good_Vibes).GetCurrentCooldown()));
        NoErrors();
    }

    // AWKWARD SILENCE skips Grin's turn: his turn ends once, his GOOD VIBES heal once and count one turn.
    [Fact]
    public void AwkwardSilenceSkipsATurnThatEndsOnce()
    {
        Members(ITEM.None, ITEM.Umbrella, 20);
        Begin(Initiator("Groncho_1", Enemy("Groncho", 90, 0), POS.Front_Middle), true);
        ReadAll();
        Rest();
        // The modifier is applied after Friendo has rested and before Grin's turn begins.
        Friends[1].GetComponent<ModifierController>().ApplyModifier(MOD.Awkward_Silence);
        Run(3f, () => Controller.currentTeam == EncounterController.ATTACKING_TEAM.ENEMY);
        ReadAll();
        Assert.False(MenuOpen(Friends[1]));
        // Only the GOOD VIBES heal happened: 20 + 10 = 30. Grin took no rest because his menu
        // never opened.
        Assert.Equal(30f, Friends[1].GetHealth());
        Assert.Equal(2, Applied(Friends[1], MOD.Good_Vibes).GetCurrentCooldown());
        // Awkward_Silence lasts 2 turns, and the skipped turn counts as one, leaving 1.
        Assert.Equal(1, Applied(Friends[1], MOD.Awkward_Silence).GetCurrentCooldown());
        Assert.True(Swings(Controller.enemyTeamFront[1]));
        NoErrors();
    }

    // INSECURE takes half as much again, MUSCLE MEMORY half (Kudos on the target changes nothing).
    [Theory]
    [InlineData(MOD.Kudos, 10f)]
    [InlineData(MOD.Insecure, 15f)]
    [InlineData(MOD.Muscle_Memory, 5f)]
    public void ModifiersOnTheTargetChangeTheDamageTaken(MOD mod, float damage)
    {
        Members(ITEM.None, ITEM.None);
        // Groncho hits for 10 and moves first (playerFirst false).
        Begin(Initiator("Groncho_1", Enemy("Groncho", 90, 10), POS.Front_Middle), false);
        // The modifier goes on both members, so it applies whichever one Groncho targets.
        foreach (FriendlyEncounterActor f in Friends) f.GetComponent<ModifierController>().ApplyModifier(mod);
        Run(2f, Talking);
        ReadAll();
        Assert.True(Swings(Controller.enemyTeamFront[1]));
        Hit(Controller.enemyTeamFront[1]);
        // The party starts at 50 + 40 = 90 FP. A hit of 10 becomes 15 with INSECURE (×1.5) and 5
        // with MUSCLE MEMORY (×0.5).
        Assert.Equal(damage, 90f - Friends.Sum(f => f.GetHealth()));
        NoErrors();
    }

    // A STINKY member's rest hurts instead of healing.
    [Fact]
    public void AStinkyMembersRestHurts()
    {
        Members(ITEM.None, ITEM.SpoiledBreakfast);
        Begin(Initiator("Groncho_1", Enemy("Groncho", 90, 0), POS.Front_Middle), true);
        ReadAll();
        Rest();
        ReadAll();
        Rest();
        // Grin's saved FP is the default 40, so his rest costs 5: 40 to 35.
        Assert.Equal(35f, Friends[1].GetHealth());
        NoErrors();
    }

    // An enemy with GOOD VIBES heals at the end of its move: its friendship meter goes down, the number shows at its centre.
    [Fact]
    public void AnEnemysHealLowersItsMeter()
    {
        Members(ITEM.None, ITEM.ExtremelyNiceLetter);
        Begin(Initiator("Groncho_1", Enemy("Groncho", 90, 0), POS.Front_Middle), false);
        EnemyEncounterActor groncho = Controller.enemyTeamFront[1];
        // With this save, Groncho's meter starts at 12 rather than 0.
        Assert.Equal(12f, groncho.GetHealth());
        groncho.GetComponent<ModifierController>().ApplyModifier(MOD.Good_Vibes);
        Run(2f, Talking);
        ReadAll();
        Assert.True(Swings(groncho));
        Hit(groncho);
        Run(3f, () => groncho.GetHealth() < 12f);
        // The heal of 10 lowers the meter: 12 to 2.
        Assert.Equal(2f, groncho.GetHealth());
        HealVisual heal = groncho.GetComponentInChildren<HealVisual>();
        Assert.Equal("10", heal.transform.GetChild(0).GetComponent<TextMesh>().text);
        // The heal number sits at the actor's centre, within 0.001.
        Assert.True(Vector3.Distance(groncho.CenterPosition(), heal.transform.position) < 0.001f);
        NoErrors();
    }

    // A character's lines show a modifier's icon over someone, then hide it.
    [Fact]
    public void LinesShowAndHideABuffIcon()
    {
        Members(ITEM.None, ITEM.None);
        // A bare object holds the icon, outside any battle, to show that the event needs only a
        // ModifierController and its iconViewer.
        GameObject dummy = Node("Dummy", null, typeof(SpriteRenderer));
        ModifierController icons = dummy.AddComponent<ModifierController>();
        icons.iconViewer = Node("ModifierIcon", dummy.transform, typeof(SpriteRenderer)).AddComponent<ModifierIcon>();
        NPC talker = Speaker(Node("Talker", null));
        talker.ReplaceDialouge(new List<NPCMessage>
        {
            Line("Look."),
            Line("", On<Event_ShowBuffIcon>(talker.gameObject, ("show", true), ("src", icons), ("mod", ModifierList.FetchBuff(MOD.Kudos)))),
            Line("KUDOS!"),
            Line("", On<Event_ShowBuffIcon>(talker.gameObject, ("show", false), ("src", icons))),
        });
        // This frame runs the new components' Awake and Start before the dialogue begins.
        Host.Step(Game.Frame);
        talker.InitiateDialouge();
        // Up to 40 lines are skipped until the show event has run.
        for (int i = 0; i < 40 && Icon(icons) == null; i++) Skip();
        Assert.Equal(MOD.Kudos, Icon(icons));
        ReadAll();
        Assert.Null(Icon(icons));
        NoErrors();
    }
}
