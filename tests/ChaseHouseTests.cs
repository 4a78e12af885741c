/*
 * Checks the 3D chase house: Start loads a scene with the player above a wide floor and a
 * ChaseHouseBuilder, and steps one frame. PassNextDoor then moves the player through the current
 * room's next unopened door. The first test walks door after door and tracks the room count,
 * tearing, furniture, black-and-white rooms and the house's lines until the abyss. The second lets
 * the hand catch the player and checks the reset to the start. The third checks that a
 * HallDoorPusher moves its door in two steps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player3DScene;

public class ChaseHouseTests
{
    static ChaseHouseBuilder Start()
    {
        // Assigned inside the Load callback and returned once a frame has been stepped after
        // loading.
        ChaseHouseBuilder builder = null;
        Load(() =>
        {
            Palette();
            Player3D player = Player(new Vector3(0f, 1.5f, 0f));
            Node("Floor", null, typeof(BoxCollider)).transform.localScale = new Vector3(1000f, 1f, 1000f);
            builder = ChaseHouse(player);
            BootScene.Set(builder, "totalEndCount", 13);
        });
        Host.Step(Game.Frame);
        return builder;
    }

    /// <summary>
    /// Before the first door the player has no parent, so the start room is used as the current
    /// room.
    /// </summary>
    static Transform Room { get { return Player3D.player.transform.parent ?? GameObject.Find("StartHouse/StartRoom").transform; } }

    // Walks through the current room's next unopened door, from the room's side to the far side, and waits for it to shut.
    static void PassNextDoor()
    {
        // Takes the first active door whose ChaseDoor3D has not yet added a room; First throws if
        // every door is used.
        Transform door = Room.Find("Doors").Cast<Transform>().First(d => d.gameObject.activeSelf && !d.GetComponent<ChaseDoor3D>().addedRoom);
        Transform player = Player3D.player.transform;
        Vector3 ahead = door.forward;
        // Flattening the door's forward direction keeps the player at its own height and facing
        // level.
        ahead.y = 0f;
        ahead.Normalize();
        // Example: a door at x 10, z 0 facing +x puts the player at x 13, z 0, turned toward -x,
        // so holding W walks back through the doorway.
        player.position = new Vector3(door.position.x, player.position.y, door.position.z) + ahead * 3f;
        player.rotation = Quaternion.LookRotation(-ahead);
        Hold(KeyCode.W, 0.75f);
        Game.Run(0.5f);
    }

    [Fact]
    public void EachDoorAddsARoomAndLocksBehindThePlayerUpToTheHallwayAndTheAbyss()
    {
        ChaseHouseBuilder builder = Start();
        NPC house = builder.GetComponent<NPC>();
        var said = new List<string>();
        var rooms = new List<Transform>();
        // At most 18 doors, stopping early once the builder reports the player has entered the
        // abyss.
        for (int pass = 1; pass <= 18 && !builder.enteredAbyss; pass++)
        {
            PassNextDoor();
            // The player's parent after a door is the room just entered; in the abyss it is null.
            rooms.Add(Player3D.player.transform.parent);
            // Once the house starts talking, its shown text is recorded and E pages it on, so
            // later passes are not blocked by the message.
            if (house.initiated)
            {
                said.Add(Shown(house.MessageBoxObject));
                Tap(KeyCode.E);
            }
            // The first door replaces the start room.
            if (pass == 1) Assert.Null(GameObject.Find("StartHouse/StartRoom"));
            // The count lags four doors behind: passes 1 to 4 give 0, pass 5 gives 1, pass 12
            // gives 8.
            Assert.Equal(System.Math.Max(0, pass - 4), builder.roomCount);
            // Tearing is expected only from room 9 on.
            Assert.Equal(builder.roomCount > 8, Game3DGlitchManager.manager.canTear);
            Transform room = rooms.Last();
            if (room != null && room.GetComponent<ChaseRoomFurniture3D>() != null)
            {
                // Rooms after the second are expected to hold at least three pieces of furniture,
                // earlier ones fewer.
                Assert.Equal(builder.roomCount > 2, room.GetComponent<ChaseRoomFurniture3D>().furnitureList.Count >= 3);
                bool blackWhite = room.Find("BlackWhite").gameObject.activeSelf;
                // The BlackWhite child is expected to be active only in rooms 8 and 12.
                Assert.Equal(builder.roomCount == 8 || builder.roomCount == 12, blackWhite);
            }
        }
        // The last entry is the null parent of the abyss, so the hallway is the room before it.
        Assert.StartsWith("Hallway", rooms[rooms.Count - 2].name);
        Assert.Null(Player3D.player.transform.parent);
        // The abyss holds its end trigger, and the arm from the hand scene does not exist on this
        // path.
        Assert.NotNull(GameObject.Find("Abyss(Clone)/BuddyEndTrigger(Clone)"));
        Assert.Null(GameObject.Find("Arm"));
        // The house's first three lines count the runs, and its last one starts with a welcome.
        Assert.Equal(new[] { "Run 0. ", "Run 1. ", "Run 2. " }, said.Take(3));
        Assert.StartsWith("Welcome", said.Last());
        Assert.True(Host.Errors.Count == 0, Host.Errors.FirstOrDefault());
    }

    [Fact]
    public void TheHandBreaksTheDoorReachesAndOnCatchingThePlayerStartsOverWithASpilledWord()
    {
        ChaseHouseBuilder builder = Start();
        PassNextDoor();
        // The body only once through: this scene's hand appears just past the doorway, where the walk through still is when the door locks.
        Player3D.player.gameObject.AddComponent<BoxCollider>();
        Hold(KeyCode.W, 0.5f);
        // The room's last child is taken as the door the hand forces open.
        Transform door = Player3D.player.transform.parent.Cast<Transform>().Last();
        Transform arm = GameObject.Find("Arm").transform;
        Game.Run(1f);
        Assert.True(door.GetComponent<ChaseDoor3D>().forceOpening);
        Assert.True(GameObject.Find("DoorArm").GetComponent<MeshRenderer>().enabled);
        // The arm's z scale is its reach; it is expected to grow over the next second.
        float reach = arm.localScale.z;
        Game.Run(1f);
        Assert.True(arm.localScale.z > reach);

        Transform hand = GameObject.Find("HandModel").transform;
        // Two frames after touching the hand, the player is expected back at the start point,
        // unparented and frozen, with one room left under StartHouse.
        Player3D.player.transform.position = hand.position;
        Host.Step(Game.Frame);
        Host.Step(Game.Frame);
        Assert.True(Vector3.Distance(new Vector3(0f, 1.5f, 0f), Player3D.player.transform.position) < 0.05f);
        Assert.Null(Player3D.player.transform.parent);
        Assert.True(Player3D.Frozen());
        Assert.Equal(0, builder.prevRoomCount);
        Assert.Single(builder.allRooms);
        Assert.Equal(GameObject.Find("StartHouse").transform, builder.allRooms[0].transform.parent);
        Assert.Equal("CAUGHT", GameObject.Find("Spiller/Words/Word").GetComponent<TextMesh>().text);
        // After 2.1 seconds the freeze and the black screen are expected to be gone.
        Game.Run(2.1f);
        Assert.False(Player3D.Frozen());
        Assert.Null(GameObject.Find("BlackScreen"));
        Assert.True(Host.Errors.Count == 0, Host.Errors.FirstOrDefault());
    }

    [Fact]
    public void TheHallDoorIsPushedAwayTwiceAsThePlayerComesNear()
    {
        Start();
        GameObject hallDoor = Node("HallDoor");
        // The door starts at z 12, with push targets at z 20 and then z 30.
        hallDoor.transform.position = new Vector3(50f, 0f, 12f);
        Add<HallDoorPusher>(hallDoor, "firstZ", 20f, "secondZ", 30f);
        Game.Run(0.5f);
        // With the player far off, the door stays put.
        Assert.Equal(12f, hallDoor.transform.position.z);
        Transform player = Player3D.player.transform;
        // Each pass puts the player 7 units short of the door: the door goes 12 to 20, then 20 to
        // 30, and the third pass leaves it at 30.
        for (int push = 0; push < 3; push++)
        {
            player.position = new Vector3(50f, 1.5f, hallDoor.transform.position.z - 7f);
            Game.Run(1.5f);
        }
        // Compared to one decimal place.
        Assert.Equal(30f, hallDoor.transform.position.z, 1);
        Assert.True(Host.Errors.Count == 0, Host.Errors.FirstOrDefault());
    }
}
