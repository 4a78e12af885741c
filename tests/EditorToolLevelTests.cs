/*
 * Checks the level-building edit-mode tools: the dock, water edge, grass and tree region
 * generators. Each test builds a scene through Load holding the tool and the objects it reads, and
 * sets the tool's fields by name with BootScene.Set. It then ticks a toggle through Toggle so the
 * tool acts on the next frame, and reads back the hierarchy the tool left. Positions are compared
 * as rounded strings from At. Prefab, Water and Grass build the shared inputs, and Names and Last
 * turn results into strings the tests can compare.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EditorToolScene;

public class EditorToolLevelTests
{
    // A prefab with a sprite, and a child "Fill" whose sprite is off until filled.
    static GameObject Prefab(string name)
    {
        // The Fill child is the prefab's first child, so GetChild(0) on a placed water piece
        // reaches it, as the fill check below relies on.
        return Host.Prefab(() =>
        {
            GameObject g = new GameObject(name);
            g.AddComponent<SpriteRenderer>();
            Child("Fill", g.transform).AddComponent<SpriteRenderer>().enabled = false;
            return g;
        });
    }

    /// <summary>
    /// Direct children only, in sibling order, because a Transform enumerates its children.
    /// </summary>
    static string[] Names(Transform parent) { return parent.Cast<Transform>().Select(t => t.name).ToArray(); }

    [Fact]
    public void DockPiecesFollowTheFirstOneAndTheDockCentresOnThem()
    {
        // Both are assigned inside the builder handed to Load and are read only after Load
        // returns.
        DockChunkRandomizer tool = null;
        Sprite[] planks = null;
        Load(() =>
        {
            GameObject dock = new GameObject("Dock");
            // First is turned 90 about z, and the test expects every new piece to copy that turn.
            Child("First", dock.transform).transform.eulerAngles = new Vector3(0, 0, 90);
            // Old is gone afterwards: generating leaves First plus exactly the three new pieces.
            Child("Old", dock.transform, new Vector3(0, 9, 0));
            tool = dock.AddComponent<DockChunkRandomizer>();
            planks = new[] { Blank("Plank A"), Blank("Plank B") };
            BootScene.Set(tool, "sprites", planks);
            BootScene.Set(tool, "count", 3);
            BootScene.Set(tool, "offset", 2f);
        });

        Toggle(tool, "generate");

        Transform root = tool.transform;
        Assert.Equal(new[] { "First", "DockPiece", "DockPiece", "DockPiece" }, Names(root));
        // With count 3 and offset 2, each piece lies 2 further along negative x than the one
        // before, giving -2, -4 and -6 from First at 0.
        Assert.Equal(new[] { "0 0 0", "-2 0 0", "-4 0 0", "-6 0 0" }, root.Cast<Transform>().Select(t => At(t.position)));
        // The dock root ends at -4, the midpoint of the new pieces at -2 and -6, not of all four
        // children. The children's world positions checked above hold after that move.
        Assert.Equal("-4 0 0", At(root.position));
        foreach (Transform piece in root.Cast<Transform>().Skip(1))
        {
            SpriteRenderer sprite = piece.GetComponent<SpriteRenderer>();
            Assert.Contains(sprite.sprite, planks);
            // Every piece is drawn on Background at order 6 and also carries an
            // EnvironmentSpriteGrabber.
            Assert.Equal(new object[] { "Background", 6 }, new object[] { sprite.sortingLayerName, sprite.sortingOrder });
            Assert.Equal("0 0 90", At(piece.eulerAngles));
            Assert.NotNull(piece.GetComponent<EnvironmentSpriteGrabber>());
        }
    }

    /// <summary>
    /// Builds a water tool whose only piece, FLAT WATER, is tilted 90 about x and turned by angle
    /// about y. That angle sets the direction expand grows in.
    /// </summary>
    static WaterBuilder Water(float angle)
    {
        WaterBuilder tool = null;
        Load(() =>
        {
            GameObject water = new GameObject("Water");
            Child("FLAT WATER", water.transform).transform.localEulerAngles = new Vector3(90, angle, 0);
            tool = water.AddComponent<WaterBuilder>();
            BootScene.Set(tool, "flatWaterPrefab", Prefab("Flat"));
            BootScene.Set(tool, "insideCornerPrefab", Prefab("Inside"));
            BootScene.Set(tool, "outsideCornerPrefab", Prefab("Outside"));
            BootScene.Set(tool, "waterFill", Blank("Water Fill"));
        });
        return tool;
    }

    static string Last(WaterBuilder tool)
    {
        // Each edit step appends its piece at the end, so the last child is the newest.
        Transform last = tool.transform.GetChild(tool.transform.childCount - 1);
        return last.name + " at " + At(last.localPosition) + " turned " + At(last.localEulerAngles);
    }

    [Fact]
    public void WaterEdgesGrowFromTheLastPiecesTypeAndAngle()
    {
        WaterBuilder tool = Water(0);

        // One flat step from the piece at the origin facing angle 0 lands 1.75 along x and keeps
        // the same turn.
        Toggle(tool, "expand");
        Assert.Equal("FLAT WATER at 1.75 0 0 turned 90 0 0", Last(tool));
        // turnRight from a flat piece adds an outside corner at x 4.175, z -0.25, turned 270 about
        // y.
        Toggle(tool, "turnRight");
        Assert.Equal("OUTSIDE CORNER at 4.175 0 -0.25 turned 90 270 0", Last(tool));
        // A flat piece after that corner takes its place and angle from the corner: x 3.575, z
        // -1.875, turned 90.
        Toggle(tool, "expand");
        Assert.Equal("FLAT WATER at 3.575 0 -1.875 turned 90 90 0", Last(tool));
        Toggle(tool, "turnLeft");
        Assert.Equal("INSIDE CORNER at 4.25 0 -4.05 turned 90 0 0", Last(tool));
        // deleteLast removes only the inside corner, leaving these four children in order.
        Toggle(tool, "deleteLast");
        Assert.Equal(new[] { "FLAT WATER", "FLAT WATER", "OUTSIDE CORNER", "FLAT WATER" }, Names(tool.transform));

        // After fill, the outside corner's Fill child (index 2) shows the Water Fill sprite, while
        // the flat piece at index 3 keeps its Fill hidden.
        Toggle(tool, "fill");
        SpriteRenderer fill = tool.transform.GetChild(2).GetChild(0).GetComponent<SpriteRenderer>();
        Assert.Equal("Water Fill", fill.sprite.name);
        Assert.True(fill.enabled);
        Assert.False(tool.transform.GetChild(3).GetChild(0).GetComponent<SpriteRenderer>().enabled);
    }

    /// <summary>
    /// In each case the new piece lies 1.75 from the origin along the facing direction: 90 gives
    /// negative z, 180 negative x and -90 positive z.
    /// </summary>
    [Theory]
    [InlineData(0f, "1.75 0 0")]
    [InlineData(90f, "0 0 -1.75")]
    [InlineData(180f, "-1.75 0 0")]
    [InlineData(-90f, "0 0 1.75")]
    public void FlatWaterGoesOnInTheDirectionItFaces(float angle, string offset)
    {
        WaterBuilder tool = Water(angle);

        Toggle(tool, "expand");

        // Expand adds exactly one child next to FLAT WATER.
        Assert.Equal(2, tool.transform.childCount);
        Assert.Equal(offset, At(tool.transform.GetChild(1).localPosition));
    }

    /// <summary>
    /// TopLeft (0,1) and BottomRight (1,0) span the unit square. Plants go under Foliage, which is
    /// handed back through out so tests can read it or seed it.
    /// </summary>
    static GrassGenerator Grass(out Transform foliage)
    {
        GrassGenerator tool = null;
        Transform parent = null;
        Load(() =>
        {
            GameObject field = new GameObject("Field");
            Child("TopLeft", field.transform, new Vector3(0, 1, 0));
            Child("BottomRight", field.transform, new Vector3(1, 0, 0));
            parent = Child("Foliage", field.transform).transform;
            tool = field.AddComponent<GrassGenerator>();
            BootScene.Set(tool, "grassPrefab", Prefab("Grass"));
            BootScene.Set(tool, "treePrefab", Prefab("Tree"));
            BootScene.Set(tool, "grassSprites", new[] { Blank("Grass A"), Blank("Grass B") });
            BootScene.Set(tool, "treeSprites", new[] { Blank("Tree A") });
            BootScene.Set(tool, "foliageAmount", 40);
            BootScene.Set(tool, "treeSpawnPercent", 3);
        });
        foliage = parent;
        return tool;
    }

    [Fact]
    public void FoliageIsSpreadOverTheFieldWithoutCloseDuplicates()
    {
        Transform foliage;
        GrassGenerator tool = Grass(out foliage);

        Toggle(tool, "generate");

        Transform[] plants = foliage.Cast<Transform>().ToArray();
        // Forty plants are asked for, but the test expects between 1 and 39 to remain, all active,
        // inside the square, and no two closer than 0.15.
        Assert.InRange(plants.Length, 1, 39);
        Assert.All(plants, p => Assert.True(p.gameObject.activeSelf && p.position.x >= 0 && p.position.x <= 1 && p.position.y >= 0 && p.position.y <= 1));
        Assert.DoesNotContain(plants, a => plants.Any(b => a != b && Vector2.Distance(a.position, b.position) < 0.15f));
        // Every plant is drawn at alpha 0.85 on Background at order -500.
        Assert.All(plants, p => Assert.Equal(new object[] { 0.85f, "Background", -500 },
            new object[] { p.GetComponent<SpriteRenderer>().color.a, p.GetComponent<SpriteRenderer>().sortingLayerName, p.GetComponent<SpriteRenderer>().sortingOrder }));

        Toggle(tool, "clear");
        // clear empties Foliage entirely.
        Assert.Equal(0, foliage.childCount);
    }

    [Fact]
    public void CleaningRemovesEveryHiddenPlant()
    {
        Transform foliage;
        GrassGenerator tool = Grass(out foliage);
        // A name equals its upper-case form only for A and E, so just those two stay active. clean
        // must remove the three inactive plants and keep the rest in order.
        foreach (string name in new[] { "A", "b", "c", "d", "E" })
        {
            GameObject plant = Child(name, foliage);
            plant.AddComponent<SpriteRenderer>();
            plant.SetActive(name == name.ToUpper());
        }

        Toggle(tool, "clean");

        Assert.Equal(new[] { "A", "E" }, Names(foliage));
    }

    [Fact]
    public void TreesAreKeptInsideTheBoundaryOnly()
    {
        TreeRegionGenerator tool = null;
        Load(() =>
        {
            GameObject region = new GameObject("Forest");
            Transform corners = Child("Corners", region.transform).transform;
            // The corners form a diamond centred on (2.5, 2.5) with a half-diagonal of 2.5, listed
            // in order around it.
            foreach (Vector3 corner in new[] { new Vector3(2.5f, 0), new Vector3(5, 2.5f), new Vector3(2.5f, 5), new Vector3(0, 2.5f) })
                Child("Corner", corners, corner);
            Child("Edges", region.transform);
            Child("Trees", region.transform);
            tool = region.AddComponent<TreeRegionGenerator>();
            BootScene.Set(tool, "treePrefab", Prefab("Tree"));
            BootScene.Set(tool, "treeSprites", new[] { Blank("Tree A"), Blank("Tree B") });
            BootScene.Set(tool, "xOffset", 1f);
            BootScene.Set(tool, "yOffset", 1f);
        });

        Toggle(tool, "generate");

        // Children by index, as built: 0 Corners, 1 Edges, 2 Trees.
        Transform edges = tool.transform.GetChild(1), trees = tool.transform.GetChild(2);
        // One Tree_Boundary with an EdgeCollider2D is expected for each side of the four-corner
        // outline.
        Assert.Equal(4, edges.Cast<Transform>().Count(e => e.name == "Tree_Boundary" && e.GetComponent<EdgeCollider2D>() != null));
        // A ray to the right from inside crosses one edge; from outside none, or two (the corner on the top row counts as two).
        Assert.Equal(new[] { "2 4 1", "3 4 1", "1 3 1", "2 3 1", "3 3 1", "4 3 1", "1 2 1", "2 2 1", "3 2 1", "4 2 1", "2 1 1", "3 1 1" },
            trees.Cast<Transform>().Select(t => At(t.position)));
        // Trees are listed top row first, left to right, all at z 1. They are the twelve
        // whole-number points where |x−2.5| + |y−2.5| is below 2.5; for example, (1, 4) gives 1.5
        // + 1.5 = 3 and is left out. Sorting order is the row counted from the top, from 1 at y 4
        // to 4 at y 1, so lower trees draw in front.
        Assert.Equal(new[] { 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4 }, trees.Cast<Transform>().Select(t => t.GetComponent<SpriteRenderer>().sortingOrder));
    }
}
