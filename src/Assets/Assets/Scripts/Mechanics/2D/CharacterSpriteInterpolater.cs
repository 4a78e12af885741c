/*
 * Recolours whatever sprite the SpriteRenderer shows by blending each opaque pixel toward the
 * matching pixel of a sprite from EnvironmentSpriteFactory, with currentInterpolation as the blend
 * weight. LateUpdate checks each frame and rebuilds only when the renderer's sprite differs from
 * the one last assigned or the weight has changed. Results are cached per source sprite name, and
 * a weight change destroys and rebuilds the whole cache. A copyFrom link makes one instance follow
 * another's weight, and forceFullColor sets it to 1 at Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterSpriteInterpolater : MonoBehaviour
{
    /// <summary>
    /// Generated sprites keyed by the name of the sprite they were made from; null until Setup
    /// runs.
    /// </summary>
    private Dictionary<string, Sprite> characterSprites;

    /// <summary>
    /// Weight the cached sprites were built with; when it differs from currentInterpolation the
    /// cache is stale.
    /// </summary>
    private float previousInterpolation = 1f;
    private float currentInterpolation = 1f;

    /// <summary>
    /// Sprite this component last put on the renderer, used to tell its own output apart from a new
    /// sprite set by something else.
    /// </summary>
    private Sprite curSprite;
    private Sprite sourceSprite;

    [SerializeField] public bool useCustomPivot;
    [SerializeField] public Vector3 customPivot;
    public bool isExtra;

    /// <summary>
    /// Sprite on the renderer at Setup; with isExtra set, a cache miss blends from it whatever the
    /// renderer now shows.
    /// </summary>
    private Sprite originalExtraSprite;

    [SerializeField] public CharacterSpriteInterpolater copyFrom;
    [SerializeField] public bool forceFullColor;

    public bool setup = false;

    private void Awake()
    {
        Setup();
    }


    public void Setup()
    {
        // Guarded so calls from other code and from Awake do the work only once.
        if (setup) return;
        setup = true;
        characterSprites = new Dictionary<string, Sprite>();

        if (GetComponent<SpriteRenderer>() != null)
        {
            curSprite = GetComponent<SpriteRenderer>().sprite;
            originalExtraSprite = curSprite;
        }
    }

    private void Start()
    {
        if (copyFrom != null)
        {
            // Zeroing both fields and then setting only the current one makes them differ, so
            // UpdateSprite drops the cache and rebuilds with the copied weight.
            SetStartInterpolation(0);
            SetInterpolation(copyFrom.GetInterpolation());
            UpdateSprite();
        }

        if (forceFullColor)
        {
            SetStartInterpolation(0);
            SetInterpolation(1);
            UpdateSprite();
        }

    }
    public void Clear()
    {
        characterSprites = new Dictionary<string, Sprite>();
    }

    public void SetStartInterpolation(float interpolation = 1)
    {
        previousInterpolation = interpolation;
        currentInterpolation = interpolation;
    }

    public float GetInterpolation()
    {
        return currentInterpolation;
    }

    public void SetInterpolation(float newInterpolation)
    {
        currentInterpolation = newInterpolation;
    }

    private void LateUpdate()
    {
        SpriteCheck();
    }

    public void SpriteCheck()
    {
        if (copyFrom != null)
            SetInterpolation(copyFrom.GetInterpolation());
        
        if(GetComponent<SpriteRenderer>().sprite != curSprite || currentInterpolation != previousInterpolation)
        {
            UpdateSprite();
        }
    }

    public void UpdateSprite()
    {

        if (currentInterpolation != previousInterpolation)
        {
            // If the renderer still shows the blended sprite, the unblended source is put back
            // first, so the new blend starts from the original art rather than from blended
            // pixels.
            if (sourceSprite != null && GetComponent<SpriteRenderer>().sprite == curSprite) GetComponent<SpriteRenderer>().sprite = sourceSprite;
            // Each cached sprite and its generated texture are destroyed before the dictionary is
            // replaced.
            if (characterSprites != null)
                foreach (Sprite cached in characterSprites.Values) { Destroy(cached.texture); Destroy(cached); }
            characterSprites = new Dictionary<string, Sprite>(); // Dump order sprites
        }

        // Returns before previousInterpolation is updated, so a pending weight change is retried
        // on a later call.
        if (GetComponent<SpriteRenderer>().sprite == null || characterSprites == null || GetComponent<SpriteRenderer>().sprite.name == null) return;

        previousInterpolation = currentInterpolation;

        // Cache hit: the renderer's current sprite becomes the source, and the stored blend is
        // swapped in.
        if (characterSprites.ContainsKey(GetComponent<SpriteRenderer>().sprite.name))
        {
            sourceSprite = GetComponent<SpriteRenderer>().sprite;
            GetComponent<SpriteRenderer>().sprite = characterSprites[GetComponent<SpriteRenderer>().sprite.name];
            curSprite = GetComponent<SpriteRenderer>().sprite;
        }
        else
        {
            Sprite original = GetComponent<SpriteRenderer>().sprite;
            if(isExtra == true)
            {
                original = originalExtraSprite;
            }

            Sprite extraSprite = EnvironmentSpriteFactory.GetSprite(original, SpriteColorUpdater.PivotPoint.Bottom, true, false, 2.5f);
            Sprite texSprite = Sprite.Create(original.texture, original.rect, original.pivot, original.pixelsPerUnit, 1, SpriteMeshType.FullRect, original.border);

            // Get texture
            Color[] pixels = texSprite.texture.GetPixels();
            // Pixels are paired by index across the whole textures. Transparent pixels and those
            // past the end of the factory texture stay unchanged. With weight 0.25, opaque red
            // (1,0,0) paired with black becomes (0.75,0,0).
            Color[] extraPixels = extraSprite.texture.GetPixels();
            for(int i = 0; i < pixels.Length; i++)
            {
                if (i >= extraPixels.Length) continue;
                if(pixels[i].a != 0) pixels[i] = Color.Lerp(pixels[i], extraPixels[i], currentInterpolation);
            }

            // The new texture has the full source size, and the sprite below reuses the source
            // rect to select the same region.
            Texture2D tex2D = new Texture2D(texSprite.texture.width, texSprite.texture.height);
            tex2D.filterMode = FilterMode.Point;
            tex2D.wrapMode = TextureWrapMode.Clamp;

            // The pivot is normalised, so (0.5, 0) is bottom centre; customPivot loses its z when
            // it becomes a Vector2.
            Vector2 finalPivot = new Vector2(0.5f, 0f);

            if (useCustomPivot)
            {
                finalPivot = customPivot;
            }

            Sprite newSprite = Sprite.Create(tex2D, texSprite.rect, finalPivot, texSprite.pixelsPerUnit, 1, SpriteMeshType.FullRect, texSprite.border);
            Destroy(texSprite);

            tex2D.SetPixels(pixels);
            // Apply uploads the pixels set above; the sprite created earlier shows them because it
            // wraps tex2D.
            tex2D.Apply();

            GetComponent<SpriteRenderer>().sprite = newSprite;
            curSprite = GetComponent<SpriteRenderer>().sprite;
            sourceSprite = original;

            // Keyed by the source name, so a rebuild for the same source replaces the earlier
            // entry.
            if (characterSprites.ContainsKey(original.name))
            {
                characterSprites[original.name] = newSprite;
            }
            else
            {
                characterSprites.Add(original.name, newSprite);
            }
        }
    }
}
