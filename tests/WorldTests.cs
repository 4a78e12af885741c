using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;
using static WorldScene;

public class WorldTests
{
    // From its saved position the player walks 2.75 u/s through a trigger to an NPC's box, stops there and talks to it.
    [Fact]
    public void HeldDWalksThroughTriggersToASolidBoxAndSpaceTalksToTheNpcFaced()
    {
        NPC npc = null;
        Load(() =>
        {
            Box2D("Patch", new Vector3(0.9f, 0f, 0f), 0.2f, true);
            npc = Npc("Blug", new Vector3(1.8f, 0f, 0f));
            Say(npc, Line("Hi."));
        }, () => ZPlayerPrefs.SetString("PlayerPosition", "0.5/0/0"));
        Transform player = Player2D.player.transform;
        Assert.Equal(new Vector3(0.5f, 0f, 15f), player.position);

        Host.Press(KeyCode.D);
        Game.Run(0.2f);
        Assert.Equal(0.5f + 2.75f * 0.2f, player.position.x, 2);
        Game.Run(1f);
        Host.Release(KeyCode.D);
        Host.Step(Game.Frame);
        Assert.InRange(player.position.x, 1.64f - 0.16f - 0.05f, 1.64f - 0.16f);
        Press(KeyCode.Space);
        Assert.Equal(new[] { "Hi." }, ReadAll(npc.MessageBoxObject.GetComponent<MessageBox>()));
        AssertNoErrors();
    }

    // Walking into a door's trigger fades to the next room: rooms swap, the player is placed, the room's darkness, RoomID and the
    // save are set, the dog stays only in Hub, the camera is fixed on the room. A locked door only unfreezes the player.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ADoorTriggerFadesToTheNextRoomUnlessLocked(bool locked)
    {
        GameObject hub = null, cellar = null, fade = null;
        Door door = null;
        DogFollow dog = null;
        Load(() =>
        {
            hub = new GameObject("Hub");
            cellar = new GameObject("Cellar");
            cellar.SetActive(false);
            CameraController room = cellar.AddComponent<CameraController>();
            (room.roomID, room.cameraFollowDisabled) = (4, true);
            cellar.transform.position = new Vector3(20f, 5f, 0f);
            fade = new GameObject("SceneFade", typeof(Animator), typeof(SceneFade));
            fade.SetActive(false);
            door = Box2D("Door", new Vector3(0f, -0.6f, 0f), 0.3f, true, "Door").AddComponent<Door>();
            door.locked = locked;
            foreach (var f in new (string, object)[] { ("fade", fade), ("objectToHide", hub), ("objectToShow", cellar), ("newPlayerPos", new Vector2(20f, 4f)), ("newDarkness", 0.6f) })
                BootScene.Set(door, f.Item1, f.Item2);
            Darkness();
            dog = Dog(new Vector3(-1f, 0f, 0f));
        });
        Body();

        Hold(KeyCode.S, 0.3f);
        Assert.Equal(!locked, fade.activeSelf);
        Assert.Equal(locked, !Player2D.player.Frozen());
        if (locked) return;
        AnimationEvent(fade.GetComponent<SceneFade>(), "UpdateObjects");
        AnimationEvent(fade.GetComponent<SceneFade>(), "hideSelf");
        Game.Run(0.5f);
        Assert.Equal((false, true, false), (hub.activeSelf, cellar.activeSelf, dog.gameObject.activeSelf));
        Assert.Equal(new Vector3(20f, 4f, 1f), Player2D.player.transform.position);
        Assert.Equal((4, "20/4/1", 0.6f), (ZPlayerPrefs.GetInt("RoomID"), ZPlayerPrefs.GetString("PlayerPosition"), DarknessController.darknessController.GetDarkness()));
        Assert.Equal(new Vector3(20f, 5f, -10f), Camera.main.transform.position);
        Assert.False(fade.activeSelf);
        Assert.False(Player2D.player.Frozen());
        AssertNoErrors();
    }
}
