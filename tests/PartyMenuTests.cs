/*
 * Drives the party scene's Tab menu with simulated key presses and checks what its pages show and
 * what the save keeps. Each test first calls Load with prefs that set up the party, usually with
 * Grin in slot 1. It then walks the menu with Key or Choose and reads labels by child index under
 * Page, so the tests depend on the hierarchy order BuildMenu lays down. Dialogue is read back
 * through Say and Answer on a member's or the buddy's message box, and each test ends by asserting
 * that Host recorded no errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static PartyScene;

public class PartyMenuTests
{
    /// <summary>
    /// Saves Grin's character id as the slot 1 member. Equipment is saved by its display name, and
    /// with null the equip key is not written at all.
    /// </summary>
    static void Grin(string equipment = null)
    {
        ZPlayerPrefs.SetInt("PartyMember1", (int)FriendlyEncounterActorInfo.CharacterID.GRIN);
        if (equipment != null) ZPlayerPrefs.SetString("PartyMemberEquip1", equipment);
    }

    /// <summary>
    /// Option puts an inactive Highlight as each line's first child, so an active child 0 marks the
    /// selected line.
    /// </summary>
    static bool Highlighted(Transform option) { return option.GetChild(0).gameObject.activeSelf; }

    // Key presses that play the menu's sound.
    static void Sounding(KeyCode key)
    {
        Key(key);
        // MenuSounds is the AudioSource on the same object as PartyMenuSoundManager, checked right
        // after the key's two frames.
        Assert.True(MenuSounds.isPlaying);
    }

    [Fact]
    public void TabOpensTheMenuToBrowseThePartyAndTabClosesIt()
    {
        // CanDig makes the key help list the shovel key, and the Glass of Water raises Grin's FP
        // above his prefab's 50.
        Load(() =>
        {
            Grin("Glass of Water");
            ZPlayerPrefs.SetInt("CanDig", 1);
        });
        // Page 0 is the character select and page 1 the options, in the order BuildMenu creates
        // them.
        Transform select = Page(0), options = Page(1);

        Sounding(KeyCode.Tab);
        // Opening the menu pauses the game and freezes the player; the closing Tab at the end
        // checks that all three are undone.
        Assert.True(Menu.activeSelf && PauseController_2D.paused && Player2_5D.player.Frozen());
        // Children 1, 3 and 5 of the select page are its Name, FP and Equipment labels. The player
        // starts with the 30 FP Build gives it and holds nothing.
        Assert.Equal(new[] { "Ann", "30 FP", "NONE" }, new[] { 1, 3, 5 }.Select(i => Text(select.GetChild(i))));
        // Page 6 is the key help label.
        Assert.Contains("[K] SHOVEL", Text(Page(6).GetChild(0)));
        Sounding(KeyCode.D);
        // Grin's prefab has 50 FP, so 60 includes the Glass of Water, and the equipment name is
        // cut to its first 11 characters.
        Assert.Equal(new[] { "Grin", "60 FP", "GLASS OF WA" }, new[] { 1, 3, 5 }.Select(i => Text(select.GetChild(i))));
        // Child 4 is the health bar; its Bar at x scale 1 is drawn full.
        Assert.Equal(1f, select.GetChild(4).GetChild(0).localScale.x);
        Sounding(KeyCode.A);
        Assert.Equal("Ann", Text(select.GetChild(1)));

        // D moves back to Grin, then Return opens his options and hides the select page.
        Key(KeyCode.D);
        Sounding(KeyCode.Return);
        Assert.True(options.gameObject.activeSelf && !select.gameObject.activeSelf);
        // The options page repeats the member's name in capitals on its NameTag.
        Assert.Equal("GRIN", Text(options.GetChild(0).GetChild(0)));
        // Child 2 is NormalOptions, used for members; the player gets FriendoOptions at child 3.
        // Its first line, CHANGE, starts highlighted.
        Assert.True(Highlighted(options.GetChild(2).GetChild(0)));
        Sounding(KeyCode.S);
        Assert.True(Highlighted(options.GetChild(2).GetChild(1)));
        // Escape on the options page goes back one page, not out of the menu.
        Sounding(KeyCode.Escape);
        Assert.True(select.gameObject.activeSelf && !options.gameObject.activeSelf);

        Sounding(KeyCode.Tab);
        Assert.False(Menu.activeSelf || PauseController_2D.paused || Player2_5D.player.Frozen());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ALockedMenuTakesNoKeys()
    {
        Load(() => Grin());
        Key(KeyCode.Tab);
        // CanInteract is a static on PartyMenu_CharacterSelect. While it is false, the D and Tab
        // below change nothing, so the player is still shown and the menu stays open.
        PartyMenu_CharacterSelect.CanInteract = false;
        Key(KeyCode.D);
        Key(KeyCode.Tab);
        Assert.Equal("Ann", Text(Page(0).GetChild(1)));
        Assert.True(Menu.activeSelf);

        PartyMenu_CharacterSelect.CanInteract = true;
        // With CanBack false only backing out is blocked: Tab leaves the menu open and Return
        // still opens the options, but Escape does not leave them.
        PartyMenu_CharacterSelect.CanBack = false;
        Key(KeyCode.Tab);
        Key(KeyCode.Return);
        Key(KeyCode.Escape);
        Assert.True(Page(1).gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AMemberTalksAboutWhereThePartyIsAndIsAngryAtZero()
    {
        Load(() => Grin());
        MessageBox box = Member(1).GetComponent<NPC>().GetNPCMessageBox();
        // A trigger collider with a Tavern ConversationRegion at the origin overlaps the player's
        // collider, so talking picks the prefab's Tavern conversation.
        GameObject tavern = new GameObject("Tavern");
        tavern.AddComponent<BoxCollider>().isTrigger = true;
        tavern.AddComponent<ConversationRegion>().thisRegion = ConversationRegion.Region.Tavern;

        // Slot 1, option 2 is TALK on the member list. Choosing it closes the menu and unpauses
        // the game before the member speaks.
        Choose(1, 2);
        Assert.False(Menu.activeSelf || PauseController_2D.paused);
        Assert.Equal("Grin likes the tavern.", Say(Member(1).GetComponent<NPC>().GetNPCMessageBox()));
        Assert.False(Player2_5D.player.Frozen());

        // Moving the trigger away and running a tenth of a second takes the party out of the
        // region, so the General conversation is used.
        tavern.transform.position = new Vector3(10f, 0f, 10f);
        Game.Run(0.1f);
        Choose(1, 2);
        Assert.Equal("Grin likes walking with you.", Say(Member(1).GetComponent<NPC>().GetNPCMessageBox()));

        // At 0 FP the member answers with one of its two AngryResponses chains, and the test
        // accepts either.
        Member(1).SetHealth(0);
        Choose(1, 2);
        Assert.Contains(Say(Member(1).GetComponent<NPC>().GetNPCMessageBox()), new[] { "Leave me alone.", "Not now." });
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AComplimentBringsAMemberBackToFullFriendship()
    {
        Load(() =>
        {
            Grin();
            // Three compliments are saved, and the member is set to 0 FP after load.
            ZPlayerPrefs.SetInt("Compliments", 3);
        });
        Member(1).SetHealth(0);

        // Option 3 is GIVE COMPLIMENT, and the buddy's question names the member.
        Choose(1, 3);
        Assert.Equal("Would you like to give Grin a compliment?", Say(BuddyBox));
        Answer("yes");
        // A member below full FP gets RecoveryThankYou with [PLAYER] replaced by the player's
        // name. It is restored to its 50 max and uses one compliment.
        Assert.Equal("I feel better now, Ann.", Say(Member(1).GetComponent<NPC>().GetNPCMessageBox()));
        Assert.Equal(50, Member(1).GetCurrentHealth());
        Assert.Equal(2, ZPlayerPrefs.GetInt("Compliments"));
        Assert.False(Player2_5D.player.Frozen());

        Key(KeyCode.Tab);
        Key(KeyCode.D);
        Key(KeyCode.Return);
        // The option's label follows the number of compliments left.
        Assert.Equal("GIVE\nCOMPLIMENT\n[2]", Text(Page(1).GetChild(2).GetChild(3)));
        // Three S presses from CHANGE reach GIVE COMPLIMENT again.
        for (int i = 0; i < 3; i++) Key(KeyCode.S);
        Key(KeyCode.Return);
        // The question is read and passed over.
        Say(BuddyBox);
        Answer("yes");
        // At full FP the same compliment brings ComplimentThankYou instead of the recovery line.
        Assert.Equal("Thanks, Ann!", Say(Member(1).GetComponent<NPC>().GetNPCMessageBox()));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheBuddyComplimentsThePlayerWithoutSayingTheSameAgain()
    {
        Load(() =>
        {
            Grin();
            ZPlayerPrefs.SetInt("Compliments", 3);
        });
        // EditorToolScene.Get reads the controller's buddyCompliments field, the list of 12 chains
        // Build sets.
        var compliments = (List<NpcDialougeChain>)EditorToolScene.Get(Compliments, "buddyCompliments");
        var said = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            // Slot 0 is the player, whose option 2 is GIVE COMPLIMENT; answering yes makes the
            // buddy say a compliment.
            Choose(0, 2);
            Assert.Equal("Want a compliment?", Say(BuddyBox));
            Answer("yes");
            said.Add(Say(BuddyBox));
            // Each compliment said is the list's first chain at that moment, and the list still
            // holds 12 afterwards. So the controller reorders the list rather than dropping what
            // it said.
            Assert.Equal(compliments[0].dialogue[0].text, said[i]);
        }
        Assert.Equal(12, compliments.Count);
        Assert.NotEqual(said[0], said[1]);
        Assert.NotEqual(said[1], said[2]);
        // Three compliments spent take the count from 3 to 0.
        Assert.Equal(0, PartyManager.manager.GetComplimentCount());

        Key(KeyCode.Tab);
        Key(KeyCode.Return);
        // With none left the player's list loses a line: the third line reads BACK and the fourth
        // is hidden.
        Assert.False(Page(1).GetChild(3).GetChild(3).gameObject.activeSelf);
        Assert.Equal("BACK", Text(Page(1).GetChild(3).GetChild(2)));
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Descriptions wrap with line breaks; this joins the lines and trims the ends so they compare
    /// with the unwrapped source text.
    /// </summary>
    static string Lines(Transform t) { return Text(t).Replace("\n", "").Trim(); }

    [Fact]
    public void AMemberEquipsAnItemAndTheOldOneTakesItsPlace()
    {
        Load(() =>
        {
            Grin();
            // The asserts below show that 23 is the Glass of Water and 14 the Severed Tongue:
            // equipping the tongue drops 14, and equipping the water drops 23.
            ZPlayerPrefs.SetString("PartyEquipment", "23,14,3,4,6,8,9,10,11");
        });
        // Page 2's children are NameTag, Equipped, List, Description and Arrows.
        Transform page = Page(2), list = page.GetChild(2);

        Choose(1, 0);
        Assert.Equal("GRIN", Text(page.GetChild(0).GetChild(0)));
        Assert.Equal("Equipped:\nNONE", Text(page.GetChild(1).GetChild(0)));
        // List tags cut names to 12 characters.
        Assert.Equal(new[] { "Glass of Wat", "Severed Tong" }, list.Cast<Transform>().Take(2).Select(Text));
        // Only 8 tags show at a time, and the down arrow (Arrows child 1) shows there is more
        // below.
        Assert.Equal(8, list.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        Assert.True(page.GetChild(4).GetChild(1).gameObject.activeSelf);
        Assert.Equal(EquipmentManager.GetEquipmentFlavorText(EquipmentManager.EquipmentList.GlassOfWater), Lines(page.GetChild(3).GetChild(0)));
        // The effect text is shown in capitals.
        Assert.Equal(EquipmentManager.GetEquipmentEffect(EquipmentManager.EquipmentList.GlassOfWater).ToUpper(), Lines(page.GetChild(3).GetChild(1)));

        Key(KeyCode.S);
        Assert.Equal("A human tongue. Rad!", Lines(page.GetChild(3).GetChild(0)));
        // Equipping updates the member and its equip key, saved under the full name, and removes
        // the item from the shared list.
        Key(KeyCode.Return);
        Assert.Equal(EquipmentManager.EquipmentList.SeveredTongue, Member(1).GetCurrentEquipment());
        Assert.Equal("Equipped:\nSEVERED T", Text(page.GetChild(1).GetChild(0)));
        Assert.Equal("Severed Tongue", ZPlayerPrefs.GetString("PartyMemberEquip1"));
        Assert.Equal("23,3,4,6,8,9,10,11", ZPlayerPrefs.GetString("PartyEquipment"));

        // Going back to the water swaps it in: the tongue takes the water's place at the head of
        // the list, and the water's bonus lifts max FP from 50 to 60.
        Key(KeyCode.W);
        Key(KeyCode.Return);
        Assert.Equal(60, Member(1).GetMaxHealth());
        Assert.Equal("14,3,4,6,8,9,10,11", ZPlayerPrefs.GetString("PartyEquipment"));

        for (int i = 0; i < 8; i++) Key(KeyCode.S);
        Assert.Equal("NONE", Text(list.GetChild(8)));
        Assert.True(list.GetChild(8).gameObject.activeSelf && !list.GetChild(0).gameObject.activeSelf && page.GetChild(4).GetChild(0).gameObject.activeSelf);
        // Choosing NONE unequips the member and appends the removed item to the end of the list.
        Key(KeyCode.Return);
        Assert.Equal(EquipmentManager.EquipmentList.None, Member(1).GetCurrentEquipment());
        Assert.Equal("NONE", ZPlayerPrefs.GetString("PartyMemberEquip1"));
        Assert.Equal("14,3,4,6,8,9,10,11,23", ZPlayerPrefs.GetString("PartyEquipment"));

        // Escape returns to the options page.
        Key(KeyCode.Escape);
        Assert.True(Page(1).gameObject.activeSelf && !page.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheStatsShowFriendshipMovesAndCooldowns()
    {
        Load(() =>
        {
            Grin();
            // Cooldowns are saved per slot under the slot number; the special move shows this 2.
            ZPlayerPrefs.SetInt("1_cooldown", 2);
        });
        Transform page = Page(3);

        // Option 1 is STATS. Page 3's children are Name, Portrait, FP, Moves and Description.
        Choose(1, 1);
        // The heading is the name in capitals above the prefab's title, "The " plus the name.
        Assert.Equal("GRIN\nThe Grin", Text(page.GetChild(0)));
        Assert.Equal(new[] { "MAX FP: 50", "CUR FP: 50" }, new[] { 0, 1 }.Select(i => Text(page.GetChild(2).GetChild(i))));
        Assert.Equal(new[] { "WINGMAN", "SWEET TALK" }, new[] { 0, 1 }.Select(i => Text(page.GetChild(3).GetChild(i))));
        Assert.Equal(MoveDescriptionManager.GetBasicMoveDescription("grin"), Lines(page.GetChild(4).GetChild(1)));
        // The basic move has no saved cooldown and shows 0.
        Assert.Equal("COOLDOWN:0", Text(page.GetChild(4).GetChild(2).GetChild(0)));
        // S moves to the special move, whose description and saved cooldown replace the basic
        // ones.
        Key(KeyCode.S);
        Assert.Equal("Grin will attempt to use one of his many pickup lines on the enemy.", Lines(page.GetChild(4).GetChild(1)));
        Assert.Equal("COOLDOWN:2", Text(page.GetChild(4).GetChild(2).GetChild(0)));

        Key(KeyCode.Escape);
        Assert.True(Page(1).gameObject.activeSelf && !page.gameObject.activeSelf);
        // Back on the options page, STATS is still highlighted.
        Assert.True(Highlighted(Page(1).GetChild(2).GetChild(1)));
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// With SpecialUnlocked 0 the move name is masked. Once it is unlocked the name depends on
    /// Player_MoveType, and an empty type gives LOVE TAP.
    /// </summary>
    [Theory]
    [InlineData(0, "", "??????")]
    [InlineData(1, "", "LOVE TAP")]
    [InlineData(1, "mage", "FRIENDSHIP FLURRY")]
    [InlineData(1, "paladin", "HAPPY THOUGHTS")]
    public void ThePlayersSpecialMoveIsHiddenUntilUnlocked(int unlocked, string moveType, string special)
    {
        Load(() =>
        {
            ZPlayerPrefs.SetInt("SpecialUnlocked", unlocked);
            ZPlayerPrefs.SetString("Player_MoveType", moveType);
        });

        Choose(0, 1);
        // The player's page uses the name from Load with its own title, and HUG comes from the
        // Player_Move Load saves.
        Assert.Equal("Ann\nThe Best Friend", Text(Page(3).GetChild(0)));
        Assert.Equal(new[] { "HUG", special }, new[] { 0, 1 }.Select(i => Text(Page(3).GetChild(3).GetChild(i))));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheMovesAndStatusPagesOpenFromTheStatsAndGoBack()
    {
        Load(() =>
        {
            Grin();
            ZPlayerPrefs.SetInt("1_cooldown", 2);
        });
        Choose(1, 1);
        // The stats page's component is disabled below while a subpage takes the keys.
        PartyMenu_ViewStats stats = Page(3).GetComponent<PartyMenu_ViewStats>();
        Transform moves = Page(4);

        // As ViewStats.Select opens them
        stats.enabled = false;
        moves.gameObject.SetActive(true);
        // SetCharacter(1) fills the page for slot 1. With no Title label, the moves page holds
        // Moves, Text and Cooldown as children 0 to 2.
        moves.GetComponent<PartyMenu_MoveDescription>().SetCharacter(1);
        Assert.True(Highlighted(moves.GetChild(0).GetChild(0)));
        Assert.Equal(new[] { "WINGMAN", "SWEET TALK" }, new[] { 0, 1 }.Select(i => Text(moves.GetChild(0).GetChild(i))));
        Assert.Equal(MoveDescriptionManager.GetBasicMoveDescription("grin"), Lines(moves.GetChild(1)));
        Key(KeyCode.S);
        Assert.True(Highlighted(moves.GetChild(0).GetChild(1)));
        Assert.Equal(MoveDescriptionManager.GetSpecialMoveDescription("grin"), Lines(moves.GetChild(1)));
        Assert.Equal("COOLDOWN:2", Text(moves.GetChild(2).GetChild(0)));
        // W returns to the basic move, whose cooldown is 0.
        Key(KeyCode.W);
        Assert.Equal("COOLDOWN:0", Text(moves.GetChild(2).GetChild(0)));
        Key(KeyCode.Escape);
        // Escape hands control back by re-enabling the stats component and hiding the moves page.
        Assert.True(stats.enabled && !moves.gameObject.activeSelf);

        Transform status = Page(5);
        stats.enabled = false;
        status.gameObject.SetActive(true);
        status.GetComponent<PartyMenu_ModifierDescription>().SetCharacter(1);
        // With no status effects the NONE label shows and the select icon stays hidden, so D has
        // nothing to move to.
        Assert.True(status.GetChild(0).gameObject.activeSelf && !status.GetChild(1).gameObject.activeSelf);
        Key(KeyCode.D);
        Key(KeyCode.Escape);
        Assert.True(stats.enabled && !status.gameObject.activeSelf);
        // Returning from the status page leaves the stats page's second move line highlighted.
        Assert.True(Highlighted(Page(3).GetChild(3).GetChild(1)));
        Assert.Empty(Host.Errors);
    }
}
