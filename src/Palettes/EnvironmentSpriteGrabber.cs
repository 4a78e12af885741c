/*
 * Replaces this object's SpriteRenderer sprite with a recolored one from EnvironmentSpriteFactory,
 * or, on a camera, sets the background color. favoriteColor takes priority over blackAndWhite, and
 * otherwise the palette version is used. Start converts once, and LateUpdate converts again
 * whenever something has changed the sprite since.
 */
using UnityEngine;

public class EnvironmentSpriteGrabber : MonoBehaviour
{
    public bool animated = false;
    public bool blackAndWhite = false;
    public bool favoriteColor = false;
    public SpriteColorUpdater.PivotPoint pivotPoint;
    /// <summary>
    /// Captured in Awake before Start replaces the renderer's sprite, so UpdateSprite and
    /// SetSaturation can rebuild from the unconverted source.
    /// </summary>
    private Sprite originalSprite;
    [SerializeField]
    private bool isBilinear;

    /// <summary>
    /// The last sprite this component assigned; a different renderer sprite in LateUpdate means
    /// something else swapped it.
    /// </summary>
    private Sprite curSprite;
    // Use this for initialization
    private void Awake()
    {
        if (GetComponent<SpriteRenderer>() != null)
        {
            originalSprite = GetComponent<SpriteRenderer>().sprite;
        }
    }

    /// <summary>
    /// Rebuilds from originalSprite with the given saturation through the factory's name-keyed
    /// cache, and leaves curSprite as it was.
    /// </summary>
    public void SetSaturation(float val)
    {
        GetComponent<SpriteRenderer>().sprite = EnvironmentSpriteFactory.GetSprite(originalSprite, pivotPoint, false, isBilinear, val);
    }

    /// <summary>
    /// Makes the same choice as Start but starts from originalSprite, not the renderer's current
    /// sprite, so repeated calls never convert an already converted sprite.
    /// </summary>
    public void UpdateSprite()
    {
        if (favoriteColor)
        {
            GetComponent<SpriteRenderer>().sprite = EnvironmentSpriteFactory.GetFavoriteColorSprite(originalSprite, pivotPoint);
            curSprite = GetComponent<SpriteRenderer>().sprite;
            return;
        }
        if (blackAndWhite == false)
            GetComponent<SpriteRenderer>().sprite = EnvironmentSpriteFactory.GetSprite(originalSprite, pivotPoint, false, isBilinear);
        else
            GetComponent<SpriteRenderer>().sprite = EnvironmentSpriteFactory.GetBlackWhiteSprite(originalSprite, pivotPoint);

        curSprite = GetComponent<SpriteRenderer>().sprite;
    }

    // Use this for initialization
    void Start()
    {
        // A camera only gets its background color, from the palette or the same dark grey the
        // black-and-white textures use, and skips all sprite work.
        if (GetComponent<Camera>() != null)
        {
            if (!blackAndWhite)
            {
                GetComponent<Camera>().backgroundColor = EnvironmentSpriteFactory.GetCameraColor();
            }
            else
            {
                GetComponent<Camera>().backgroundColor = new Color(0.098f, 0.098f, 0.098f);
            }

            return;
        }
        if (favoriteColor)
        {
            GetComponent<SpriteRenderer>().sprite = EnvironmentSpriteFactory.GetFavoriteColorSprite(GetComponent<SpriteRenderer>().sprite, pivotPoint);
            curSprite = GetComponent<SpriteRenderer>().sprite;
            return;
        }
        if (blackAndWhite == false)
            GetComponent<SpriteRenderer>().sprite = EnvironmentSpriteFactory.GetSprite(GetComponent<SpriteRenderer>().sprite, pivotPoint, false, isBilinear);
        else
            GetComponent<SpriteRenderer>().sprite = EnvironmentSpriteFactory.GetBlackWhiteSprite(GetComponent<SpriteRenderer>().sprite, pivotPoint);

        curSprite = GetComponent<SpriteRenderer>().sprite;
    }

    private void LateUpdate()
    {
        // Only for animated objects: converts the new frame and records it, so the converted
        // sprite itself doesn't trigger another pass.
        if (animated && curSprite != GetComponent<SpriteRenderer>().sprite)
        {
            if (favoriteColor)
            {
                GetComponent<SpriteRenderer>().sprite = EnvironmentSpriteFactory.GetFavoriteColorSprite(GetComponent<SpriteRenderer>().sprite, pivotPoint);
                curSprite = GetComponent<SpriteRenderer>().sprite;
                return;
            }
            if (blackAndWhite == false)
                GetComponent<SpriteRenderer>().sprite = EnvironmentSpriteFactory.GetSprite(GetComponent<SpriteRenderer>().sprite, pivotPoint, false, isBilinear);
            else
                GetComponent<SpriteRenderer>().sprite = EnvironmentSpriteFactory.GetBlackWhiteSprite(GetComponent<SpriteRenderer>().sprite, pivotPoint);
            curSprite = GetComponent<SpriteRenderer>().sprite;
        }
    }
}
