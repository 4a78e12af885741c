/*
 * Drives a 3D player scene through simulated frames and key input and checks the outcome. The
 * first test builds a player above a large box collider and a talking NPC, then checks the saved
 * section and scene ids. It then walks with S and W, turns with L and J, and talks with E,
 * checking that talking freezes movement until a second E. The second test swings the sword at one
 * of two enemies and then puts an inventory item back into the world. Both tests end by asserting
 * that the host logged no errors.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player3DScene;

public class Player3DTests
{
    [Fact]
    public void PlayerWalksOnTheGroundLooksAroundAndTalksFrozen()
    {
        // Assigned inside the Load callback, so it is declared here to stay readable once the
        // scene is built.
        NPC npc = null;
        Load(() =>
        {
            Player(new Vector3(0f, 2f, 0f));
            // A 100 by 1 by 100 box gives the player a floor under every position reached by the
            // holds below.
            Node("Ground", null, typeof(BoxCollider)).transform.localScale = new Vector3(100f, 1f, 100f);
            npc = Npc("Grin", new Vector3(0f, 1.5f, 2.5f), null, "Hello.");
            npc.MessageBoxObject.transform.GetChild(0).GetChild(1).gameObject.AddComponent<MessageBoxFixer3D>();
        });
        // One frame lets the scene start before the saved section and scene ids are read.
        Host.Step(Game.Frame);
        Assert.Equal(3, ZPlayerPrefs.GetInt("GameSection"));
        Assert.Equal(BuildIndex, ZPlayerPrefs.GetInt("SceneID"));

        Transform player = Player3D.player.transform;
        Hold(KeyCode.S, 0.5f);
        Assert.True(player.position.z < -1f);
        // Starting at height 2, half a second on S must move the player past z -1 and leave it
        // resting between 1.5 and 2 rather than falling.
        Assert.True(player.position.y < 2f && player.position.y >= 1.5f);
        Hold(KeyCode.W, 0.5f);
        // L turns the player off 0 degrees, and J turns it back to 0 within three decimals.
        Tap(KeyCode.L);
        Assert.NotEqual(0f, player.eulerAngles.y);
        Tap(KeyCode.J);
        Assert.Equal(0f, player.eulerAngles.y, 3);

        // The player is put back at the origin at the NPC's height, 2.5 units behind it, before E
        // starts the talk.
        player.position = new Vector3(0f, 1.5f, 0f);
        Tap(KeyCode.E);
        Assert.True(npc.initiated);
        Assert.True(Player3D.Frozen());
        // Half a second lets the line be written out; the shown text ends with a space after
        // "Hello.".
        Game.Run(0.5f);
        Assert.Equal("Hello. ", Shown(npc.MessageBoxObject));
        // A render queue of 4001 on that child is the effect checked for the MessageBoxFixer3D
        // added during load.
        Assert.Equal(4001, npc.MessageBoxObject.transform.GetChild(0).GetChild(1).GetComponent<Renderer>().material.renderQueue);
        // While frozen, holding W must leave z at 0 to three decimals.
        Hold(KeyCode.W, 0.3f);
        Assert.Equal(0f, player.position.z, 3);
        Tap(KeyCode.E);
        Assert.False(npc.initiated);
        Assert.False(Player3D.Frozen());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SwordKillsTheEnemyAimedAtAndMortonIsPutDownOnTheFloor()
    {
        EnemyChase3D aimed = null, other = null;
        GameObject morton = null;
        Load(() =>
        {
            Palette();
            Health(Player(new Vector3(0f, 1.5f, 0f)));
            Node("Floor", null, typeof(BoxCollider)).transform.localScale = new Vector3(100f, 1f, 100f);
            Add<ForestEventManager>(Node("ForestEvents"));
            aimed = Enemy(new Vector3(0f, 1.5f, 2.5f));
            // The second enemy stands to the side at x 2.5, so only the enemy straight ahead at z
            // 2.5 is in the swing's line.
            other = Enemy(new Vector3(2.5f, 1.5f, 0f));
            morton = Node("Morton", null, typeof(CharacterKnocker3D));
            morton.SetActive(false);
            // The inactive Morton node is set into the player's private mortonActor field; putting
            // Morton down reactivates it.
            BootScene.Set(Object.FindObjectOfType<Player3D>(), "mortonActor", morton);
        });
        SwordSwing3D sword = Hand.Find("Sword").GetComponent<SwordSwing3D>();
        sword.gameObject.SetActive(true);
        // The left mouse button only triggers the Swing animation, so the hit and the end of the
        // swing are then called directly.
        Tap(KeyCode.Mouse0);
        Assert.True(Host.Triggered(sword.GetComponent<Animator>(), "Swing"));
        sword.AttemptHit();
        sword.EndSwing();
        // The hit enemy has its collider turned off and its animator stopped at speed 0, while the
        // other enemy keeps its collider.
        Assert.False(aimed.GetComponent<BoxCollider>().enabled);
        Assert.Equal(0f, aimed.GetComponent<Animator>().speed);
        Assert.True(other.GetComponent<BoxCollider>().enabled);

        sword.gameObject.SetActive(false);
        Hand.Find("MortonInventory").gameObject.SetActive(true);
        // After holding K and pressing E, the hand item is hidden and Morton is active with its
        // knocker off. Morton rests at y 0.5, the top of the floor box of height 1 centred at 0.
        Hold(KeyCode.K, 0.3f);
        Tap(KeyCode.E);
        Assert.False(Hand.Find("MortonInventory").gameObject.activeSelf);
        Assert.True(morton.activeSelf);
        Assert.False(morton.GetComponent<CharacterKnocker3D>().enabled);
        Assert.Equal(0.5f, morton.transform.position.y, 3);
        Assert.Empty(Host.Errors);
    }
}
