using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class HallwayTests
{
    // The mayor's hallway: cells 10 apart ahead of the original room, each with two walls, a floor, its trigger and a door.
    static MayorHallwayGlitch Hallway(out NPC talk, out NPC reset, out GameObject room, out GameObject house)
    {
        room = EndingScene.Child("OriginalRoom", null);
        house = EndingScene.Child("FakeHouse", null, false);
        talk = EndingScene.Npc("HallwayNPC", EndingScene.Lines(1, "Huh"));
        reset = EndingScene.Npc("ResetNPC", EndingScene.Lines(1, "Back", 99f));
        GameObject g = EndingScene.Sleeping("MayorHallway");
        for (int i = 0; i < 3; i++)
        {
            GameObject cell = EndingScene.Child("Cell" + i, g.transform, false);
            cell.transform.localPosition = new Vector3(0, 0, 10 + 10 * i);
            EndingScene.Child("LeftWall", cell.transform).AddComponent<ObjectShaker>();
            EndingScene.Child("RightWall", cell.transform).AddComponent<ObjectShaker>();
            EndingScene.Child("Floor", cell.transform).AddComponent<SplitGlitch>();
            GameObject trigger = EndingScene.Child("Trigger", cell.transform);
            BoxCollider box = trigger.AddComponent<BoxCollider>();
            box.size = new Vector3(10, 4, 10);
            box.isTrigger = true;
            trigger.AddComponent<MayorHallwayCell>();
            EndingScene.Child("Door", cell.transform, false);
        }
        MayorHallwayGlitch hallway = g.AddComponent<MayorHallwayGlitch>();
        foreach (var f in new (string, object)[] { ("targetDistance", 2f), ("originalRoom", room), ("maxFloorShakeIntensity", 0.2f), ("maxWallShakeIntensity", 0.1f),
            ("progressionSpeed", 1f), ("fakeHouse", house), ("hallwayNPC", talk), ("resetNPC", reset), ("zOffset", 10f) })
            BootScene.Set(hallway, f.Item1, f.Item2);
        g.SetActive(true);
        return hallway;
    }

    static void Hold(KeyCode key, float seconds)
    {
        Host.Press(key);
        Game.Run(seconds);
        Host.Release(key);
        Host.Step(Game.Frame);
    }

    [Fact]
    public void PastTheRoomTheHallwayRunsOnAheadThenItsDoorLeadsToTheFakeHouse()
    {
        Game.Start();
        EndingScene.MainCamera();
        Player2_5D player = EndingScene.Party();
        NPC talk, reset;
        GameObject room, house;
        MayorHallwayGlitch hallway = Hallway(out talk, out reset, out room, out house);
        Game.Run(0.5f);
        Host.Press(KeyCode.W);
        EndingScene.Until(() => talk.initiated, 5f);
        Assert.False(room.activeSelf);
        Assert.All(hallway.transform.Cast<Transform>(), c => Assert.True(c.gameObject.activeSelf));
        Assert.True(PartyManager.UILocked);
        EndingScene.Until(() => !talk.initiated);
        Game.Run(3f);
        Assert.True(hallway.transform.Cast<Transform>().Max(c => c.position.z) >= 40f);
        Assert.True(hallway.transform.Cast<Transform>().Max(c => c.position.z) > player.transform.position.z);
        Assert.True(hallway.transform.Cast<Transform>().Any(c => c.GetChild(4).gameObject.activeSelf));
        Assert.True(hallway.transform.Cast<Transform>().Any(c => c.GetChild(2).GetComponent<SplitGlitch>().intensity > 0));
        EndingScene.Until(() => house.activeSelf, 20f);
        Host.Release(KeyCode.W);
        Assert.False(hallway.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(KeyCode.W)]
    [InlineData(KeyCode.S)]
    public void HoldingUpOrDownWalksTheHallwayOn(KeyCode key)
    {
        Game.Start();
        EndingScene.MainCamera();
        Player2_5D player = EndingScene.Party();
        player.transform.localPosition = new Vector3(0, 0, 15);
        NPC talk, reset;
        GameObject room, house;
        MayorHallwayGlitch hallway = Hallway(out talk, out reset, out room, out house);
        EndingScene.Until(() => talk.initiated, 1f);
        EndingScene.Until(() => !talk.initiated);
        Hold(key, 1.5f);
        Assert.InRange(EndingScene.Get<float>(hallway, "currentDistance"), 0.9f, 1.1f);
    }

    [Fact]
    public void StandingStillInTheHallwayForTenSecondsSendsTheResetNpc()
    {
        Game.Start();
        EndingScene.MainCamera();
        Player2_5D player = EndingScene.Party();
        player.transform.localPosition = new Vector3(0, 0, 15);
        NPC talk, reset;
        GameObject room, house;
        MayorHallwayGlitch hallway = Hallway(out talk, out reset, out room, out house);
        EndingScene.Until(() => talk.initiated, 1f);
        EndingScene.Until(() => !talk.initiated);
        Game.Run(9.5f);
        Assert.False(reset.initiated);
        Game.Run(0.6f);
        Assert.True(reset.initiated);
        Assert.False(PartyManager.UILocked);
        Assert.False(hallway.gameObject.activeSelf);
    }
}
