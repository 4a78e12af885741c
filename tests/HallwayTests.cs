/*
 * Drives the mayor's hallway glitch, the fake-house glitch and the hallway's pause and party locks
 * through simulated play. The builders create each object inactive, set its fields by name with
 * BootScene.Set, and then activate it, so the component wakes with the configured values. Tests
 * press or hold keys and advance time with Game.Run or EndingScene.Until. They then assert on cell
 * and house positions, NPC states, the party's UI lock and the player's sprite sorting.
 * InTheHallway and the two-argument FakeHouse add shared starting states on top of the builders,
 * and each test calls Game.Start before building anything.
 */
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
        // The house is created inactive (the false argument), so the first test can wait for the
        // hallway to switch it on.
        house = EndingScene.Child("FakeHouse", null, false);
        talk = EndingScene.Npc("HallwayNPC", EndingScene.Lines(1, "Huh"));
        reset = EndingScene.Npc("ResetNPC", EndingScene.Lines(1, "Back", 99f));
        // The hallway object stays asleep until its fields are set, and it is only activated at
        // the end of this method.
        GameObject g = EndingScene.Sleeping("MayorHallway");
        // With three cells at local z 10, 20 and 30, the farthest cell starts at 30, so a cell at
        // z 50 or beyond shows the hallway has moved cells forward.
        for (int i = 0; i < 3; i++)
        {
            GameObject cell = EndingScene.Child("Cell" + i, g.transform, false);
            cell.transform.localPosition = new Vector3(0, 0, 10 + 10 * i);
            // Child order is relied on: 0 is LeftWall, 1 is RightWall, 2 is Floor, 3 is Trigger
            // and 4 is Door, and the tests reach the floor and door through GetChild(2) and
            // GetChild(4).
            EndingScene.Child("LeftWall", cell.transform).AddComponent<ObjectShaker>();
            EndingScene.Child("RightWall", cell.transform).AddComponent<ObjectShaker>();
            EndingScene.Child("Floor", cell.transform).AddComponent<SplitGlitch>();
            GameObject trigger = EndingScene.Child("Trigger", cell.transform);
            BoxCollider box = trigger.AddComponent<BoxCollider>();
            // A trigger 10 deep matches the 10-unit cell spacing, so neighbouring cells' triggers
            // meet without a gap along z.
            box.size = new Vector3(10, 4, 10);
            box.isTrigger = true;
            trigger.AddComponent<MayorHallwayCell>();
            EndingScene.Child("Door", cell.transform, false);
        }
        MayorHallwayGlitch hallway = g.AddComponent<MayorHallwayGlitch>();
        // The names must match MayorHallwayGlitch's fields. zOffset 10 equals the cell spacing
        // above, and targetDistance 2 is what the walking test measures currentDistance against.
        foreach (var f in new (string, object)[] { ("targetDistance", 2f), ("originalRoom", room), ("maxFloorShakeIntensity", 0.2f), ("maxWallShakeIntensity", 0.1f),
            ("progressionSpeed", 1f), ("fakeHouse", house), ("hallwayNPC", talk), ("resetNPC", reset), ("zOffset", 10f) })
            BootScene.Set(hallway, f.Item1, f.Item2);
        g.SetActive(true);
        return hallway;
    }

    static void Hold(KeyCode key, float seconds) { Game.Hold(key, seconds); }

    // The player already in the hallway, once its NPC has had its say.
    static MayorHallwayGlitch InTheHallway(out NPC reset)
    {
        EndingScene.MainCamera();
        // At z 15 the party starts among the cells rather than before them, so the hallway NPC is
        // expected to start talking within a second.
        EndingScene.Party().transform.localPosition = new Vector3(0, 0, 15);
        NPC talk;
        GameObject room, house;
        MayorHallwayGlitch hallway = Hallway(out talk, out reset, out room, out house);
        // This first waits for the hallway NPC to start, then for it to finish, so callers begin
        // with its dialogue over.
        EndingScene.Until(() => talk.initiated, 1f);
        EndingScene.Until(() => !talk.initiated);
        return hallway;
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
        // A short run lets the scene settle before W is pressed.
        Game.Run(0.5f);
        Host.Press(KeyCode.W);
        EndingScene.Until(() => talk.initiated, 5f);
        // Once the NPC speaks, the original room is hidden, every cell is active and the party's
        // UI is locked.
        Assert.False(room.activeSelf);
        Assert.All(hallway.transform.Cast<Transform>(), c => Assert.True(c.gameObject.activeSelf));
        Assert.True(PartyManager.UILocked);
        EndingScene.Until(() => !talk.initiated);
        // W stays held from here to the end of the test, and the hallway must push a cell to z 50
        // or beyond within 2 s.
        EndingScene.Until(() => hallway.transform.Cast<Transform>().Max(c => c.position.z) >= 50f, 2f);
        Game.Run(3f);
        // Child 4 is the door and child 2 the floor's SplitGlitch, so at least one door opens and
        // one floor splits.
        Assert.True(hallway.transform.Cast<Transform>().Any(c => c.GetChild(4).gameObject.activeSelf));
        Assert.True(hallway.transform.Cast<Transform>().Any(c => c.GetChild(2).GetComponent<SplitGlitch>().intensity > 0));
        // This allows up to 20 s of walking for the hallway to turn on the fake house, after which
        // the hallway itself is inactive.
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
        NPC reset;
        MayorHallwayGlitch hallway = InTheHallway(out reset);
        Hold(key, 1.5f);
        // currentDistance is read by field name. After 1.5 s of holding, it is expected to be near
        // 1, still short of the targetDistance of 2.
        Assert.InRange(EndingScene.Get<float>(hallway, "currentDistance"), 0.9f, 1.1f);
        var cells = hallway.transform.Cast<Transform>().Select(c => c.position.z).ToList();
        // Both directions count as walking on: W pushes cells ahead to z 50 or more, S pulls them
        // back to z 0 or less.
        Assert.True(key == KeyCode.W ? cells.Max() >= 50f : cells.Min() <= 0f);
    }

    [Fact]
    public void StandingStillInTheHallwayForTenSecondsSendsTheResetNpc()
    {
        Game.Start();
        NPC reset;
        MayorHallwayGlitch hallway = InTheHallway(out reset);
        // These runs bracket the ten-second idle limit: at 9.5 s the reset NPC has not started,
        // and at 10.1 s it has, with the UI unlocked and the hallway gone.
        Game.Run(9.5f);
        Assert.False(reset.initiated);
        Game.Run(0.6f);
        Assert.True(reset.initiated);
        Assert.False(PartyManager.UILocked);
        Assert.False(hallway.gameObject.activeSelf);
    }

    // The fake house, far off until the player has walked one way long enough, with its box, layer updater and buddy.
    static FakeHouseGlitch FakeHouse(out NPC buddy, out GameObject box, out FakeHouseLayerUpdater layers)
    {
        buddy = EndingScene.Npc("Buddy", EndingScene.Lines(1, "There you are", 99f));
        box = EndingScene.Child("FakeBox", null, false);
        GameObject g = EndingScene.Sleeping("FakeHouse");
        // At x 100 the house is out of the way, and tests detect its respawn by its x leaving 100.
        g.transform.position = new Vector3(100, 0, 0);
        layers = g.AddComponent<FakeHouseLayerUpdater>();
        FakeHouseGlitch house = g.AddComponent<FakeHouseGlitch>();
        // maxRespawnDistance is set to 30.
        foreach (var f in new (string, object)[] { ("fakeBox", box), ("layerUpdater", layers), ("buddyNPC", buddy), ("maxRespawnDistance", 30f) })
            BootScene.Set(house, f.Item1, f.Item2);
        g.SetActive(true);
        return house;
    }

    [Fact]
    public void TheFakeHouseRespawnsAheadTheHouseHidesThePlayerAndTheBuddyComes()
    {
        Game.Start();
        Camera cam = EndingScene.MainCamera();
        Player2_5D player = EndingScene.Party();
        // The UI is disabled up front so the final assertion can show the buddy's arrival unlocks
        // it.
        PartyManager.DisableUI();
        NPC buddy;
        GameObject box;
        FakeHouseLayerUpdater layers;
        FakeHouseGlitch house = FakeHouse(out buddy, out box, out layers);
        // The player's second child carries the sprite whose sorting layer, order and mask
        // interaction the house changes.
        SpriteRenderer sprite = player.transform.GetChild(1).GetComponent<SpriteRenderer>();
        Game.Run(0.5f);
        Host.Press(KeyCode.W);
        // After 3.5 s of walking the house has not moved, but it must respawn within the next
        // second.
        Game.Run(3.5f);
        Assert.Equal(100f, house.transform.position.x);
        EndingScene.Until(() => house.transform.position.x != 100f, 1f);
        // With W held, the respawn lands 18.5 ahead of the player in z, compared to three decimal
        // places.
        Assert.Equal(player.transform.position.z + 18.5f, house.transform.position.z, 3);
        // Walking until the player is half a unit past the house's z puts them inside it. The
        // sprite then moves to the Background layer at order -4 and shows only inside a mask.
        EndingScene.Until(() => player.transform.position.z > house.transform.position.z + 0.5f, 10f);
        Host.Release(KeyCode.W);
        Host.Step(Game.Frame);
        Assert.Equal("Background", sprite.sortingLayerName);
        Assert.Equal(-4, sprite.sortingOrder);
        Assert.Equal(SpriteMaskInteraction.VisibleInsideMask, sprite.maskInteraction);
        // Activating the box starts the wait for the buddy: not there after 24.5 s, there by 25.5
        // s.
        box.SetActive(true);
        Game.Run(24.5f);
        Assert.False(buddy.initiated);
        Game.Run(1f);
        Assert.True(buddy.initiated);
        // Once the buddy comes, the layer updater is off, the sprite is back on Default at order 0
        // outside the mask, the UI is unlocked and the camera background is gray.
        Assert.False(layers.enabled);
        Assert.Equal("Default", sprite.sortingLayerName);
        Assert.Equal(0, sprite.sortingOrder);
        Assert.Equal(SpriteMaskInteraction.VisibleOutsideMask, sprite.maskInteraction);
        Assert.False(PartyManager.UILocked);
        Assert.Equal(Color.gray, cam.backgroundColor);
        Assert.Empty(Host.Errors);
    }

    // The player where the hallway left them, and the fake house.
    static FakeHouseGlitch FakeHouse(out Player2_5D player, out NPC buddy)
    {
        EndingScene.MainCamera();
        player = EndingScene.Party();
        GameObject box;
        FakeHouseLayerUpdater layers;
        return FakeHouse(out buddy, out box, out layers);
    }

    [Theory]
    [InlineData(KeyCode.W, 0f, 18.5f)]
    [InlineData(KeyCode.S, 0f, -15f)]
    [InlineData(KeyCode.A, -15f, 0f)]
    [InlineData(KeyCode.D, 15f, 0f)]
    public void TheFakeHouseRespawnsAheadOfTheWayThePlayerWalks(KeyCode key, float x, float z)
    {
        Game.Start();
        Player2_5D player;
        NPC buddy;
        FakeHouseGlitch house = FakeHouse(out player, out buddy);
        Game.Run(0.5f);
        Host.Press(key);
        EndingScene.Until(() => house.transform.position.x != 100f, 5f);
        Assert.Equal(player.transform.position + new Vector3(x, 0, z), house.transform.position);
    }

    [Fact]
    public void WithoutTheHousesBoxTheBuddyComesAfterTheSafetyTime()
    {
        Game.Start();
        Player2_5D player;
        NPC buddy;
        FakeHouseGlitch house = FakeHouse(out player, out buddy);
        // The house is set right beside the player, so no respawn happens, and no box is ever
        // activated.
        house.transform.position = new Vector3(0, 0, 5);
        // Without the box the buddy waits longer: not there at 79.5 s, there by 80.5 s.
        Game.Run(79.5f);
        Assert.False(buddy.initiated);
        Game.Run(1f);
        Assert.True(buddy.initiated);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheHallwayLocksPauseAndStopsOrKeepsThePartyFollowing(bool forcePartyFollow)
    {
        Game.Start();
        EndingScene.MainCamera();
        EndingScene.Party();
        GameObject g = EndingScene.Sleeping("Hall");
        g.AddComponent<LockPauseWhileEnabled>();
        BootScene.Set(g.AddComponent<MayorHallPartyDisable>(), "forcePartyFollow", forcePartyFollow);
        // Follower 1 is set to the opposite of the expected result, so the assertion below shows
        // MayorHallPartyDisable changed it.
        PartyManager.manager.transform.GetChild(1).GetComponent<PartyFollower>().followingParty = !forcePartyFollow;
        // Pausing is allowed before activation, so the next frame's assertion shows
        // LockPauseWhileEnabled took it away.
        PauseController_2D.canPause = true;
        g.SetActive(true);
        Host.Step(Game.Frame);
        Assert.False(PauseController_2D.canPause);
        Game.Run(0.6f);
        // Both followers must end with followingParty equal to forcePartyFollow and
        // waitingForTransition its opposite.
        foreach (int i in new[] { 1, 2 })
        {
            PartyFollower follower = PartyManager.manager.transform.GetChild(i).GetComponent<PartyFollower>();
            Assert.Equal(forcePartyFollow, follower.followingParty);
            Assert.Equal(!forcePartyFollow, follower.waitingForTransition);
        }
    }
}
