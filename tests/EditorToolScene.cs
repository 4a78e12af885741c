// Scenes for the [ExecuteInEditMode] tools and the language sheet exporters: the objects a tool reads, its toggle set as in the inspector.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public static class EditorToolScene
{
    // A new run with a scene of the given build index, built as the scene file holds it.
    public static void Load(Action build, int buildIndex = 3)
    {
        Game.Start();
        Host.RegisterScene(buildIndex, "Scene " + buildIndex, build);
        Host.LoadScene(buildIndex);
    }

    // A component that, in the editor, does not run: only [ExecuteInEditMode] scripts do.
    public static T Idle<T>(GameObject g) where T : Behaviour
    {
        T c = g.AddComponent<T>();
        c.enabled = false;
        return c;
    }

    public static object Get(object target, string field) { return Game.Get<object>(target, field); }

    // Ticks the toggle in the inspector; the tool does its job in the next frame and clears it.
    public static void Toggle(object tool, string toggle)
    {
        BootScene.Set(tool, toggle, true);
        Host.Step(Game.Frame);
        Assert.False((bool)Get(tool, toggle));
        // Any error logged while the tool ran fails the test.
        Assert.Empty(Host.Errors);
    }

    public static NPCMessage Line(string text, bool isBuddy = false, bool isObject = false)
    {
        // 0.05 is the baseline the read-speed tests compare changed lines against.
        return new NPCMessage { text = text, isBuddy = isBuddy, isObject = isObject, readSpeed = 0.05f };
    }

    public static NpcDialougeChain Chain(string id, params NPCMessage[] lines)
    {
        return new NpcDialougeChain { id = id, dialogue = new List<NPCMessage>(lines) };
    }

    public static GameObject Child(string name, Transform parent, Vector3 localPosition = default(Vector3))
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = localPosition;
        return g;
    }

    // A position to the thousandth, for comparing positions the tools worked out.
    public static string At(Vector3 v)
    {
        // Adding 0f turns a rounded -0 into 0, so -0.0001 prints as "0" and not "-0".
        return string.Join(" ", new[] { v.x, v.y, v.z }.Select(f => ((float)Math.Round(f, 3) + 0f).ToString(CultureInfo.InvariantCulture)));
    }

    public static Sprite Blank(string name, params Color[] pixels)
    {
        // The side is the floor of the square root, so 4 pixels give 2x2 and none give 1x1; pixel
        // counts are meant to be square numbers.
        int side = Math.Max(1, (int)Math.Sqrt(pixels.Length));
        Texture2D texture = new Texture2D(side, side);
        if (pixels.Length > 0) texture.SetPixels(pixels);
        // Pivot at the centre, 100 pixels per unit.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, side, side), new Vector2(0.5f, 0.5f), 100f);
        sprite.name = name;
        return sprite;
    }
}
