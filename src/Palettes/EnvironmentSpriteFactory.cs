/*
 * Recolors sprites and textures at runtime. Each pixel that nearly matches a palette's original
 * color is swapped for that palette's replacement, and results are cached in static dictionaries
 * keyed by sprite name or a caller-supplied name. Awake must run first: it picks the current
 * palette from the saved player color, takes the last serialized palette as the black-and-white
 * one, and resets the sprite caches. The static Get methods then read those palettes, with
 * SameColor deciding matches and ChangeSaturation adjusting colors for the saturation and UI
 * helpers. The two white/black texture helpers map pixels by red brightness alone and cache
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentSpriteFactory : MonoBehaviour
{
    [SerializeField]
    private List<SpritePaletteData> environmentPalettes;
    /// <summary>
    /// Set in Awake and read only by Active, to tell whether a factory has initialized.
    /// </summary>
    private static EnvironmentSpriteFactory myFactory;

    /// <summary>
    /// GetSprite and GetFavoriteColorSprite share this cache and its keys, so whichever builds a
    /// given name first supplies what both return for it.
    /// </summary>
    private static Dictionary<string, Sprite> environmentSprites;

    private static Dictionary<string, Sprite> blackWhiteSprites;

    /// <summary>
    /// Keyed by the srcName passed to GetTexture; Awake does not clear it, so entries survive a
    /// reload of the factory.
    /// </summary>
    private static Dictionary<string, Texture2D> environmentTextures;

    private static SpritePaletteData currentPalette;
    private static SpritePaletteData blackWhitePalette;

    // Use this for initialization
    void Awake()
    {
        SecureSaveSetup.Unlock();
        environmentSprites = new Dictionary<string, Sprite>();
        blackWhiteSprites = new Dictionary<string, Sprite>();
        myFactory = this;
        // The comparison is case-insensitive on both sides; if no palette name matches,
        // currentPalette keeps its previous value, which is null on a first load.
        string playerColorName = ZPlayerPrefs.GetString("Player_Color").ToLower();
        foreach (SpritePaletteData pd in environmentPalettes)
        {
            //Find palette with player color name, set it to current
            if (pd.colorName.ToLower() == playerColorName)
            {
                currentPalette = pd;
                break;
            }
        }
        // The list must hold at least one palette, or indexing Count - 1 throws; the last entry
        // serves as the black-and-white palette even if it also matched the player color.
        blackWhitePalette = environmentPalettes[environmentPalettes.Count - 1];
    }

    public static Color GetCameraColor()
    {
        // A saved BadEndingSave value of 1 overrides the palette's camera color with white.
        if (ZPlayerPrefs.GetInt("BadEndingSave") == 1)
            return Color.white;
        return currentPalette.cameraColor;
    }

    public static Color GetColor(int colorIndex)
    {
        // colorIndex indexes the current palette's swap pairs directly, so it must be within the
        // bounds of Colors.
        return currentPalette.Colors[colorIndex].newColor;
    }

    public static Color GetColor(EnvironmentSprite color)
    {
        // The enum's numeric value is used as the palette index.
        return GetColor((int)color);
    }

    public static Color GetFavoriteColor()
    {
        return currentPalette.favoriteColor;
    }

    public static Sprite GetFavoriteColorSprite(Sprite baseSprite, SpriteColorUpdater.PivotPoint pivot)
    {
        if (baseSprite == null)
        {
            return null;
        }
        // A cache hit returns the stored sprite whatever pivot is passed, so the pivot only
        // matters on the first call for a name.
        if (environmentSprites.ContainsKey(baseSprite.name))
        {
            return environmentSprites[baseSprite.name];
        }
        Sprite newSprite = Sprite.Create(baseSprite.texture, baseSprite.rect, baseSprite.pivot, baseSprite.pixelsPerUnit, 1, SpriteMeshType.FullRect, baseSprite.border);

        // Reads the whole base texture rather than just the sprite rect, and the texture must be
        // readable for GetPixels; the sprite created above only serves to reach that texture.
        Color[] colorMap = newSprite.texture.GetPixels();
        for (int i = 0; i < colorMap.Length; i++)
        {
            foreach (ColorSwapPair csp in currentPalette.Colors)
            {
                // Each pixel is tested against every pair, and any match paints it the favorite
                // color while keeping its own alpha.
                if (SameColor(csp.originalColor, colorMap[i]))
                {
                    colorMap[i] = new Color(GetFavoriteColor().r, GetFavoriteColor().g, GetFavoriteColor().b, colorMap[i].a);
                }
            }
        }
        Texture2D newTexture = new Texture2D(baseSprite.texture.width, baseSprite.texture.height);
        newTexture.filterMode = FilterMode.Point;
        newTexture.wrapMode = TextureWrapMode.Clamp;
        Vector2 defaultCenterPivot;
        // The base sprite's pivot is replaced: Bottom gives (0.5, 0), BottomRight gives (0, 0),
        // and any other value gives (0.5, 0.5), all in normalized sprite coordinates.
        if (pivot == SpriteColorUpdater.PivotPoint.Bottom)
            defaultCenterPivot = new Vector2(0.5f, 0);
        else if (pivot == SpriteColorUpdater.PivotPoint.BottomRight)
            defaultCenterPivot = new Vector2(0, 0);
        else
            defaultCenterPivot = new Vector2(0.5f, 0.5f);
        // The sprite is created before the pixels are written; it references newTexture, so the
        // SetPixels and Apply below still show up in it.
        Sprite returnSprite = Sprite.Create(newTexture, baseSprite.rect, defaultCenterPivot, baseSprite.pixelsPerUnit, 1, SpriteMeshType.FullRect, baseSprite.border);
        newTexture.SetPixels(colorMap);
        newTexture.Apply();
        environmentSprites.Add(baseSprite.name, returnSprite);
        return returnSprite;
    }

    public static Sprite GetSprite(Sprite baseSprite, SpriteColorUpdater.PivotPoint pivot, bool ignoreEnvironmentAdd = false, bool bilinear = false, float saturationLevel = 1)
    {
        if (environmentSprites == null)
        {
            environmentSprites = new Dictionary<string, Sprite>();
        }
        if (baseSprite == null)
        {
            return null;
        }
        // Full saturation uses the plain name as the key; other levels append it, so a sprite
        // named Tree at 0.5 is cached as Tree_0.5.
        string spriteKey = saturationLevel == 1 ? baseSprite.name : baseSprite.name + "_" + saturationLevel;
        if (environmentSprites.ContainsKey(spriteKey))
        {
            return environmentSprites[spriteKey];
        }

        Sprite newSprite = Sprite.Create(baseSprite.texture, baseSprite.rect, baseSprite.pivot, baseSprite.pixelsPerUnit, 1, SpriteMeshType.FullRect, baseSprite.border);

        Color[] colorMap = newSprite.texture.GetPixels();
        for (int i = 0; i < colorMap.Length; i++)
        {
            foreach (ColorSwapPair csp in currentPalette.Colors)
            {
                // Pairs are checked in order against the pixel as already changed, so a later pair
                // whose original lies within tolerance of an earlier replacement can recolor it
                // again.
                if (SameColor(csp.originalColor, colorMap[i]))
                {
                    colorMap[i] = new Color(csp.newColor.r, csp.newColor.g, csp.newColor.b, colorMap[i].a);
                    if (saturationLevel != 1)
                    {
                        // Only swapped pixels are resaturated, and ChangeSaturation returns alpha
                        // 1, so these pixels lose the alpha kept on the line above.
                        colorMap[i] = ChangeSaturation(colorMap[i], saturationLevel);
                    }
                }
            }
        }

        Texture2D newTexture = new Texture2D(baseSprite.texture.width, baseSprite.texture.height);
        newTexture.filterMode = FilterMode.Point;

        if (bilinear)
        {
            newTexture.filterMode = FilterMode.Bilinear;
        }

        newTexture.wrapMode = TextureWrapMode.Clamp;
        Vector2 defaultCenterPivot;
        if (pivot == SpriteColorUpdater.PivotPoint.Bottom)
            defaultCenterPivot = new Vector2(0.5f, 0);
        else if (pivot == SpriteColorUpdater.PivotPoint.BottomRight)
        {
            defaultCenterPivot = new Vector2(0, 0);
        }
        else
            defaultCenterPivot = new Vector2(0.5f, 0.5f);
        Sprite returnSprite = Sprite.Create(newTexture, baseSprite.rect, defaultCenterPivot, baseSprite.pixelsPerUnit, 1, SpriteMeshType.FullRect, baseSprite.border);
        newTexture.SetPixels(colorMap);
        newTexture.Apply();
        // With ignoreEnvironmentAdd set, the result is not cached, so each such call builds a new
        // texture and sprite.
        if (!ignoreEnvironmentAdd)
        {
            environmentSprites.Add(spriteKey, returnSprite);
        }

        return returnSprite;
    }

    /// <summary>
    /// Desaturates a palette color, then lifts all channels by the same amount so the largest one
    /// reaches 1. For example, (0.6, 0.3, 0.2) gets a difference of 0.4 and becomes (1.0, 0.7,
    /// 0.6). When the two highest channels tie, neither strict test passes and blue sets the shift.
    /// </summary>
    public static Color GetUIColor(int colorIndex = 7, float saturation = 0.25f)
    {
        Color baseColor = ChangeSaturation(GetColor(colorIndex), saturation);

        float r = baseColor.r;
        float g = baseColor.g;
        float b = baseColor.b;

        float difference = 0;

        if (r > g && r > b)
        {
            difference = 1 - r;
        }
        else if (g > r && g > b)
        {
            difference = 1 - g;
        }
        else
        {
            difference = 1 - b;
        }
        r += difference;
        g += difference;
        b += difference;
        return new Color(r, g, b);
    }

    public static Color ChangeSaturation(Color original, float saturation)
    {
        float Pr = .299f;
        float Pg = .587f;
        float Pb = .114f;

        // P is a brightness estimate that weights the squared channels by 0.299, 0.587 and 0.114.
        // Each channel is then placed between P and its original value by saturation: 0 gives gray
        // P, 1 gives the original, and values above 1 push further out. For pure red, P is about
        // 0.547, and saturation 0.5 yields roughly (0.773, 0.273, 0.273).
        float P = Mathf.Sqrt(original.r * original.r * Pr + original.g * original.g * Pg +
        original.b * original.b * Pb);

        // The initializer overwrites only r, g and b, so the result's alpha is always 1.
        return new Color(1, 1, 1)
        {
            r = P + (original.r - P) * saturation,
            g = P + (original.g - P) * saturation,
            b = P + (original.b - P) * saturation
        };
    }

    /// <summary>
    /// Fully transparent pixels are left alone. Every other pixel becomes dark gray if its red
    /// channel is under 0.2 and white otherwise, with alpha set to 1. Only red is tested, and each
    /// call allocates a new uncached texture.
    /// </summary>
    public static Texture2D GetWhiteBlackTexture(Texture2D baseTexture, bool bilinier = true)
    {
        Color[] colorMap = baseTexture.GetPixels();
        for (int i = 0; i < colorMap.Length; i++)
        {
            if (colorMap[i].a > 0)
            {
                //Don't fully black since it messes with scene when in black and white
                if (colorMap[i].r < .2f)
                {
                    colorMap[i] = new Color(0.098f, 0.098f, 0.098f);
                }
                else
                {
                    colorMap[i] = new Color(1, 1, 1);
                }
            }
        }
        Texture2D newTexture = new Texture2D(baseTexture.width, baseTexture.height);
        if (bilinier)
        {
            newTexture.filterMode = FilterMode.Bilinear;
        }
        else
        {
            newTexture.filterMode = FilterMode.Point;
        }
        newTexture.wrapMode = TextureWrapMode.Clamp;
        newTexture.SetPixels(colorMap);
        newTexture.Apply();
        return newTexture;
    }

    /// <summary>
    /// Uses the same mapping as GetWhiteBlackTexture with the two outputs swapped: red below 0.2
    /// turns white and the rest turns dark gray.
    /// </summary>
    public static Texture2D GetBlackWhiteTexture(Texture2D baseTexture, bool bilinear = true)
    {
        Color[] colorMap = baseTexture.GetPixels();
        for (int i = 0; i < colorMap.Length; i++)
        {
            if (colorMap[i].a > 0)
            {
                //Don't fully black since it messes with scene when in black and white
                if (colorMap[i].r < .2f)
                {
                    colorMap[i] = new Color(Color.white.r, Color.white.g, Color.white.b);
                }
                else
                {
                    colorMap[i] = new Color(0.098f, 0.098f, 0.098f);
                }
            }
        }
        Texture2D newTexture = new Texture2D(baseTexture.width, baseTexture.height);
        if (bilinear)
        {
            newTexture.filterMode = FilterMode.Bilinear;
        }
        else
        {
            newTexture.filterMode = FilterMode.Point;
        }
        newTexture.wrapMode = TextureWrapMode.Clamp;
        newTexture.SetPixels(colorMap);
        newTexture.Apply();
        return newTexture;
    }

    public static bool Active()
    {
        // Unity's overloaded null check also makes this false once the assigned component has been
        // destroyed.
        return myFactory != null;
    }

    public static Texture2D GetTexture(Texture2D baseTexture, string srcName, bool biliniear = true)
    {
        if (environmentTextures == null)
        {
            environmentTextures = new Dictionary<string, Texture2D>();
        }
        // The cache is checked before the null test, so a known srcName returns its texture even
        // when baseTexture is null. The key is srcName alone, so different base textures passed
        // under one name share a single entry.
        if (environmentTextures.ContainsKey(srcName))
        {
            return environmentTextures[srcName];
        }
        if (baseTexture == null)
        {
            return null;
        }
        Color[] colorMap = baseTexture.GetPixels();
        for (int i = 0; i < colorMap.Length; i++)
        {
            foreach (ColorSwapPair csp in currentPalette.Colors)
            {
                if (SameColor(csp.originalColor, colorMap[i]))
                {
                    // Unlike in the sprite methods, swapped pixels here get alpha 1 rather than
                    // keeping their own.
                    colorMap[i] = new Color(csp.newColor.r, csp.newColor.g, csp.newColor.b);
                }
            }
        }
        Texture2D newTexture = new Texture2D(baseTexture.width, baseTexture.height);
        if (biliniear)
        {
            newTexture.filterMode = FilterMode.Bilinear;
        }
        else
        {
            newTexture.filterMode = FilterMode.Point;
        }
        newTexture.wrapMode = TextureWrapMode.Clamp;
        newTexture.SetPixels(colorMap);
        newTexture.Apply();
        environmentTextures.Add(srcName, newTexture);
        return newTexture;
    }

    public static Sprite GetBlackWhiteSprite(Sprite baseSprite, SpriteColorUpdater.PivotPoint pivot)
    {
        if (baseSprite == null)
        {
            return null;
        }
        if (blackWhiteSprites == null)
        {
            blackWhiteSprites = new Dictionary<string, Sprite>();
        }
        // Uses its own cache and the black-and-white palette, so its entries never collide with
        // GetSprite entries of the same name.
        if (blackWhiteSprites.ContainsKey(baseSprite.name))
        {
            return blackWhiteSprites[baseSprite.name];
        }
        Sprite newSprite = Sprite.Create(baseSprite.texture, baseSprite.rect, baseSprite.pivot, baseSprite.pixelsPerUnit, 1, SpriteMeshType.FullRect, baseSprite.border);

        Color[] colorMap = newSprite.texture.GetPixels();
        for (int i = 0; i < colorMap.Length; i++)
        {
            foreach (ColorSwapPair csp in blackWhitePalette.Colors)
            {
                if (SameColor(csp.originalColor, colorMap[i]))
                {
                    colorMap[i] = new Color(csp.newColor.r, csp.newColor.g, csp.newColor.b, colorMap[i].a);
                }
            }
        }
        Texture2D newTexture = new Texture2D(baseSprite.texture.width, baseSprite.texture.height);
        newTexture.filterMode = FilterMode.Point;
        newTexture.wrapMode = TextureWrapMode.Clamp;
        Vector2 defaultCenterPivot;
        if (pivot == SpriteColorUpdater.PivotPoint.Bottom)
            defaultCenterPivot = new Vector2(0.5f, 0);
        else if (pivot == SpriteColorUpdater.PivotPoint.BottomRight)
            defaultCenterPivot = new Vector2(0, 0);
        else
            defaultCenterPivot = new Vector2(0.5f, 0.5f);
        Sprite returnSprite = Sprite.Create(newTexture, baseSprite.rect, defaultCenterPivot, baseSprite.pixelsPerUnit, 1, SpriteMeshType.FullRect, baseSprite.border);
        newTexture.SetPixels(colorMap);
        newTexture.Apply();
        blackWhiteSprites.Add(baseSprite.name, returnSprite);
        return returnSprite;

    }

    private static bool SameColor(Color colorA, Color colorB)
    {
        // A fully transparent color on either side never matches, so invisible pixels are not
        // swapped.
        if (colorA.a == 0 || colorB.a == 0)
        {
            return false;
        }
        float r = Mathf.Abs(colorA.r - colorB.r);
        float g = Mathf.Abs(colorA.g - colorB.g);
        float b = Mathf.Abs(colorA.b - colorB.b);
        // Each channel must differ by strictly less than 0.05, and alpha is otherwise ignored. For
        // example, (0.50, 0.50, 0.50) matches (0.54, 0.52, 0.49), but a 0.05 gap in any channel
        // does not.
        if (r < .05f
            && g < .05f
            && b < .05f)
        {
            return true;
        }
        return false;
    }
}
