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
}
