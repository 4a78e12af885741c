using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player3DScene;

public class ForestTests
{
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
                Add<ForestTile>(t, "tileXOffset", 50f, "tileZOffset", 50f, "maxX", 25f, "maxZ", 25f);
                return t;
            });
            start = Object.Instantiate(prefab, Node("Forest").transform).GetComponent<ForestTile>();
            BootScene.Set(start, "tilePrefab", prefab);
            start.isStartTile = true;
        });
        Host.Step(Game.Frame);
        Host.Step(Game.Frame);
        Assert.Equal(9, GameObject.Find("Forest").transform.childCount);
        Assert.Equal(new Vector3(50f, 0f, 0f), start.eastTile.transform.position);
        Assert.Equal(new Vector3(-50f, 0f, 50f), start.northWestTile.transform.position);
        Assert.Equal(start.gameObject, start.eastTile.GetComponent<ForestTile>().westTile);
        Assert.Equal(start.northTile, start.eastTile.GetComponent<ForestTile>().northWestTile);
        Assert.Equal(start.eastTile, start.northEastTile.GetComponent<ForestTile>().southTile);
        Assert.Equal("ForestTree", start.northEastTile.transform.GetChild(1).GetChild(0).name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FollowersComeOnceSwordAndLanternAreHeldAndFarOutTheFogClosesOnTheBuddysFirstLine()
    {
        Start();
        RenderSettings.fogStartDistance = 15f;
        RenderSettings.fogEndDistance = 100f;
        foreach (string item in new[] { "Sword", "Lantern" })
        {
            GameObject pickup = Node(item + "Pickup", null, typeof(BoxCollider));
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

        Hold(KeyCode.W, 9f);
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
}
