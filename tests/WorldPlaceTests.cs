using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static PartyScene;
using static WorldScene;

// Jobs 9-12 of the 2.5D world: the inn, fast travel, the dog, the underground monster.
public class WorldPlaceTests
{
    static List<string> ReadAll(MessageBox box)
    {
        var lines = new List<string>();
        for (Game.Run(0.1f); box.gameObject.activeInHierarchy && lines.Count < 20; Game.Run(0.1f)) lines.Add(Say(box));
        return lines;
    }

    // Ginny at the inn's desk (a grandchild of the inn room, her lights as first child), her chains: 0 the offer to sleep
    // (performing her event), 2 the wake-up lines the stay adds to; the bed that wakes the player; the fade.
    static Inn_GinnyController Inn(out NPC ginny, out GameObject fade)
    {
        Darkness();
        GameObject inn = Room("Inn", 5);
        GameObject g = Thing("Ginny", Vector3.zero, Thing("Counter", Vector3.zero, inn.transform).transform, false);
        g.AddComponent<SpriteRenderer>();
        Thing("Lights", Vector3.zero, g.transform, false);
        ginny = Npc(g, Line("..."));
        fade = Thing("Fade", Vector3.zero, null, false);
        fade.AddComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        Inn_GinnyController controller = Add<Inn_GinnyController>(g, "deskPosition", new Vector3(0f, 0f, 4f), "playerPos", new Vector3(-2f, 0f, 3f),
            "bedPositions", new[] { new Vector3(-4f, 0f, 3f) }, "deskCollider", Solid(Thing("Desk", Vector3.zero), Vector3.one), "bedCollider", Solid(Thing("BedSide", Vector3.zero), Vector3.one),
            "fader", Add<SceneFader_2_5>(fade, "fadeSrc", fade.AddComponent<AudioSource>()), "bedNPC", Npc(Thing("Bed", new Vector3(-3f, 0f, 3f)), Line("A bed.")),
            "wakeupIntroDialouge", new List<NPCMessage> { Line("Welcome to my inn!") }, "firstSleepDialouge", new List<NPCMessage> { Line("Slept well?") },
            "noMoreEquipmentDialouge", new List<NPCMessage> { Line("You have nothing to pay with.") },
            "useEquipmentDialouge", new List<NPCMessage> { Line("That will cost you."), Line("I'll take something."), Line("Thanks for the [ITEM].") });
        NPCDialougeCustomizer customizer = Customizer(g, "Sleep here?", "...", "Good morning.");
        customizer.dialougeList[0].dialogue.Add(Line("", controller));
        customizer.dialougeList[2].dialogue.AddRange(new[] { Line("The sun is up."), Line("Birds sing."), Line("Time to go.") });
        g.SetActive(true);
        Host.Step(Game.Frame);
        return controller;
    }

    static List<string> WakeUp(Inn_GinnyController inn, NPC ginny)
    {
        Talk(Event<Event_WakeUpInn>(Thing("Alarm", Vector3.zero), "innController", inn));
        return ReadAll(BoxOf(ginny)).Skip(4).ToList();
    }

    [Fact]
    public void SleepingAtTheInnFadesToBedAndEachWakingUpPaysWithAPartyItem()
    {
        Enter(() =>
        {
            ZPlayerPrefs.SetInt("InnIntroTrigger", 1);
            ZPlayerPrefs.SetInt("UsedInn", 1);
            ZPlayerPrefs.SetString("PartyEquipment", "23,31");
        });
        NPC ginny;
        GameObject fade;
        Inn_GinnyController inn = Inn(out ginny, out fade);
        var items = PartyManager.GetPartyEquipment(true).Select(e => EquipmentManager.GetEquipmentName(e)).ToList();

        ginny.InitiateDialouge();
        Assert.Equal("Sleep here?", Say(BoxOf(ginny)));
        Game.Run(0.3f);
        Assert.True(fade.activeSelf);
        Assert.Equal(new Vector3(0f, 0f, 4f), ginny.transform.localPosition);
        fade.GetComponent<SpriteRenderer>().color = Color.white;
        Game.Run(0.1f);
        Assert.Equal(new Vector3(-4f, 0f, 3f), ginny.transform.localPosition);
        Assert.Equal((false, true), (GameObject.Find("Desk").GetComponent<BoxCollider>().enabled, GameObject.Find("BedSide").GetComponent<BoxCollider>().enabled));
        DialogueScene.AnimationEvent(fade.GetComponent<SceneFader_2_5>(), "UpdateObjects");
        Assert.Equal(new Vector3(-2f, 0f, 3f), Player.transform.localPosition);

        // Each stay takes one of the party's items and names that one
        var paid = new[] { WakeUp(inn, ginny), WakeUp(inn, ginny) };
        Assert.Equal(new[] { "That will cost you.", "I'll take something." }, paid[0].Take(2));
        Assert.Equal(items.Select(i => "Thanks for the " + i + ".").OrderBy(l => l), paid.Select(p => p[2]).OrderBy(l => l));
        Assert.Empty(PartyManager.GetPartyEquipment(true));
        Assert.Equal(new[] { "You have nothing to pay with." }, WakeUp(inn, ginny));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(0, 0, "Welcome to my inn!")]
    [InlineData(1, 0, "Slept well?")]
    public void TheFirstWakingUpAtTheInnGreetsOrAsksAndMarksTheInnUsed(int introduced, int used, string line)
    {
        Enter(() =>
        {
            ZPlayerPrefs.SetInt("InnIntroTrigger", introduced);
            ZPlayerPrefs.SetInt("UsedInn", used);
        });
        NPC ginny;
        GameObject fade;
        Inn_GinnyController inn = Inn(out ginny, out fade);
        Assert.Equal(new[] { line }, WakeUp(inn, ginny));
        Assert.Equal(1, ZPlayerPrefs.GetInt("UsedInn"));
    }
}
