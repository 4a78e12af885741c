using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static PartyScene;

// Job 4's WaitForEquip, in the 2.5D party scene: the dialogue waits on its line till the player equips a member in the party menu.
public class DialogueEquipTests
{
    [Fact]
    public void WaitForEquipHoldsTheLineTillAMemberIsEquippedThenNamesTheItem()
    {
        // Grin is member 1, with a saved equipment list for the menu to offer.
        Load(() =>
        {
            ZPlayerPrefs.SetInt("PartyMember1", (int)FriendlyEncounterActorInfo.CharacterID.GRIN);
            ZPlayerPrefs.SetString("PartyEquipment", "23,14");
        });
        GameObject coach = new GameObject("Coach");
        // The wait is tied to the equipment editor on page 2 of the party menu.
        Event_WaitForEquip wait = Event<Event_WaitForEquip>(coach, "equipmentMenu", Page(2).GetComponent<PartyMenu_EquipmentEdit>());
        // The "Event [Equip]" line carries the wait. The later [ITEM] is replaced by the equipped
        // item's name in capitals, so it reads "A GLASS OF WATER? Nice."
        NPC npc = Talker(coach, Box("MessageBox", coach.transform), Message("Gear up!"), Message("Event [Equip]", wait),
            Message("Equip something from the menu."), Message("Ooh."), Message("A [ITEM]? Nice."));
        Host.Step(Game.Frame);
        // Spoken to the player standing free (its paging keys talk to what it faces, so away from Bean), who can open the menu.
        Player2_5D.player.transform.position = new Vector3(1.5f, 0f, 0f);
        npc.InitiateDialouge();
        MessageBox box = npc.GetNPCMessageBox();

        Assert.Equal("Gear up!", Say(box));
        Assert.Equal("Equip something from the menu.", Line(box));
        Choose(1, 0);
        Game.Run(0.5f);
        // After half a second the box is still on message 2, because the line is held until
        // something is equipped.
        Assert.Equal(2, box.currentMessage);
        Key(KeyCode.Return);
        Assert.Equal(EquipmentManager.EquipmentList.GlassOfWater, Member(1).GetCurrentEquipment());
        // Equipping moves the dialogue on to message 3.
        Assert.Equal(3, box.currentMessage);
        // Three Tabs back all the way out of the menu. The talk only goes on after that.
        for (int i = 0; i < 3; i++) Key(KeyCode.Tab);
        Assert.False(Menu.activeSelf);
        Assert.Equal("Ooh.", Say(box));
        Assert.Equal("A GLASS OF WATER? Nice.", Say(box));
        Assert.False(box.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
