/*
 * Checks the tool that recolours a sprite through a palette of colour swaps. Outfit loads a scene
 * with one object whose sprite is a 2×2 texture of the given pixels. The tests grab a palette from
 * that sprite, edit and preview a swap, and assign a new sprite between frames. They then read the
 * recoloured texture back through Pixels.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static EditorToolScene;

public class EditorToolPaletteTests
{
    /// <summary>
    /// ClearRed is red with zero alpha. The tests expect it to stay out of the palette and keep its
    /// pixel unchanged.
    /// </summary>
    static readonly Color Red = new Color(1, 0, 0), Blue = new Color(0, 0, 1), ClearRed = new Color(1, 0, 0, 0);

    static SpriteColorUpdater Outfit(params Color[] pixels)
    {
        SpriteColorUpdater tool = null;
        Load(() =>
        {
            GameObject crank = new GameObject("Crank");
            crank.AddComponent<SpriteRenderer>().sprite = Blank("Outfit", pixels);
            tool = crank.AddComponent<SpriteColorUpdater>();
        });
        return tool;
    }

    static string Pixels(SpriteRenderer renderer)
    {
        return renderer.sprite.name + ": " + string.Join(" | ", renderer.sprite.texture.GetPixels().Select(c => string.Format("{0:0.##} {1:0.##} {2:0.##} {3:0.##}", c.r, c.g, c.b, c.a)));
    }

    [Fact]
    public void APaletteIsGrabbedPreviewedAndAppliedToNewSprites()
    {
        SpriteColorUpdater tool = Outfit(Red, new Color(0.96f, 0, 0), Blue, ClearRed);
        SpriteRenderer renderer = tool.GetComponent<SpriteRenderer>();
        Sprite outfit = renderer.sprite;

        BootScene.Set(tool, "setCurrentAsBase", true);
        Toggle(tool, "grabPallette");
        Assert.False((bool)Get(tool, "setCurrentAsBase"));
        Assert.Same(outfit, tool.baseSprite);
        Assert.Equal(new[] { "1 0 0 1", "0 0 1 1" }, tool.colorSwaps.Select(s => At(new Vector3(s.originalColor.r, s.originalColor.g, s.originalColor.b)) + " " + s.originalColor.a));
        // The 0.96 red lies within tolerance of red, so it joins that entry and is written back as
        // pure red. The copy is named COLORED_ plus the source name.
        Assert.Equal("COLORED_Outfit: 1 0 0 1 | 1 0 0 1 | 0 0 1 1 | 1 0 0 0", Pixels(renderer));

        tool.colorSwaps[0].newColor = new Color(0, 1, 0);
        BootScene.Set(tool, "previewSprite", true);
        Host.Step(Game.Frame);
        Assert.Equal("COLORED_Outfit: 0 1 0 1 | 0 1 0 1 | 0 0 1 1 | 1 0 0 0", Pixels(renderer));

        BootScene.Set(tool, "previewSprite", false);
        // With preview off, a sprite assigned later is still recoloured on the next frame with the
        // same swaps, so its red pixels turn green.
        renderer.sprite = Blank("Hat", Blue, Red, Red, Red);
        Host.Step(Game.Frame);
        Assert.Equal("COLORED_Hat: 0 0 1 1 | 0 1 0 1 | 0 1 0 1 | 0 1 0 1", Pixels(renderer));

        // Black and white maps blue to 0.1 grey and green to white.
        tool.EnableBlackWhite();
        Assert.Equal("COLORED_Hat: 0.1 0.1 0.1 1 | 1 1 1 1 | 1 1 1 1 | 1 1 1 1", Pixels(renderer));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(0.96f, 0f, 1)]
    [InlineData(0.93f, 0f, 2)]
    [InlineData(1f, 0.04f, 1)]
    [InlineData(1f, 0.07f, 2)]
    public void ColoursWithinFiveHundredthsShareAPaletteEntry(float r, float g, int entries)
    {
        // Each case moves one channel away from red: a difference of 0.04 merges into the red
        // entry, while 0.07 makes a second entry. The transparent pixels add none.
        SpriteColorUpdater tool = Outfit(Red, new Color(r, g, 0), ClearRed, ClearRed);
        tool.baseSprite = tool.GetComponent<SpriteRenderer>().sprite;

        Toggle(tool, "grabPallette");

        Assert.Equal(entries, tool.colorSwaps.Count);
    }
}
