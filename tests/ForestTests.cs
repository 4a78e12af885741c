using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player3DScene;

public class ForestTests
{
    /// <summary>
    /// Builds a player at height 1.5 over a 1000 by 1000 floor, adds health and the forest, and
    /// returns the manager captured from inside the Load callback.
    /// </summary>
    static ForestEventManager Start(bool forest = true)
    {
        ForestEventManager manager = null;
        Load(() =>
        {
            Palette();
            Health(Player(new Vector3(0f, 1.5f, 0f)));
            Node("Floor", null, typeof(BoxCollider)).transform.localScale = new Vector3(1000f, 1f, 1000f);
            manager = Forest();
        });
        return manager;
    }

    static NPC Buddy { get { return GameObject.Find("Buddy").GetComponent<NPC>(); } }

    [Fact]
    public void ATileEnteredAddsItsEightNeighboursLinkedAround()
    {
        ForestTile start = null;
        Load(() =>
        {
            GameObject player = Player(new Vector3(0f, 1.5f, 0f)).gameObject;
            player.AddComponent<BoxCollider>();
            player.tag = "Player";
            GameObject prefab = Host.Prefab(() =>
            {
                GameObject t = Node("Tile", null, typeof(BoxCollider));
                t.GetComponent<BoxCollider>().isTrigger = true;
                t.GetComponent<BoxCollider>().size = new Vector3(50f, 10f, 50f);
                Node("Ground", t.transform);
                Node("Tree", Node("Trees", t.transform).transform);
                // The offsets of 50 match the 50 by 50 trigger, so neighbours land one tile width
                // apart, e.g. the east tile at (50, 0, 0) and the north-west at (-50, 0, 50).
                Add<ForestTile>(t, "tileXOffset", 50f, "tileZOffset", 50f, "maxX", 25f, "maxZ", 25f);
                return t;
            });
            // Only the start tile is placed by hand, and its own prefab becomes the tilePrefab it
            // spawns neighbours from.
            start = Object.Instantiate(prefab, Node("Forest").transform).GetComponent<ForestTile>();
            BootScene.Set(start, "tilePrefab", prefab);
            start.isStartTile = true;
        });
        // Two frames let the player's collider meet the start tile's trigger and the eight
        // neighbours spawn, giving nine children under Forest.
        Host.Step(Game.Frame);
        Host.Step(Game.Frame);
        Assert.Equal(9, GameObject.Find("Forest").transform.childCount);
        Assert.Equal(new Vector3(50f, 0f, 0f), start.eastTile.transform.position);
        Assert.Equal(new Vector3(-50f, 0f, 50f), start.northWestTile.transform.position);
        // Links are checked across sides and corners: east's west is the start, east's north-west
        // is the start's north, and north-east's south is east.
        Assert.Equal(start.gameObject, start.eastTile.GetComponent<ForestTile>().westTile);
        Assert.Equal(start.northTile, start.eastTile.GetComponent<ForestTile>().northWestTile);
        Assert.Equal(start.eastTile, start.northEastTile.GetComponent<ForestTile>().southTile);
        // In a spawned tile, the tree under the second child Trees must be named ForestTree.
        Assert.Equal("ForestTree", start.northEastTile.transform.GetChild(1).GetChild(0).name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FollowersComeOnceSwordAndLanternAreHeldAndFarOutTheFogClosesOnTheBuddysFirstLine()
    {
        Start();
        // Fog starts at 15 to 100, so the later check that its end distance drops below 100 shows
        // the fog closing in.
        RenderSettings.fogStartDistance = 15f;
        RenderSettings.fogEndDistance = 100f;
        foreach (string item in new[] { "Sword", "Lantern" })
        {
            GameObject pickup = Node(item + "Pickup", null, typeof(BoxCollider));
            // Both pickups sit straight ahead of the player, and two taps of E must leave the
            // player holding both and ready for the forest.
            pickup.transform.position = new Vector3(0f, 1.5f, item == "Sword" ? 2f : 2.5f);
            Add<GrabItem3D>(pickup, "item", Hand.Find(item).gameObject, "disableOnGrab", true);
        }
        Game.Run(0.5f);
        Follower3D grin = GameObject.Find("SpotA/Grin").GetComponent<Follower3D>();
        Assert.False(grin.enabled);
        Tap(KeyCode.E);
        Tap(KeyCode.E);
        Host.Step(Game.Frame);
        Assert.True(Player3D.player.ReadyForForest());
        Assert.True(GameObject.Find("Party").GetComponent<NPC>().initiated);
        Assert.Null(GameObject.Find("ForestColliders"));
        Assert.True(grin.enabled && GameObject.Find("SpotB/France").GetComponent<Follower3D>().enabled);

        // Holding W for 21 seconds must carry the player past z 200 with Grin following beyond z
        // 30 before the buddy speaks; 14 more seconds must close the fog, set the background red
        // to 0.098 and start the buddy's first line.
        Hold(KeyCode.W, 21f);
        Assert.True(Player3D.player.transform.position.z > 200f);
        Assert.True(grin.transform.position.z > 30f);
        Assert.False(Buddy.initiated);
        Game.Run(14f);
        Assert.True(RenderSettings.fogEndDistance < 100f);
        Assert.Equal(.098f, FPSCamera.cam.GetComponent<Camera>().backgroundColor.r, 2);
        Assert.True(Buddy.initiated);
        Assert.Equal("Line 0", Buddy.GetDialogue()[0].text);
        Assert.Empty(Host.Errors);
    }

    // The player turns to each enemy that comes near and strikes it with the sword (its events played), then faces ahead again.
    static void Fight()
    {
        Transform player = Player3D.player.transform;
        // Only enemies whose box collider is still enabled are fought, and any more than 3 units
        // away on the ground plane are left alone.
        foreach (EnemyChase3D enemy in Object.FindObjectsOfType<EnemyChase3D>().Where(e => e.GetComponent<BoxCollider>().enabled))
        {
            // The enemy's position is brought to the player's height so LookAt turns the player
            // only about the vertical axis.
            Vector3 at = new Vector3(enemy.transform.position.x, player.position.y, enemy.transform.position.z);
            if (Vector3.Distance(at, player.position) > 3f) continue;
            player.LookAt(at);
            Tap(KeyCode.Mouse0);
            SwordSwing3D sword = Hand.Find("Sword").GetComponent<SwordSwing3D>();
            sword.AttemptHit();
            sword.EndSwing();
            // Rotation goes back to identity so later steps move the player straight ahead again.
            player.rotation = Quaternion.identity;
        }
    }

    [Fact]
    public void ForestTimelineSendsWavesTakesThePartyAndTheBuddySpeaksAtKillsAndBodies()
    {
        ForestEventManager manager = Start();
        Hand.Find("Sword").gameObject.SetActive(true);
        Hand.Find("Lantern").gameObject.SetActive(true);
        Host.Step(Game.Frame);
        // canBegin is set only after a frame with the sword and lantern shown; it starts the
        // timeline.
        manager.canBegin = true;
        var said = new System.Collections.Generic.List<string>();
        string last = null;
        // Each frame the buddy's first line is sampled and recorded when it changes; the loop
        // stops after six lines or 100 simulated seconds, and the fourth and sixth lines ask after
        // France and Grin.
        for (float t = 0; t < 100f && said.Count < 6; t += Game.Frame)
        {
            Fight();
            Host.Step(Game.Frame);
            string now = Buddy.initiated ? Buddy.GetDialogue()[0].text : last;
            if (now != last) said.Add(now);
            last = now;
        }
        Assert.Equal(new[] { "Line 0", "Line 1", "Line 2", "Where is France?", "Line 4", "Where is Grin?" }, said);
        Follower3D grin = manager.followerController.followerA;
        Assert.True(grin.GetComponent<SpriteRenderer>().enabled);
        // Grin ends up visible 2.75 units from the player on the ground plane, to one decimal.
        Assert.Equal(2.75f, Vector3.Distance(new Vector3(grin.transform.position.x, 0f, grin.transform.position.z), new Vector3(Player3D.player.transform.position.x, 0f, Player3D.player.transform.position.z)), 1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EachHitAddsToHealthWhichFallsBackToTenAndAtFortyThePlaygroundOpens()
    {
        MiniGameController playground = null;
        Load(() =>
        {
            Palette();
            Player3D player = Player(new Vector3(0f, 1.5f, 0f));
            Node("Floor", null, typeof(BoxCollider)).transform.localScale = new Vector3(1000f, 1f, 1000f);
            playground = Playground(player, g => Lines("Let's play, Ann!"));
            Health(player, playground);
        });
        Material health = GameObject.Find("Dissolver").GetComponent<Renderer>().material;
        EnemyChase3D enemy = Enemy(new Vector3(0f, 1.5f, 2f));
        Host.Step(Game.Frame);
        Host.Step(Game.Frame);
        // Health is shown as alpha out of 40: an enemy 2 units away gives 12.75 within two frames,
        // and two seconds after it is gone the value has fallen back to 10.
        Assert.Equal(12.75f / 40f, health.color.a, 3);
        Object.Destroy(enemy.gameObject);
        Game.Run(2f);
        Assert.Equal(10f / 40f, health.color.a, 3);

        Enemy(new Vector3(0f, 1.5f, 2f));
        // With a new enemy the forest remains after 5.5 seconds; 0.6 seconds more must replace it
        // with EndGameScene, put the player at (0, 1.5, 50), hide the sword and start the
        // playground dialogue.
        Game.Run(5.5f);
        Assert.NotNull(GameObject.Find("Forest"));
        Game.Run(0.6f);
        Assert.Null(GameObject.Find("Forest"));
        Assert.NotNull(GameObject.Find("EndGameScene"));
        Assert.Equal(new Vector3(0f, 1.5f, 50f), Player3D.player.transform.position);
        Assert.False(Hand.Find("Sword").gameObject.activeSelf);
        Assert.True(playground.GetComponent<NPC>().initiated);
        Assert.Empty(Host.Errors);
    }
}
