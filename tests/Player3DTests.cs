using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player3DScene;

public class Player3DTests
{
    [Fact]
    public void PlayerWalksOnTheGroundLooksAroundAndTalksFrozen()
    {
        NPC npc = null;
        Load(() =>
        {
            Player(new Vector3(0f, 2f, 0f));
            Node("Ground", null, typeof(BoxCollider)).transform.localScale = new Vector3(100f, 1f, 100f);
            npc = Npc("Grin", new Vector3(0f, 1.5f, 2.5f), null, "Hello.");
        });
        Host.Step(Game.Frame);
        Assert.Equal(3, ZPlayerPrefs.GetInt("GameSection"));
        Assert.Equal(BuildIndex, ZPlayerPrefs.GetInt("SceneID"));

        Transform player = Player3D.player.transform;
        Hold(KeyCode.S, 0.5f);
        Assert.True(player.position.z < -1f);
        Assert.True(player.position.y < 2f && player.position.y >= 1.5f);
        Hold(KeyCode.W, 0.5f);
        Tap(KeyCode.L);
        Assert.NotEqual(0f, player.eulerAngles.y);
        Tap(KeyCode.J);
        Assert.Equal(0f, player.eulerAngles.y, 3);

        player.position = new Vector3(0f, 1.5f, 0f);
        Tap(KeyCode.E);
        Assert.True(npc.initiated);
        Assert.True(Player3D.Frozen());
        Game.Run(0.5f);
        Assert.Equal("Hello. ", Shown(npc.MessageBoxObject));
        Hold(KeyCode.W, 0.3f);
        Assert.Equal(0f, player.position.z, 3);
        Tap(KeyCode.E);
        Assert.False(npc.initiated);
        Assert.False(Player3D.Frozen());
        Assert.Empty(Host.Errors);
    }
}
