/*
 * Drives the party through scripted play: each test seeds saved preferences in the Load callback,
 * lets the scene start, then presses keys, answers prompts or runs time. It then checks the
 * party's children, positions, saved preferences and spoken text. Load, Member, Key, Say, Answer,
 * World and the other bare helpers come from the statically imported PartyScene, and every test
 * ends by asserting the host logged no errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static PartyScene;

public class PartyTests
{
    /// <summary>
    /// Slot 1 is always written; slot 2 only when a second character is given, so a one-member
    /// party leaves PartyMember2 unset for a joiner.
    /// </summary>
    static void Party(FriendlyEncounterActorInfo.CharacterID first, FriendlyEncounterActorInfo.CharacterID second = FriendlyEncounterActorInfo.CharacterID.NONE)
    {
        ZPlayerPrefs.SetInt("PartyMember1", (int)first);
        if (second != FriendlyEncounterActorInfo.CharacterID.NONE) ZPlayerPrefs.SetInt("PartyMember2", (int)second);
    }

    /// <summary>
    /// Names of PartyManager's direct children in sibling order: the player first, then slot 1 and
    /// slot 2.
    /// </summary>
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
        // Positions are saved as x/y/z strings, so "1/0/2" places the player at (1, 0, 2).
        Assert.Equal(new Vector3(1f, 0f, 2f), Member(0).transform.localPosition);
        Assert.Equal(new Vector3(0.5f, 0f, 2f), Member(1).transform.localPosition);
        Assert.Equal(new List<EquipmentManager.EquipmentList> { EquipmentManager.EquipmentList.GlassOfWater, EquipmentManager.EquipmentList.ACoolHat }, PartyManager.GetPartyEquipment());
        Assert.Equal(2, PartyManager.manager.GetComplimentCount());

        // Quit from the pause menu: the buddy says bye, then the party is saved
        ZPlayerPrefs.DeleteAll();
        // Preferences were cleared just above, so every value read back below must have been
        // written by the quit itself.
        Key(KeyCode.Escape);
        Key(KeyCode.S);
        // Rows 1 and 2 of the first menu page; a leading '>' marks the selected row, so S has
        // moved the cursor from Resume to Quit.
        Assert.Equal(new[] { " Resume", ">Quit" }, new[] { 1, 2 }.Select(i => Text(Pause.transform.GetChild(0).GetChild(0).GetChild(i))));
        Key(KeyCode.Return);
        // The first Return opens the confirmation page (child 1) with Yes selected; the second
        // Return confirms.
        Assert.Equal(">Yes", Text(Pause.transform.GetChild(0).GetChild(1).GetChild(1)));
        Key(KeyCode.Return);
        Assert.Equal("Bye, Ann!", Say(BuddyBox));
        Assert.True(Host.HasQuit);
        Assert.Equal("1/0/2", ZPlayerPrefs.GetString("PlayerPosition"));
        Assert.Equal("0.5/0/2", ZPlayerPrefs.GetString("PartyMember1_Pos"));
        Assert.Equal((int)FriendlyEncounterActorInfo.CharacterID.FRANCE, ZPlayerPrefs.GetInt("PartyMember2"));
        Assert.Equal("23,31", ZPlayerPrefs.GetString("PartyEquipment"));
        // Setup never set slot 1's health, yet quitting writes it, so health is saved alongside
        // positions.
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
        // On joining, Bean's world sprite is hidden, its item is announced, and a party child
        // named Bean fills the free slot 2.
        Assert.False(bean.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal("CAN OF PEARS added to inventory", Say(ItemBox));

        Assert.Equal(new[] { "Friendo", "Grin", "Bean" }, Names());
        Assert.True(Member(2).gameObject.activeSelf);
        SplitGlitch glitch = bean.GetComponent<Event_JoinParty>().splitGlitcher;
        Assert.False(glitch.gameObject.activeSelf);
        Assert.Equal(new Vector3(-1.2f, 0f, 0f), glitch.transform.position);
        Assert.Equal((int)FriendlyEncounterActorInfo.CharacterID.BEAN, ZPlayerPrefs.GetInt("PartyMember2"));
        Assert.Contains(EquipmentManager.EquipmentList.CanOfPears, PartyManager.GetPartyEquipment());
        // The conversation has ended and the player is unfrozen, so play goes on with no further
        // key.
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
        // Members already in the party have their world NPCs hidden before any swap.
        Assert.False(World("France").GetComponent<SpriteRenderer>().enabled);
        Assert.False(World("Grin").GetComponent<BoxCollider>().enabled);

        Key(KeyCode.E);
        Say(box);
        Assert.Equal("Although, it looks like your party is already full.", Say(box));
        Assert.Equal("Would you like to swap someone out?", Say(box));
        Answer("yes");
        Assert.Equal("Should I change spots with GRIN or FRANCE?", Say(box));
        // An answer naming no member gets an apology and the question again; a name is accepted in
        // lower case with trailing punctuation.
        Answer("bob");
        Assert.Equal("Oh, sorry I don't think that's an option.", Say(box));
        Assert.Equal("Should I change spots with GRIN or FRANCE?", Say(box));
        Answer("france!");
        Assert.Equal("Let's go!", Say(box));
        Assert.Equal("CAN OF PEARS added to inventory", Say(ItemBox));

        Assert.Equal(new[] { "Friendo", "Grin", "Bean" }, Names());
        // The swapped-out France comes back to the world with sprite and collider enabled, and
        // Bean takes its slot.
        Assert.True(World("France").GetComponent<SpriteRenderer>().enabled);
        Assert.True(World("France").GetComponent<BoxCollider>().enabled);
        Assert.Equal((int)FriendlyEncounterActorInfo.CharacterID.BEAN, ZPlayerPrefs.GetInt("PartyMember2"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MembersLoadTheirGearAndFriendshipPoints()
    {
        Load(() =>
        {
            Party(FriendlyEncounterActorInfo.CharacterID.GRIN, FriendlyEncounterActorInfo.CharacterID.FRANCE);
            ZPlayerPrefs.SetString("PartyMemberEquip1", "Glass of Water");
            ZPlayerPrefs.SetString("PartyMemberEquip2", "Dead Gwandma");
            ZPlayerPrefs.SetInt("PartyMemberHealth_0", 0);
            ZPlayerPrefs.SetInt("PartyMemberHealth_1", 0);
            ZPlayerPrefs.SetInt("PartyMemberHealth_2", 50);
        });

        Assert.Equal(EquipmentManager.EquipmentList.GlassOfWater, Member(1).GetCurrentEquipment());
        Assert.Equal(new[] { 30, 60, 80 }, new[] { 0, 1, 2 }.Select(i => Member(i).GetMaxHealth()));
        // A saved health of 0 does not load as 0: member 0 comes up at its maximum of 30 and
        // member 1 at 20 of 60, while slot 2's saved 50 stays 50.
        Assert.Equal(new[] { 30, 20, 50 }, new[] { 0, 1, 2 }.Select(i => Member(i).GetCurrentHealth()));
        // Slot 1 at 20 of 60 shows Hurt; the other two show Healthy.
        Assert.Equal(new[] { Healthy, Hurt, Healthy }, new[] { 0, 1, 2 }.Select(i => Member(i).GetPortrait()));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DialogueEventsHealHideCheckAndTakeTheParty()
    {
        Load(() =>
        {
            Party(FriendlyEncounterActorInfo.CharacterID.GRIN, FriendlyEncounterActorInfo.CharacterID.FRANCE);
            ZPlayerPrefs.SetInt("PartyMemberHealth_1", 10);
            ZPlayerPrefs.SetInt("PartyMemberHealth_2", 5);
            ZPlayerPrefs.SetString("PartyMemberEquip1", "A Cool Hat");
            ZPlayerPrefs.SetString("PartyEquipment", "23");
            ZPlayerPrefs.SetInt("Compliments", 0);
        });
        GameObject nurse = new GameObject("Nurse");
        var has = new List<NPCMessage> { Message("You have water.") };
        var missing = new List<NPCMessage> { Message("No umbrella.") };
        // Talk runs the events in order: heal, hide members, remove slot 1's hat, reset
        // compliments, then two equipment checks that each speak only the list for their outcome.
        MessageBox box = Talk(Event<Event_HealParty>(nurse), Event<Event_HidePartyMembers>(nurse),
            Event<Event_RemoveEquipment>(nurse, "itemName", EquipmentManager.EquipmentList.ACoolHat), Event<Event_ResetCompliments>(nurse),
            Event<Event_EquipmentCheck>(nurse, "item", EquipmentManager.EquipmentList.GlassOfWater, "hasItemDialouge", has, "missingItemDialouge", new List<NPCMessage> { Message("No water.") }),
            Event<Event_EquipmentCheck>(nurse, "item", EquipmentManager.EquipmentList.Umbrella, "hasItemDialouge", new List<NPCMessage> { Message("You have an umbrella.") }, "missingItemDialouge", missing));

        // Water is held and the umbrella is not, so the first check's has-line and the second's
        // missing-line are spoken.
        Assert.Equal("You have water.", Say(box));
        Assert.Equal("No umbrella.", Say(box));
        // Healing raises slot 1 from 10 to 50 and slot 2 from 5 to 60.
        Assert.Equal(new[] { 50, 60 }, new[] { 1, 2 }.Select(i => Member(i).GetCurrentHealth()));
        Assert.False(Member(1).GetComponent<SpriteRenderer>().enabled || Member(2).GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(EquipmentManager.EquipmentList.None, Member(1).GetCurrentEquipment());
        Assert.DoesNotContain(EquipmentManager.EquipmentList.ACoolHat, PartyManager.GetPartyEquipment(true));
        // Removing the worn hat clears it from the member and the party list, yet the saved
        // PartyEquipment string is unchanged.
        Assert.Equal("23", ZPlayerPrefs.GetString("PartyEquipment"));
        Assert.Equal(3, ZPlayerPrefs.GetInt("Compliments"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MembersWalkBehindTheOneAheadAndFadeNearThePlayer()
    {
        Load(() => Party(FriendlyEncounterActorInfo.CharacterID.GRIN, FriendlyEncounterActorInfo.CharacterID.FRANCE));
        Transform player = Member(0).transform, grin = Member(1).transform, france = Member(2).transform;
        // Half a second in, Grin is faded to between 0.1 and 0.3 alpha while France stays opaque.
        Game.Run(0.5f);
        Assert.InRange(grin.GetComponent<SpriteRenderer>().color.a, 0.1f, 0.3f);
        Assert.Equal(1f, france.GetComponent<SpriteRenderer>().color.a);

        // D is held for one second; the extra half second lets the followers catch up and stop.
        Host.Press(KeyCode.D);
        Game.Run(1f);
        Host.Release(KeyCode.D);
        Game.Run(0.5f);

        Assert.True(player.position.x > 2f);
        // Each follower trails the one ahead by 0.5 to 1.5 units in x: Grin behind the player,
        // France behind Grin.
        Assert.InRange(grin.position.x, player.position.x - 1.5f, player.position.x - 0.5f);
        Assert.InRange(france.position.x, grin.position.x - 1.5f, grin.position.x - 0.5f);
        Assert.Equal(1f, grin.GetComponent<SpriteRenderer>().color.a);
        Assert.True(Host.Triggered(grin.GetComponent<Animator>(), "grin_idler"));
        Assert.Empty(Host.Errors);
    }
}
