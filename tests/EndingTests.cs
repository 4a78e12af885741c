using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class EndingTests
{
    [Theory]
    [InlineData(21, 11)]
    [InlineData(0, 10)]
    [InlineData(-1, 9)]
    public void TheEndingCheckPicksTheEndingSceneByBuddyPoints(int points, int scene)
    {
        Game.Start();
        ZPlayerPrefs.SetInt("Buddy_Points", points);
        GameObject g = EndingScene.Sleeping("EndingCheck");
        Event_TransitionLevel transition = g.AddComponent<Event_TransitionLevel>();
        BootScene.Set(g.AddComponent<EndingCheck>(), "levelTransition", transition);
        g.SetActive(true);
        Assert.Equal(scene, EndingScene.Get<int>(transition, "sceneId"));
    }

    [Theory]
    [InlineData(false, false, "DidNone")]
    [InlineData(true, false, "DidChamber")]
    [InlineData(false, true, "DidWell")]
    [InlineData(true, true, "DidBoth")]
    [InlineData(true, true, null)]
    public void TheVeryBadEndingCheckOpensOneTriggerByWhatWasDoneUnlessItFiredBefore(bool chamberEarly, bool well, string opened)
    {
        Game.Start();
        ZPlayerPrefs.SetInt("ChamberEarly", chamberEarly ? 1 : 0);
        ZPlayerPrefs.SetInt("DiscoveredWell", well ? 1 : 0);
        if (opened == null) ZPlayerPrefs.SetInt("VeryBadTrigger", 1);
        GameObject g = EndingScene.Sleeping("VeryBadEndingCheck");
        VeryBadEndingCheck check = g.AddComponent<VeryBadEndingCheck>();
        var triggers = new Dictionary<string, GameObject>();
        foreach (string name in new[] { "DidWell", "DidChamber", "DidNone", "DidBoth" })
        {
            triggers[name] = EndingScene.Child(name, null, false);
            BootScene.Set(check, name + "Trigger", triggers[name].transform);
        }
        g.SetActive(true);
        foreach (var t in triggers) Assert.Equal(t.Key == opened, t.Value.activeSelf);
    }
}
