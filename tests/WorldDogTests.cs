/*
 * Tests for the dog's overworld behaviour. Each test builds a small scene inside a Load callback,
 * storing the created objects in locals declared before it. It then drives the game by stepping
 * frames, pressing or holding keys, or running for set times. Finally it checks positions, active
 * flags, shown text, audio and saved prefs, and all but one test end by asserting no errors were
 * logged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;
using static OverworldScene;

public class WorldDogTests
{
    // Too far from the player the dog runs back on a grid path that goes round the wall between them, never through it.
    [Fact]
    public void TheDogRunsRoundAWallBackToThePlayer()
    {
        // Assigned inside the Load callback and read after it returns.
        DogFollow dog = null;
        Bounds wall = default(Bounds);
        Load(() =>
        {
            // The wall is centred at x = -2.5, between the dog's start at x = -5 and the positions
            // to its right.
            wall = Box2D("Wall", new Vector3(-2.5f, 0f, 0f), 1f, false).GetComponent<BoxCollider2D>().bounds;
            dog = Dog(new Vector3(-5f, 0f, 0f));
        });

        bool throughWall = false;
        // Checks every frame for three seconds, so a single pass through the wall is caught even
        // if the dog ends up outside it.
        for (float t = 0; t < 3f; t += Game.Frame)
        {
            Host.Step(Game.Frame);
            // The position is moved onto the wall's centre z so only x and y decide containment,
            // and the |= keeps the flag set once any frame hits the wall.
            throughWall |= wall.Contains(new Vector3(dog.transform.position.x, dog.transform.position.y, wall.center.z));
        }
        Assert.False(throughWall);
        Assert.True(Vector2.Distance(dog.transform.position, Player2D.player.transform.position) < 2f, dog.transform.position.ToString());
        AssertNoErrors();
    }

    // A target the walls box in gives no path; past 12 units the dog teleports 10 below or above the player.
    [Fact]
    public void ABoxedInTargetGivesNoPathAndAFarDogTeleports()
    {
        DogFollow dog = null;
        Load(() =>
        {
            // The four walls sit left, right, above and below the cell (6, 0), closing it on every
            // side.
            foreach (Vector3 at in new[] { new Vector3(6f, 1f, 0f), new Vector3(6f, -1f, 0f), new Vector3(5f, 0f, 0f), new Vector3(7f, 0f, 0f) })
                Box2D("Wall", at, 1f, false);
            // Starts at y = -20, far past the teleport range, so by the time Load returns the dog
            // is expected at y = -10 to one decimal place.
            dog = Dog(new Vector3(0f, -20f, 0f));
        });
        AIPathController path = dog.GetComponent<AIPathController>();
        Assert.Equal(-10f, dog.transform.position.y, 1);
        // Moving the dog to (0, 3) gives both path queries a known start point.
        dog.transform.position = new Vector3(0f, 3f, 0f);
        path.SetTarget(new Vector2(6f, 0f));
        Assert.Empty(path.GetTargetPath());
        path.SetTarget(new Vector2(3f, 3f));
        // The sixth point of the path from (0, 3) is expected to be the target itself.
        Assert.Equal(new Vector2(3f, 3f), path.GetTargetPath()[5]);
    }

    // The fifth pet of the dog in a visit gets the buddy's line, once for the save.
    [Fact]
    public void TheFifthPetGetsTheBuddysLineOnce()
    {
        NPC dog = null, buddy = null;
        Load(() =>
        {
            buddy = Npc("Buddy", new Vector3(4f, 0f, 0f));
            Say(buddy, Line("You love that dog."));
            dog = Npc("Dog");
            // The pet event gets the buddy through its petBuddyNPC field.
            Say(dog, Line("Woof."), Do<Event_PetDog>(dog, ("petBuddyNPC", buddy)));
        });
        MessageBox buddyBox = buddy.MessageBoxObject.GetComponent<MessageBox>();

        // Six pets instead of five, so the sixth checks that the buddy's line does not come again.
        for (int pet = 1; pet <= 6; pet++)
        {
            Press(KeyCode.Space);
            Assert.Equal("Woof.", Typed(dog.MessageBoxObject.GetComponent<MessageBox>()));
            // The second press moves past "Woof." and runs the pet event, so the buddy's box is
            // read after it.
            Press(KeyCode.Space);
            Assert.Equal(pet == 5 ? new[] { "You love that dog." } : new string[0], ReadAll(buddyBox));
        }
        // The once-per-save rule shows as a PetBuddy pref of 1 after six pets.
        Assert.Equal(1, ZPlayerPrefs.GetInt("PetBuddy"));
        AssertNoErrors();
    }

    // In the bad place the dog runs off left and, once 10 units away, is gone; the dialogue then goes on.
    [Fact]
    public void InTheBadPlaceTheDogRunsOff()
    {
        NPC npc = null;
        DogFollow dog = null;
        Load(() =>
        {
            dog = Dog(new Vector3(-1f, 0f, 0f));
            npc = Npc("Bad Place");
            // An inactive DogMark is made the NPC's first child, and the test later expects it to
            // be active.
            GameObject mark = new GameObject("DogMark");
            mark.SetActive(false);
            mark.transform.SetParent(npc.transform, false);
            mark.transform.SetSiblingIndex(0);
            Say(npc, Line("Hey!"), Do<BadPlaceDogEvent>(npc), Line("Gone."));
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        Assert.Equal("Hey!", Typed(box));
        // Moving past "Hey!" runs the event, which must finish before "Gone." shows; by then the
        // dog is off and more than 9 units left of its start at x = -1.
        Press(KeyCode.Space);
        Assert.Equal("Gone.", Typed(box));
        Assert.False(dog.gameObject.activeSelf);
        Assert.True(dog.transform.position.x < -10f);
        Assert.True(npc.transform.GetChild(0).gameObject.activeSelf);
        AssertNoErrors();
    }

    // The dog, called to the boat, walks to it through anything and boards: the boat's dog and the second dummy show.
    [Fact]
    public void TheDogBoardsTheBoat()
    {
        NPC boat = null;
        DogFollow dog = null;
        GameObject boatDog = null, dummy2 = null;
        Load(() =>
        {
            dog = Dog(new Vector3(2f, -2f, 0f));
            // Gives the dog its own collider and rigidbody, so the walk to the boat runs with
            // physics components present.
            dog.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
            dog.gameObject.AddComponent<Rigidbody2D>();
            boat = Npc("Boat", new Vector3(3f, -2f, 0f));
            boatDog = new GameObject("BoatDog", typeof(Animator));
            dummy2 = new GameObject("Dummy2");
            dummy2.SetActive(false);
            // The same dog is passed under "d" as the component and under both "Dog" and
            // "actualDog" as its GameObject.
            Say(boat, Line("Hop in!"), Do<Event_DogBoat>(boat, ("d", dog), ("boatDog", boatDog), ("Dog", dog.gameObject), ("playerDummy1", new GameObject("Dummy1")),
                ("playerDummy2", dummy2), ("actualDog", dog.gameObject)), Line("All aboard."));
        });
        MessageBox box = boat.MessageBoxObject.GetComponent<MessageBox>();

        // The dialogue is started by the animation event of that name, not by a key press.
        AnimationEvent(boat, "StartDialougeFromAnimation");
        Assert.Equal("Hop in!", Typed(box));
        Press(KeyCode.Return);
        // Two seconds leave time for the walk and boarding before the next line is read.
        Game.Run(2f);
        Assert.Equal("All aboard.", Typed(box));
        Assert.Equal((false, true, true), (dog.gameObject.activeSelf, boatDog.activeSelf, dummy2.activeSelf));
        AssertNoErrors();
    }

    // In the left tunnel the paddle hums louder the nearer the player comes; the sleeping dog there shows, barking, once the
    // paddle is held and the player has moved off.
    [Fact]
    public void ThePaddleHumsNearerAndTheDogShowsOnceItIsHeld()
    {
        AudioSource hum = null;
        DogFollow dog = null;
        Load(() =>
        {
            Darkness();
            dog = Dog(new Vector3(2f, 0f, 0f));
            // The dog starts disabled, unrendered and with its collider off; only the cave
            // activation is expected to turn it back on.
            dog.enabled = false;
            dog.GetComponent<SpriteRenderer>().enabled = false;
            dog.gameObject.AddComponent<BoxCollider2D>().enabled = false;
            BootScene.Set(dog.gameObject.AddComponent<Dog_CaveActivation>(), "activationDistance", 1.5f);
            hum = new GameObject("LeftTunnel").AddComponent<AudioSource>();
            GameObject paddle = new GameObject("Paddle");
            new GameObject("Glow").transform.SetParent(paddle.transform, false);
            LeftTunnelController tunnel = hum.gameObject.AddComponent<LeftTunnelController>();
            // Fields are set by name, and the paddle given for the not-yet-visited-boat case has a
            // Glow child.
            foreach (var f in new (string, object)[] { ("dog", dog.gameObject), ("minXPos", -5f), ("invisibleWall", new GameObject("Wall")), ("paddle_HasVisitedBoat", new GameObject("Paddle2")),
                ("paddle_HasNotVisitedBoat", paddle), ("buddyDarknessTrigger", new GameObject("DarkTalk")), ("buddyWarningTrigger", new GameObject("WarnTalk")) })
                BootScene.Set(tunnel, f.Item1, f.Item2);
        });
        Game.Run(0.2f);
        // The volume after 0.2 s is the baseline for the louder check.
        float far = hum.volume;

        Hold(KeyCode.A, 0.4f);
        Assert.True(hum.volume > far + 0.03f, far + " " + hum.volume);
        // Moving alone doesn't wake the dog while the paddle isn't held.
        Assert.False(dog.enabled);
        Menu.inventoryItems.Add(Item("Paddle", ItemDictionary.item.paddle));
        // One frame after the paddle goes into the inventory, the dog must be enabled, visible and
        // playing its audio.
        Host.Step(Game.Frame);
        Assert.True(dog.enabled && dog.GetComponent<SpriteRenderer>().enabled && dog.GetComponent<AudioSource>().isPlaying);
        AssertNoErrors();
    }

    // In the tunnel the dog, after its wait, trots after the player along the tunnel, staying a little behind.
    [Fact]
    public void InTheTunnelTheDogTrotsBehindThePlayer()
    {
        NPC dog = null;
        Load(() =>
        {
            dog = Npc("TunnelDog", new Vector3(-1f, -1f, 0f));
            // The NPC starts disabled, and the test expects the tunnel follow to enable it after
            // the wait.
            dog.enabled = false;
            DogFollowTunnel trot = dog.gameObject.AddComponent<DogFollowTunnel>();
            foreach (var f in new (string, object)[] { ("moveSpeed", 3f), ("waitTime", 0.5f), ("xDistance", 1f) }) BootScene.Set(trot, f.Item1, f.Item2);
        });

        Hold(KeyCode.D, 0.4f);
        // After 0.4 s, less than the 0.5 s wait, the dog hasn't moved from x = -1.
        Assert.Equal(-1f, dog.transform.position.x);
        Game.Run(0.2f);
        Assert.True(dog.enabled);
        Hold(KeyCode.D, 0.6f);
        Game.Run(1f);
        // The dog ends xDistance (1 unit) behind the player's x, to one decimal place, and sits
        // facing right once the player stops.
        Assert.Equal(Player2D.player.transform.position.x - 1f, dog.transform.position.x, 1);
        Assert.True(Holds(dog.GetComponent<Animator>(), "Sit_Right"));
        AssertNoErrors();
    }
}
