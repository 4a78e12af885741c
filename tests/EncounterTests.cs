using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EncounterScene;
using ID = FriendlyEncounterActorInfo.CharacterID;
using POS = EnemyActorSetting.BATTLE_POSITION;

public class EncounterTests
{
    // Friendo and Grin on the map, as a save left them; Ann is the player's name.
    static void Members(int friendoFP = 50, int grinFP = 40, EquipmentManager.EquipmentList grinItem = EquipmentManager.EquipmentList.None)
    {
        Start();
        ZPlayerPrefs.SetString("Player_Name", "Ann");
        ZPlayerPrefs.SetInt("PartyMemberHealth_0", friendoFP);
        ZPlayerPrefs.SetInt("PartyMemberHealth_1", grinFP);
        if (grinItem != EquipmentManager.EquipmentList.None) ZPlayerPrefs.SetString("PartyMemberEquip1", EquipmentManager.GetEquipmentName(grinItem));
        Build(new[] { Friend("Friendo", 50, true), Friend("Grin", 40) }, ("Friendo", ID.FRIENDO, 50), ("Grin", ID.GRIN, 40));
    }

    [Fact]
    public void ATouchSetsUpTheBattleAndAfterTheTransitionTheFirstMemberTakesATurn()
    {
        Members(50, 33, EquipmentManager.EquipmentList.ExtremelyNiceLetter);
        EncounterInitiator groncho = Initiator("Groncho_1", Enemy("Groncho", 30), POS.Front_Middle, Other(Enemy("Bonko", 20), POS.Back_Front));
        Begin(groncho, true);
        Assert.Equal(new[] { "Friendo", "Grin" }, Friends.Select(f => f.name));
        Assert.Equal("Groncho", Controller.enemyTeamFront[1].name);
        Assert.Equal("Bonko", Controller.enemyTeamBack[0].name);
        Assert.False(groncho.gameObject.activeSelf);
        Assert.Equal(groncho.battleMusic, Music());
        Assert.Equal(new[] { "ANN", "GRIN" }, Stats.Take(2).Select(s => s.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text));
        Assert.Equal(new[] { "50 FP", "33 FP" }, Stats.Take(2).Select(s => s.transform.GetChild(1).GetChild(0).GetComponent<TextMesh>().text));

        // The letter Grin holds is read out and gives every enemy 12 before the first turn.
        Assert.True(Talking());
        Assert.Equal(new[] { 12f, 12f }, Controller.GetAllEnemyActors().Select(e => e.GetHealth()));
        Assert.Equal(EquipmentManager.EquipmentList.None, Party.transform.GetChild(1).GetComponent<PartyMember>().GetCurrentEquipment());
        Assert.False(MenuOpen(Friends[0]));
        ReadAll();
        Run(1f, () => MenuOpen(Friends[0]));
        Assert.Equal("ANN'S TURN", MenuText(Friends[0], 3));
        NoErrors();
    }
}
