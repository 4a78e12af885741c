/*
 * Recolors a sprite by swapping exact pixel colors for palette colors and shows the result on the
 * object's SpriteRenderer. Start, and for animated objects each frame change seen in LateUpdate,
 * copies the source texture's pixels, replaces every color found in colorSwaps and builds a fresh
 * texture and sprite. Setting grabPallette builds colorSwaps from the source texture once, picking
 * each replacement from the winter palette by red-channel band and paletteType. The new mapping
 * takes effect at the next recolor.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one exact source color and what it becomes; matching uses Color equality, so near-misses
/// are not swapped.
/// </summary>
[System.Serializable]
public class ColorSwapPair
{
	public Color originalColor;
	public Color newColor;
}

[System.Serializable]
public class SeasonColor
{
	public Color lightA_Outline;
	public Color lightA_Shadow;
	public Color lightA_Midtone;
	public Color lightA_Highlight;

	public Color darkA_Outline;
	public Color darkA_Shadow;
	public Color darkA_Midtone;
	public Color darkA_Highlight;

	public Color lightB_Outline;
	public Color lightB_Shadow;
	public Color lightB_Midtone;
	public Color lightB_Highlight;

	public Color darkB_Outline;
	public Color darkB_Shadow;
	public Color darkB_Midtone;
	public Color darkB_Highlight;
}

public class SpriteColorPaletteController : MonoBehaviour
{
	public enum ColorType
	{
		Light_A,
		Light_B,
		Dark_A,
		Dark_B
	}

	public enum SEASON
	{
		WINTER,
		SUMMER,
		SPRING,
		FALL
	}

	//stored
	[SerializeField]
	private List<ColorSwapPair> colorSwaps;
	[SerializeField]
	private Sprite origSprite;
	[SerializeField]
	private bool grabPallette;
	/// <summary>
	/// Set to WINTER in Start and not changed elsewhere in this class; it indexes seasonColors.
	/// </summary>
	private SEASON curSeason;
	public ColorType paletteType;

	//for calculations
	private Dictionary<SEASON, SeasonColor> seasonColors;
	private bool animated;
	private Sprite coloredSprite;
	private Texture2D coloredTexture;

	// Use this for initialization
	void Start()
	{
		animated = GetComponent<Animator>() != null;
		curSeason = SEASON.WINTER;
		origSprite = GetComponent<SpriteRenderer>().sprite;
		UpdatePixels();
	}

	void LateUpdate()
	{
		// An Animator replaces the renderer's sprite with each new frame. Because this runs after
		// animation, a sprite that no longer matches origSprite is a new source frame to recolor.
		if (animated)
		{
			if (origSprite != GetComponent<SpriteRenderer>().sprite)
			{
				origSprite = GetComponent<SpriteRenderer>().sprite;
				UpdatePixels();
				origSprite = GetComponent<SpriteRenderer>().sprite;
			}
		}

		// Inspector flag; GrabPallette clears it, so the grab runs once per toggle.
		if (grabPallette)
		{
			GrabPallette();
		}
	}

	void GrabPallette()
	{
		grabPallette = false;
		SetupSeasonColors();

		colorSwaps = new List<ColorSwapPair>();

		//grab all the colors, setup colorSwaps
		Color[] allPx = origSprite.texture.GetPixels();
		foreach (Color col in allPx)
		{
			//grab if not already grabbed
			bool grabbed = false;
			foreach (ColorSwapPair pair in colorSwaps)
			{
				if (pair.originalColor == col)
				{
					grabbed = true;
					break;
				}
			}
			//if not grabbed and not transparent, add to list
			if (!grabbed && col.a > 0)
			{
				ColorSwapPair c = new ColorSwapPair();
				c.originalColor = col;
				colorSwaps.Add(c);
			}
		}

		//set the new color
		foreach (ColorSwapPair color in colorSwaps)
		{
			// Bands by the red channel only: below 0.1 outline, below 0.65 shadow, below 0.85
			// midtone, otherwise highlight. For example, r = 0.7 gets the midtone for the chosen
			// paletteType.
			if (color.originalColor.r < 0.1f)
			{
				//if its in this range, its probably an outline
				switch (paletteType)
				{
					case ColorType.Dark_A:
						color.newColor = seasonColors[curSeason].darkA_Outline;
						break;
					case ColorType.Dark_B:
						color.newColor = seasonColors[curSeason].darkB_Outline;
						break;
					case ColorType.Light_A:
						color.newColor = seasonColors[curSeason].lightA_Outline;
						break;
					case ColorType.Light_B:
						color.newColor = seasonColors[curSeason].lightB_Outline;
						break;
				}
			}
			else if (color.originalColor.r < 0.65f)
			{
				//if its in this range, its probably a shadow
				switch (paletteType)
				{
					case ColorType.Dark_A:
						color.newColor = seasonColors[curSeason].darkA_Shadow;
						break;
					case ColorType.Dark_B:
						color.newColor = seasonColors[curSeason].darkB_Shadow;
						break;
					case ColorType.Light_A:
						color.newColor = seasonColors[curSeason].lightA_Shadow;
						break;
					case ColorType.Light_B:
						color.newColor = seasonColors[curSeason].lightB_Shadow;
						break;
				}
			}
			else if (color.originalColor.r < 0.85f)
			{
				//if its in this range, its probably a midtone
				switch (paletteType)
				{
					case ColorType.Dark_A:
						color.newColor = seasonColors[curSeason].darkA_Midtone;
						break;
					case ColorType.Dark_B:
						color.newColor = seasonColors[curSeason].darkB_Midtone;
						break;
					case ColorType.Light_A:
						color.newColor = seasonColors[curSeason].lightA_Midtone;
						break;
					case ColorType.Light_B:
						color.newColor = seasonColors[curSeason].lightB_Midtone;
						break;
				}
			}
			else
			{
				//if its in this range, its probably a highlight
				switch (paletteType)
				{
					case ColorType.Dark_A:
						color.newColor = seasonColors[curSeason].darkA_Highlight;
						break;
					case ColorType.Dark_B:
						color.newColor = seasonColors[curSeason].darkB_Highlight;
						break;
					case ColorType.Light_A:
						color.newColor = seasonColors[curSeason].lightA_Highlight;
						break;
					case ColorType.Light_B:
						color.newColor = seasonColors[curSeason].lightB_Highlight;
						break;
				}
			}
		}
	}

	/// <summary>
	/// Only the winter entry is filled, which matches the WINTER season set in Start.
	/// </summary>
	void SetupSeasonColors()
	{
		seasonColors = new Dictionary<SEASON, SeasonColor>();

		//winter
		SeasonColor winter = new SeasonColor();
		winter.lightA_Outline = new Color(0.0784f, 0.149f, 0.2157f);
		winter.lightA_Shadow = new Color(0.3686f, 0.4784f, 0.5568f);
		winter.lightA_Midtone = new Color(0.5098f, 0.6117f, 0.6784f);
		winter.lightA_Highlight = new Color(0.7333f, 0.8f, 0.8392f);

		winter.darkA_Outline = new Color(0.04705882f, 0.09411765f, 0.1294118f);
		winter.darkA_Shadow = new Color(0.2588235f, 0.3294118f, 0.3764706f);
		winter.darkA_Midtone = new Color(0.3137255f, 0.372549f, 0.4078431f);
		winter.darkA_Highlight = new Color(0.5686275f, 0.6156863f, 0.6392157f);

		winter.lightB_Outline = new Color(0.1451f, 0.2274f, 0.1568f);
		winter.lightB_Shadow = new Color(0.4745098f, 0.5647059f, 0.4862745f);
		winter.lightB_Midtone = new Color(0.6039216f, 0.6862745f, 0.6196079f);
		winter.lightB_Highlight = new Color(0.7921569f, 0.8431373f, 0.8039216f);

		winter.darkB_Outline = new Color(0.07843138f, 0.1176471f, 0.08235294f);
		winter.darkB_Shadow = new Color(0.3686275f, 0.427451f, 0.372549f);
		winter.darkB_Midtone = new Color(0.4941176f, 0.5490196f, 0.5019608f);
		winter.darkB_Highlight = new Color(0.6078432f, 0.6666667f, 0.6156863f);

		seasonColors.Add(SEASON.WINTER, winter);
	}

	//rewrite the passed sprite
	void UpdatePixels()
	{
		// GetPixels returns the full texture, so the texture has to be readable; the temporary
		// sprite is destroyed right after the read.
		Sprite orig = Sprite.Create(origSprite.texture, origSprite.rect, origSprite.pivot, origSprite.pixelsPerUnit, 1, SpriteMeshType.Tight, origSprite.border);
		Color[] pixels = orig.texture.GetPixels();
		Destroy(orig);
		// Each pixel is compared with every pair, and a replacement gets alpha 1 because only r, g
		// and b are copied.
		for (int i = 0; i < pixels.Length; i++)
		{
			//check for a color swap, go if we find one
			foreach (ColorSwapPair pair in colorSwaps)
			{
				if (pair.originalColor == pixels[i])
				{
					pixels[i] = new Color(pair.newColor.r, pair.newColor.g, pair.newColor.b);
				}
			}
		}

		// Sprites and textures created at runtime are not reclaimed by garbage collection, so the
		// previous pair is destroyed before each rebuild.
		if (coloredSprite != null) Destroy(coloredSprite);
		if (coloredTexture != null) Destroy(coloredTexture);
		// The copy has the full source texture's size, so origSprite.rect still points at the same
		// pixels; point filtering and clamping keep hard pixel edges.
		Texture2D copy = new Texture2D(origSprite.texture.width, origSprite.texture.height);
		coloredTexture = copy;
		copy.filterMode = FilterMode.Point;
		copy.wrapMode = TextureWrapMode.Clamp;
		coloredSprite = Sprite.Create(copy, origSprite.rect, new Vector2(0.5f, 0.5f), origSprite.pixelsPerUnit, 1, SpriteMeshType.Tight, origSprite.border);
		GetComponent<SpriteRenderer>().sprite = coloredSprite;
		// SetPixels expects width × height colors, which the full-texture read provides.
		copy.SetPixels(pixels);
		copy.Apply();

		GetComponent<SpriteRenderer>().sprite.name = "COLORED";
	}
}
