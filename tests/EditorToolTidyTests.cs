/*
 * Checks the smaller tidying tools, each acting once when its toggle is ticked: row depth, tree
 * stripping, grabber switching, sprite and collider replacement, sorting order by height,
 * renaming, path nodes and a grid of copies. Each test builds its scene through Load and ticks one
 * toggle through Toggle, which also asserts that the toggle reset and no errors were logged. It
 * then checks the names, positions, components or sorting values the tool left.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EditorToolScene;

public class EditorToolTidyTests
{
    /// <summary>
    /// Adds a named child with a SpriteRenderer showing sprite. A null sprite is accepted, as the
    /// layer test uses.
    /// </summary>
    static SpriteRenderer Drawn(string name, Transform parent, Sprite sprite, Vector3 localPosition = default(Vector3))
    {
        SpriteRenderer renderer = Child(name, parent, localPosition).AddComponent<SpriteRenderer>();
        renderer.sprite = sprite;
        return renderer;
    }

    [Fact]
    public void TreesInARowStepBackInZ()
    {
        TreeRowFixer tool = null;
        Load(() =>
        {
            GameObject row = new GameObject("Row");
            for (int i = 0; i < 3; i++) Child("Tree", row.transform, new Vector3(i, 1, 5));
            tool = row.AddComponent<TreeRowFixer>();
            BootScene.Set(tool, "zOffset", 0.5f);
        });

        Toggle(tool, "fix");

        // Each tree's z of 5 is replaced by its index times zOffset 0.5, giving 0, 0.5 and 1,
        // while x and y stay.
        Assert.Equal(new[] { "0 1 0", "1 1 0.5", "2 1 1" }, tool.transform.Cast<Transform>().Select(t => At(t.localPosition)));
    }

    [Fact]
    public void ATreeLosesItsFirstChildsChildAndTheOptimizerGoes()
    {
        TreeOptimizer tree = null, bush = null;
        Load(() =>
        {
            // Each root holds Leaves, which holds Shadow, and the optimizer sits on the root.
            tree = Child("Shadow", Child("Leaves", new GameObject("Tree 1").transform).transform).transform.root.gameObject.AddComponent<TreeOptimizer>();
            bush = Child("Shadow", Child("Leaves", new GameObject("Bush").transform).transform).transform.root.gameObject.AddComponent<TreeOptimizer>();
        });
        // The bush's flag is set too, so both optimizers run in the frame that the tree's toggle
        // steps. Only Tree 1 loses Shadow, yet both components are removed.
        BootScene.Set(bush, "optimize", true);

        Toggle(tree, "optimize");

        Assert.Equal(0, tree.transform.GetChild(0).childCount);
        Assert.Equal(1, bush.transform.GetChild(0).childCount);
        Assert.Null(GameObject.Find("Tree 1").GetComponent<TreeOptimizer>());
        Assert.Null(GameObject.Find("Bush").GetComponent<TreeOptimizer>());
    }

    [Fact]
    public void GrabbersInTheSceneTurnBlackAndWhite()
    {
        EnvironmentGrabberAdder tool = null;
        EnvironmentSpriteGrabber roof = null, hidden = null;
        Load(() =>
        {
            // Idle leaves the grabbers disabled so that only the adder changes them.
            roof = Idle<EnvironmentSpriteGrabber>(new GameObject("Roof"));
            GameObject off = new GameObject("Old Roof");
            off.SetActive(false);
            hidden = Idle<EnvironmentSpriteGrabber>(off);
            tool = new GameObject("Tools").AddComponent<EnvironmentGrabberAdder>();
        });

        Toggle(tool, "update");

        Assert.True(roof.blackAndWhite);
        // The grabber on the inactive object keeps blackAndWhite off.
        Assert.False(hidden.blackAndWhite);
    }

    [Fact]
    public void ClutterTakesTheNewSpriteOfTheSameName()
    {
        ClutterSpriteFixer tool = null;
        // rock replaces the renderer showing Rock despite the case difference. No new sprite is
        // named bush, so that renderer keeps oldBush.
        Sprite rock = Blank("rock"), oldBush = Blank("bush");
        SpriteRenderer rocks = null, bushes = null;
        Load(() =>
        {
            GameObject clutter = new GameObject("Clutter");
            rocks = Drawn("Rocks", clutter.transform, Blank("Rock"));
            bushes = Drawn("Bushes", clutter.transform, oldBush);
            // Marker has no SpriteRenderer, and the no-errors check in Toggle shows it is passed
            // over.
            Child("Marker", clutter.transform);
            tool = clutter.AddComponent<ClutterSpriteFixer>();
            BootScene.Set(tool, "newSprites", new[] { Blank("tree"), rock });
        });

        Toggle(tool, "update");

        Assert.Same(rock, rocks.sprite);
        Assert.Same(oldBush, bushes.sprite);
    }

    [Fact]
    public void SpritesLowerDownAreDrawnInFront()
    {
        SpriteLayerFixer tool = null;
        SpriteRenderer[] town = null;
        Load(() =>
        {
            GameObject area = new GameObject("Town");
            // The heights are 1, 3, 2 and 5, and the last sprite is put on Background at order 7.
            town = new[] { 1f, 3f, 2f, 5f }.Select(y => Drawn("House", area.transform, null, new Vector3(0, y))).ToArray();
            town[3].sortingLayerName = "Background";
            town[3].sortingOrder = 7;
            tool = new GameObject("Tools").AddComponent<SpriteLayerFixer>();
            BootScene.Set(tool, "spriteAreas", new[] { area });
        });

        Toggle(tool, "updateAll");

        // The sprite at y 3 gets 0, y 2 gets 4 and y 1 gets 8, four more per unit lower. The
        // Background sprite keeps 7.
        Assert.Equal(new[] { 8, 0, 4, 7 }, town.Select(s => s.sortingOrder));
    }

    [Fact]
    public void SpritesOfTheTargetGetTheSourceBoxCollider()
    {
        ColliderFixer tool = null;
        Sprite crate = Blank("Crate");
        SpriteRenderer a = null, b = null, barrel = null;
        Load(() =>
        {
            GameObject props = new GameObject("Props");
            a = Drawn("Crate A", props.transform, crate);
            a.gameObject.AddComponent<BoxCollider>();
            b = Drawn("Crate B", props.transform, crate);
            barrel = Drawn("Barrel", props.transform, Blank("Barrel"));
            tool = new GameObject("Tools").AddComponent<ColliderFixer>();
            // The source is the BoxCollider on the tool's own object, reshaped before it is
            // assigned.
            BoxCollider source = tool.GetComponent<BoxCollider>();
            source.center = new Vector3(0, 0.5f, 0);
            source.size = new Vector3(1, 2, 1);
            BootScene.Set(tool, "srcCollider", source);
            BootScene.Set(tool, "targetSprite", crate);
        });

        Toggle(tool, "update");

        // Crate A had a collider and Crate B none. After update both carry the source's centre and
        // size, matched by sprite, while Barrel gets none.
        foreach (SpriteRenderer r in new[] { a, b })
            Assert.Equal("0 0.5 0 / 1 2 1", At(r.GetComponent<BoxCollider>().center) + " / " + At(r.GetComponent<BoxCollider>().size));
        Assert.Null(barrel.GetComponent<BoxCollider>());

        // addCollider adds a second BoxCollider to each crate instead of reusing the first.
        Toggle(tool, "addCollider");
        Assert.Equal(new[] { 2, 2, 0 }, new[] { a, b, barrel }.Select(r => r.GetComponents<BoxCollider>().Length));
    }

    [Fact]
    public void ObjectsWithTheNameAreRenamed()
    {
        Organizer tool = null;
        Load(() =>
        {
            new GameObject("Rock (1)");
            new GameObject("Big Rock");
            new GameObject("Tree");
            tool = new GameObject("Organizer").AddComponent<Organizer>();
            // Any name containing Rock matches, so Rock (1) and Big Rock both become Stone.
            BootScene.Set(tool, "nameCheck", "Rock");
            BootScene.Set(tool, "newName", "Stone");
        });

        Toggle(tool, "update");

        // Objects come back in creation order, and the Organizer's own object keeps its name.
        Assert.Equal(new[] { "Stone", "Stone", "Tree", "Organizer" }, Object.FindObjectsOfType<GameObject>().Select(g => g.name));
    }

    [Fact]
    public void WithOnlyATagOnlyTaggedObjectsAreRenamed()
    {
        Organizer tool = null;
        Load(() =>
        {
            new GameObject("Post").tag = "Fence";
            new GameObject("Rock");
            tool = new GameObject("Organizer").AddComponent<Organizer>();
            // Only a tag is set, so the untagged Rock keeps its name.
            BootScene.Set(tool, "tagCheck", "Fence");
            BootScene.Set(tool, "newName", "Fence Post");
        });

        Toggle(tool, "update");

        Assert.Equal(new[] { "Fence Post", "Rock", "Organizer" }, Object.FindObjectsOfType<GameObject>().Select(g => g.name));
    }

    [Fact]
    public void PathNodesStartWhereThePathLeftOff()
    {
        EnemyPathController tool = null;
        Load(() =>
        {
            GameObject path = new GameObject("Path");
            path.transform.position = new Vector3(1, 2, 3);
            tool = path.AddComponent<EnemyPathController>();
            // Every added node takes this direction.
            BootScene.Set(tool, "newDir", EnemyPathNode.Direction.LEFT);
        });

        Toggle(tool, "addNode");
        Transform first = tool.transform.GetChild(0);
        Assert.Equal("PathNode_0 at 1 2 3", first.name + " at " + At(first.position));
        // The second node starts where the first was moved to, not at the path root.
        first.position = new Vector3(4, 2, 3);
        Toggle(tool, "addNode");

        Transform[] nodes = tool.transform.Cast<Transform>().ToArray();
        Assert.Equal("PathNode_1 at 4 2 3", nodes[1].name + " at " + At(nodes[1].position));
        Assert.All(nodes, n => Assert.Equal(EnemyPathNode.Direction.LEFT, n.GetComponent<EnemyPathNode>().newDir));
    }

    [Fact]
    public void FriendosAreCopiedInRowsAndColumns()
    {
        ManyFriendos tool = null;
        Load(() =>
        {
            tool = new GameObject("Crowd").AddComponent<ManyFriendos>();
            BootScene.Set(tool, "friendo", Host.Prefab(() => new GameObject("Friendo")));
            BootScene.Set(tool, "rows", 3);
            BootScene.Set(tool, "columns", 2);
            BootScene.Set(tool, "rowSpacing", 1.5f);
            BootScene.Set(tool, "colSpacing", 2f);
        });
        Host.Step(Game.Frame);

        Toggle(tool, "generate");
        // Copies go along x at 0, 1.5 and 3 for the first column at y 0, then repeat at y -2. Each
        // copy sits at local z 1.
        Assert.Equal(new[] { "0 0 1", "1.5 0 1", "3 0 1", "0 -2 1", "1.5 -2 1", "3 -2 1" }, tool.transform.Cast<Transform>().Select(t => At(t.localPosition)));

        Toggle(tool, "clear");
        // clear removes every copy.
        Assert.Equal(0, tool.transform.childCount);
    }
}
