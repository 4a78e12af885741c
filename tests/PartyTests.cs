using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static PartyScene;

public class PartyTests
{
    static void Party(FriendlyEncounterActorInfo.CharacterID first, FriendlyEncounterActorInfo.CharacterID second = FriendlyEncounterActorInfo.CharacterID.NONE)
    {
        ZPlayerPrefs.SetInt("PartyMember1", (int)first);
        if (second != FriendlyEncounterActorInfo.CharacterID.NONE) ZPlayerPrefs.SetInt("PartyMember2", (int)second);
    }

    static string[] Names() { return PartyManager.manager.transform.Cast<Transform>().Select(t => t.name).ToArray(); }

    [Fact]
    public void TheSavedPartyStandsWhereItWasLeftAndIsSavedOnQuit()
    {
        Load(() =>
        {
            Party(FriendlyEncounterActorInfo.CharacterID.GRIN, FriendlyEncounterActorInfo.CharacterID.FRANCE);
            ZPlayerPrefs.SetString("PlayerPosition", "1/0/2");
            ZPlayerPrefs.SetString("PartyMember1_Pos", "0.5/0/2");
            ZPlayerPrefs.SetString("PartyMember2_Pos", "0/0/2");
            ZPlayerPrefs.SetString("PartyEquipment", "23,31");
            ZPlayerPrefs.SetInt("Compliments", 2);
        });

        Assert.Equal(new[] { "Friendo", "Grin", "France" }, Names());
        Assert.Equal(new Vector3(1f, 0f, 2f), Member(0).transform.localPosition);
        Assert.Equal(new Vector3(0.5f, 0f, 2f), Member(1).transform.localPosition);
        Assert.Equal(new List<EquipmentManager.EquipmentList> { EquipmentManager.EquipmentList.GlassOfWater, EquipmentManager.EquipmentList.ACoolHat }, PartyManager.GetPartyEquipment());
        Assert.Equal(2, PartyManager.manager.GetComplimentCount());

        // Quit from the pause menu: the buddy says bye, then the party is saved
        ZPlayerPrefs.DeleteAll();
        Key(KeyCode.Escape);
        Key(KeyCode.S);
        Key(KeyCode.Return);
        Key(KeyCode.Return);
        Assert.Equal("Bye, Ann!", Say(BuddyBox));
        Assert.True(Host.HasQuit);
        Assert.Equal("1/0/2", ZPlayerPrefs.GetString("PlayerPosition"));
        Assert.Equal("0.5/0/2", ZPlayerPrefs.GetString("PartyMember1_Pos"));
        Assert.Equal((int)FriendlyEncounterActorInfo.CharacterID.FRANCE, ZPlayerPrefs.GetInt("PartyMember2"));
        Assert.Equal("23,31", ZPlayerPrefs.GetString("PartyEquipment"));
        Assert.Equal(50, ZPlayerPrefs.GetInt("PartyMemberHealth_1"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ACharacterJoinsTheNextFreeSlotAndGivesItsItem()
    {
        Load(() => Party(FriendlyEncounterActorInfo.CharacterID.GRIN));
        NPC bean = World("Bean");

        Key(KeyCode.E);
        Assert.Equal("Can I join your party?", Say(bean.GetNPCMessageBox()));
        Answer("yes");
        Assert.Equal("Let's go!", Say(bean.GetNPCMessageBox()));
        Assert.False(bean.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal("CAN OF PEARS added to inventory", Say(ItemBox));

        Assert.Equal(new[] { "Friendo", "Grin", "Bean" }, Names());
        Assert.True(Member(2).gameObject.activeSelf);
        Assert.Equal((int)FriendlyEncounterActorInfo.CharacterID.BEAN, ZPlayerPrefs.GetInt("PartyMember2"));
        Assert.Contains(EquipmentManager.EquipmentList.CanOfPears, PartyManager.GetPartyEquipment());
        Assert.False(bean.initiated);
        Assert.False(Player2_5D.player.Frozen());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void InAFullPartyTheNamedMemberIsSwappedOutAndGoesBack()
    {
        Load(() => Party(FriendlyEncounterActorInfo.CharacterID.GRIN, FriendlyEncounterActorInfo.CharacterID.FRANCE));
        NPC bean = World("Bean");
        MessageBox box = bean.GetNPCMessageBox();
        Assert.False(World("France").GetComponent<SpriteRenderer>().enabled);
        Assert.False(World("Grin").GetComponent<BoxCollider>().enabled);

        Key(KeyCode.E);
        Say(box);
        Assert.Equal("Although, it looks like your party is already full.", Say(box));
        Assert.Equal("Would you like to swap someone out?", Say(box));
        Answer("yes");
        Assert.Equal("Should I change spots with GRIN or FRANCE?", Say(box));
        Answer("bob");
        Assert.Equal("Oh, sorry I don't think that's an option.", Say(box));
        Assert.Equal("Should I change spots with GRIN or FRANCE?", Say(box));
        Answer("france!");
        Assert.Equal("Let's go!", Say(box));
        Assert.Equal("CAN OF PEARS added to inventory", Say(ItemBox));

        Assert.Equal(new[] { "Friendo", "Grin", "Bean" }, Names());
        Assert.True(World("France").GetComponent<SpriteRenderer>().enabled);
        Assert.True(World("France").GetComponent<BoxCollider>().enabled);
        Assert.Equal((int)FriendlyEncounterActorInfo.CharacterID.BEAN, ZPlayerPrefs.GetInt("PartyMember2"));
        Assert.Empty(Host.Errors);
    }
}
