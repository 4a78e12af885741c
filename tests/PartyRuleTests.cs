/*
 * Checks the party's bookkeeping rules against a freshly loaded party scene. The rules covered are
 * the compliment cap, clamping of friendship points and the portrait they choose, and parsing of
 * the saved equipment list. They also cover equipment names, slot packing, the one-time inventory
 * conversion and turning down a recruit when both slots are full. Each test writes prefs in Load's
 * save action, so they are in place before the scene loads, then asserts on PartyManager,
 * EquipmentManager or the prefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static PartyScene;

public class PartyRuleTests
{
    [Theory]
    [InlineData("", 3)]
    [InlineData("Severed Tongue", 4)]
    public void ComplimentsRefillToThreeOrFourWithTheTongue(string equipment, int compliments)
    {
        Load(() =>
        {
            ZPlayerPrefs.SetInt("PartyMember1", (int)FriendlyEncounterActorInfo.CharacterID.GRIN);
            ZPlayerPrefs.SetString("PartyMemberEquip1", equipment);
            ZPlayerPrefs.SetInt("Compliments", 4);
        });
        // Loading with 4 saved gives 3 without the tongue and 4 with it, so the saved count is cut
        // to the cap.
        Assert.Equal(compliments, PartyManager.manager.GetComplimentCount());

        ZPlayerPrefs.SetInt("Compliments", 0);
        // Event_ResetCompliments runs as the only line of a talk with a new object and writes the
        // cap back to the prefs.
        Talk(Event<Event_ResetCompliments>(new GameObject("Nurse")));
        Assert.Equal(compliments, ZPlayerPrefs.GetInt("Compliments"));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(-5, 0, "dying")]
    [InlineData(12, 12, "dying")]
    [InlineData(25, 25, "hurt")]
    [InlineData(99, 50, "healthy")]
    public void FriendshipPointsStayWithinZeroAndMaxAndPickThePortrait(int set, int health, string portrait)
    {
        // Grin's prefab max is 50, so -5 clamps to 0 and 99 to 50. The rows also show that 12
        // gives the dying portrait, 25 hurt and 50 healthy.
        Load(() => ZPlayerPrefs.SetInt("PartyMember1", (int)FriendlyEncounterActorInfo.CharacterID.GRIN));
        Member(1).SetHealth(set);
        Assert.Equal(health, Member(1).GetCurrentHealth());
        // The clamped value is also saved under PartyMemberHealth_ plus the slot number.
        Assert.Equal(health, ZPlayerPrefs.GetInt("PartyMemberHealth_1"));
        Assert.Equal(portrait, Member(1).GetPortrait().name);
    }

    [Fact]
    public void SavedEquipmentSkipsDuplicatesAndUnknownItems()
    {
        // The repeated 23, the 5 and the non-number x are all dropped, and the kept items stay in
        // the order they first appear.
        Load(() => ZPlayerPrefs.SetString("PartyEquipment", "23,23,5,14,x"));
        Assert.Equal(new List<EquipmentManager.EquipmentList> { EquipmentManager.EquipmentList.GlassOfWater, EquipmentManager.EquipmentList.SeveredTongue }, PartyManager.GetPartyEquipment());
    }

    [Fact]
    public void EquipmentIsNamedAndFoundByName()
    {
        // CauldronRecipe takes its name from RecipeName, title-cased.
        Load(() => ZPlayerPrefs.SetString("RecipeName", "stinky old soup"));
        Assert.Equal("NONE", EquipmentManager.GetEquipmentName(EquipmentManager.EquipmentList.None));
        Assert.Equal("Stinky Old Soup", EquipmentManager.GetEquipmentName(EquipmentManager.EquipmentList.CauldronRecipe));
        Assert.Equal("Dead Gwandma", EquipmentManager.GetEquipmentName(EquipmentManager.EquipmentList.DeadGrandma));
        // Lookup by name ignores case, and a name that is not equipment gives None.
        Assert.Equal(EquipmentManager.EquipmentList.GlassOfWater, EquipmentManager.GetEquipmentByName("glass of water"));
        Assert.Equal(EquipmentManager.EquipmentList.None, EquipmentManager.GetEquipmentByName("shovel"));
    }

    [Fact]
    public void ASecondMemberWithTheFirstSlotEmptyTakesTheFirst()
    {
        // Only slot 2 is saved. On load Grin is packed into the first slot, the second stays None,
        // and the count includes the player.
        Load(() => ZPlayerPrefs.SetInt("PartyMember2", (int)FriendlyEncounterActorInfo.CharacterID.GRIN));
        Assert.Equal(new[] { "Friendo", "Grin", "None" }, PartyManager.manager.transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(2, PartyManager.manager.GetPartyCount());
    }

    [Theory]
    [InlineData(BuildIndex, "23,17", 1)]
    [InlineData(3, "", 0)]
    public void TheOldInventoryTurnsIntoEquipmentOnlyInTheParty(int scene, string equipment, int canDig)
    {
        Load(() =>
        {
            // Deleting the flag lets the one-time conversion run. Its result appears only in the
            // party scene, while scene 3 writes no equipment and leaves CanDig at 0; either way
            // the flag is 1 afterwards.
            ZPlayerPrefs.DeleteKey("LoadedFirstEquipment");
            ZPlayerPrefs.SetString("Inventory2D", "1,23,16");
        }, scene);
        Assert.Equal(equipment, ZPlayerPrefs.GetString("PartyEquipment"));
        Assert.Equal(canDig, ZPlayerPrefs.GetInt("CanDig"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("LoadedFirstEquipment"));
    }

    [Theory]
    [InlineData("nah", "Maybe later.")]
    [InlineData("what", "Huh?")]
    public void AFullPartyThatWantsNoSwapKeepsItsMembers(string answer, string reply)
    {
        Load(() =>
        {
            ZPlayerPrefs.SetInt("PartyMember1", (int)FriendlyEncounterActorInfo.CharacterID.GRIN);
            ZPlayerPrefs.SetInt("PartyMember2", (int)FriendlyEncounterActorInfo.CharacterID.FRANCE);
        });
        MessageBox box = World("Bean").GetNPCMessageBox();
        // E talks to Bean. The three lines said before the answer are the question, the check and
        // the prompt.
        Key(KeyCode.E);
        for (int i = 0; i < 3; i++) Say(box);
        // The prompt's responses are yes, no and other: "nah" gets the second chain and "what" the
        // third.
        Answer(answer);
        Assert.Equal(reply, Say(box));
        // The party and Bean in the world stay as they were.
        Assert.Equal(new[] { "Friendo", "Grin", "France" }, PartyManager.manager.transform.Cast<Transform>().Select(t => t.name));
        Assert.True(World("Bean").GetComponent<SpriteRenderer>().enabled);
        Assert.Empty(Host.Errors);
    }
}
