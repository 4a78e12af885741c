/*
 * 'SpriteColorUpdater' handles color swapping for different color sprite outfits.
 */

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Recolors the SpriteRenderer's sprite on the same GameObject. It builds a new texture from the
/// base sprite and either swaps near-matching colors from colorSwaps or reduces the sprite to a
/// two-tone black and white look. Because it also runs in the editor, the inspector toggles below
/// work without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class SpriteColorUpdater : MonoBehaviour
{
    public enum PivotPoint { Bottom, Center, Custom, BottomRight };

    /// <summary>
    /// These are inspector triggers. grabPallette rebuilds colorSwaps once and clears itself.
    /// previewSprite recolors on every LateUpdate while it stays set, without touching the cache.
    /// </summary>
    [SerializeField] bool grabPallette;
    [SerializeField] bool previewSprite;

    public List<ColorSwapPair> colorSwaps;
    public Sprite baseSprite;
    /// <summary>
    /// Holds the last sprite this component put on the renderer. LateUpdate compares it with the
    /// renderer's sprite to notice when something else, such as an animation, has swapped the
    /// frame.
    /// </summary>
    Sprite curSprite;
    [SerializeField] bool setCurrentAsBase;
    /// <summary>
    /// Holds recolored sprites keyed by base sprite name, so each frame is recolored only once per
    /// cache. It is created in Start and replaced whenever the black and white mode changes.
    /// </summary>
    Dictionary<string, Sprite> coloredSprites;

    public bool isBlackWhite;

    [SerializeField] PivotPoint pivot;
    [SerializeField] Vector2 customPivot;

	// Use this for initialization
    void Start()
    {
        coloredSprites = new Dictionary<string, Sprite>();
    }
	
	// Update is called once per frame
	void LateUpdate () 
	{
        // One-shot inspector toggle: adopt whatever the renderer shows now as the base, then clear
        // the flag.
        if (setCurrentAsBase)
        {
            baseSprite = GetComponent<SpriteRenderer>().sprite;
            setCurrentAsBase = false;
        }

        if (grabPallette)
        {
            GrabPallette();
        }
        if (previewSprite)
        {
            PreviewSprite();
        }

        // In play mode, any new frame on the renderer becomes the new base and is recolored.
        // Because UpdateSprite puts curSprite back on the renderer, the two match again until the
        // next outside change. LateUpdate runs after animation, so the swap happens before the
        // frame is drawn.
        if (Application.isPlaying)
        {
            if (curSprite == null)
            {
                UpdateSprite();
            }
            if (curSprite != GetComponent<SpriteRenderer>().sprite)
            {
                baseSprite = GetComponent<SpriteRenderer>().sprite;
                UpdateSprite();
            }
        }
	}

    /// <summary>
    /// Copies the pivot settings and the colorSwaps list reference. Both components then share one
    /// list, so later edits or MergeColors calls on either one affect both.
    /// </summary>
    public void CopyComponent(SpriteColorUpdater original, bool ignoreBaseSprite = false)
    {
        pivot = original.pivot;
        customPivot = original.customPivot;
        colorSwaps = original.colorSwaps;

        if (!ignoreBaseSprite)
        {
            baseSprite = original.baseSprite;
        }
    }

    /// <summary>
    /// Overwrites the newColor of each own pair whose originalColor matches one in otherColors
    /// within SameColor's tolerance. If several match, the last one wins, and pairs found only in
    /// otherColors are not added. Sprites already in coloredSprites keep their old colors until the
    /// cache is replaced.
    /// </summary>
    public void MergeColors(List<ColorSwapPair> otherColors)
    {
        foreach (ColorSwapPair swap in colorSwaps)
        {
            foreach (ColorSwapPair other in otherColors)
            {
                if (SameColor(swap.originalColor, other.originalColor))
                {
                    swap.newColor = other.newColor;
                }
            }
        }
    }

    /// <summary>
    /// Editor preview that does the same color swap as CreateNewSprite. It ignores isBlackWhite and
    /// never stores the result in coloredSprites, so every call builds a new texture.
    /// </summary>
    void PreviewSprite()
    {
        // GetPixels reads the whole source texture, not only baseSprite.rect, and Unity requires
        // that texture to be readable. The copy below has the same size, so the original rect
        // still lines up.
        Sprite tempSprite = Sprite.Create(baseSprite.texture, baseSprite.rect, baseSprite.pivot, baseSprite.pixelsPerUnit, 1, SpriteMeshType.FullRect, baseSprite.border);
        Color[] colors = tempSprite.texture.GetPixels();

        for (int i = 0; i < colors.Length; i++)
        {
            foreach (ColorSwapPair swap in colorSwaps)
            {
                if (SameColor(swap.originalColor, colors[i]))
                {
                    // The replacement's alpha also comes from newColor, so a swap can change
                    // transparency as well as color.
                    colors[i] = new Color(swap.newColor.r, swap.newColor.g, swap.newColor.b, swap.newColor.a);
                }
            }
            
        }

        Texture2D newTexture = new Texture2D(baseSprite.texture.width, baseSprite.texture.height);
        newTexture.filterMode = FilterMode.Point;
        newTexture.wrapMode = TextureWrapMode.Clamp;

        Vector2 newPivot;
        // The pivot is normalized to the rect: Bottom gives (0.5, 0), the bottom middle; Center
        // gives (0.5, 0.5); BottomRight gives (0, 0); Custom uses customPivot as entered.
        if (pivot == PivotPoint.Bottom)
        {
            newPivot = new Vector2(0.5f, 0);
        }
        else if (pivot == PivotPoint.Center)
        {
            newPivot = new Vector2(0.5f, 0.5f);
        }
        else if (pivot == PivotPoint.BottomRight)
        {
            newPivot = new Vector2(0, 0);
        }
        else
        {
            newPivot = customPivot;
        }

        GetComponent<SpriteRenderer>().sprite = Sprite.Create(newTexture, baseSprite.rect, newPivot, baseSprite.pixelsPerUnit, 1, SpriteMeshType.FullRect, baseSprite.border);
        newTexture.SetPixels(colors);
        newTexture.Apply();

        this.GetComponent<SpriteRenderer>().sprite.name = "COLORED_" + baseSprite.name;
        curSprite = GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// Uses the cached recolor for this base name when one exists, otherwise builds it. Returns
    /// without any change if Start has not run yet or no base sprite is set.
    /// </summary>
    void UpdateSprite()
    {
        if (coloredSprites == null || baseSprite == null)
        {
            return;
        }

        if (coloredSprites.ContainsKey(baseSprite.name))
        {
            GetComponent<SpriteRenderer>().sprite = coloredSprites[baseSprite.name];
            curSprite = GetComponent<SpriteRenderer>().sprite;
        }
        else
        {
            CreateNewSprite();
        }
    }

    /// <summary>
    /// Switching mode replaces the cache, so every frame is rebuilt in the new mode as it is next
    /// shown, starting with the current frame right away.
    /// </summary>
    public void EnableBlackWhite()
    {
        isBlackWhite = true;
        coloredSprites = new Dictionary<string, Sprite>();
        UpdateSprite();
    }

    public void DisableBlackWhite()
    {
        isBlackWhite = false;
        coloredSprites = new Dictionary<string, Sprite>();
        UpdateSprite();
    }

    void CreateNewSprite()
    {
        Sprite tempSprite = Sprite.Create(baseSprite.texture, baseSprite.rect, baseSprite.pivot, baseSprite.pixelsPerUnit, 1, SpriteMeshType.FullRect, baseSprite.border);
        Color[] colors = tempSprite.texture.GetPixels();

        if (!isBlackWhite)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                // Every swap is tested in order against the pixel's current value, so a pixel
                // changed by one swap can be matched again by a later one. For example, red to
                // blue followed by blue to green leaves the pixel green.
                foreach (ColorSwapPair swap in colorSwaps)
                {
                    if (SameColor(swap.originalColor, colors[i]))
                    {
                        colors[i] = new Color(swap.newColor.r, swap.newColor.g, swap.newColor.b, swap.newColor.a);
                    }
                }
            }
        }
        else
        {
            // Two-tone mode looks only at red. Any visible pixel with red above 0.1 becomes opaque
            // white, and the rest become opaque dark gray (0.098); fully transparent pixels stay
            // as they are. For example, (0.5, 0, 0) turns white and (0.05, 0.9, 0.9) turns gray.
            for (int i = 0; i < colors.Length; i++)
            {
                if (colors[i].a > 0)
                {
                    if (colors[i].r > 0.1f)
                    {
                        colors[i] = new Color(1, 1, 1);
                    }
                    else
                    {
                        colors[i] = new Color(0.098f, 0.098f, 0.098f);
                    }
                }
            }
        }

        Texture2D newTexture = new Texture2D(baseSprite.texture.width, baseSprite.texture.height);
        newTexture.filterMode = FilterMode.Point;
        newTexture.wrapMode = TextureWrapMode.Clamp;

        Vector2 newPivot;
        if (pivot == PivotPoint.Bottom)
        {
            newPivot = new Vector2(0.5f, 0);
        }
        else if (pivot == PivotPoint.Center)
        {
            newPivot = new Vector2(0.5f, 0.5f);
        }
        else if (pivot == PivotPoint.BottomRight)
        {
            newPivot = new Vector2(0, 0);
        }
        else
        {
            newPivot = customPivot;
        }

        GetComponent<SpriteRenderer>().sprite = Sprite.Create(newTexture, baseSprite.rect, newPivot, baseSprite.pixelsPerUnit, 1, SpriteMeshType.FullRect, baseSprite.border);
        newTexture.SetPixels(colors);
        newTexture.Apply();

        this.GetComponent<SpriteRenderer>().sprite.name = "COLORED_" + baseSprite.name;
        curSprite = GetComponent<SpriteRenderer>().sprite;

        // Dictionary.Add throws on a duplicate key, but UpdateSprite, the only caller, checks
        // ContainsKey first.
        coloredSprites.Add(baseSprite.name, GetComponent<SpriteRenderer>().sprite);
    }

    /// <summary>
    /// Fuzzy match on RGB only: each channel must differ by less than 0.05. Alpha is ignored,
    /// except that a fully transparent color never matches anything. For example, (0.50, 0.20,
    /// 0.10) against (0.53, 0.18, 0.10) matches, but against (0.56, 0.20, 0.10) it does not.
    /// </summary>
    bool SameColor(Color colorA, Color colorB)
    {
        if (colorA.a == 0 || colorB.a == 0)
        {
            return false;
        }

        float rDiff = Mathf.Abs(colorA.r - colorB.r);
        float gDiff = Mathf.Abs(colorA.g - colorB.g);
        float bDiff = Mathf.Abs(colorA.b - colorB.b);

        if (rDiff < 0.05f && gDiff < 0.05f && bDiff < 0.05f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds colorSwaps from the distinct visible colors of the whole base texture. The first
    /// pixel of each near-match group becomes its originalColor, and each newColor is then set
    /// equal to it, so the palette starts out changing nothing.
    /// </summary>
    void GrabPallette()
    {
        grabPallette = false;
        colorSwaps = new List<ColorSwapPair>();
        Color[] pixels = baseSprite.texture.GetPixels();
        foreach (Color pixel in pixels)
        {
            bool sameFound = false;
            foreach (ColorSwapPair colorPair in colorSwaps)
            {
                if (SameColor(colorPair.originalColor, pixel))
                {
                    sameFound = true;
                    break;
                }
            }
            // The alpha check is needed because SameColor never matches transparent pixels, so
            // without it each transparent pixel would add its own pair.
            if (!sameFound && pixel.a > 0)
            {
                ColorSwapPair newPair = new ColorSwapPair();
                newPair.originalColor = pixel;
                colorSwaps.Add(newPair);
            }
        }
        foreach (ColorSwapPair pair in colorSwaps)
        {
            pair.newColor = pair.originalColor;
        }
    }
}
