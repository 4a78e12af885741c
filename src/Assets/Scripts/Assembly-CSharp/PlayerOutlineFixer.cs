/*
 * Keeps this object's sprite as a solid dark-gray silhouette of the parent's current sprite. It
 * rebuilds the silhouette whenever the parent's sprite changes and releases the previously
 * generated sprite and texture each time.
 */
using UnityEngine;

public class PlayerOutlineFixer : MonoBehaviour
{
    private Sprite curSprite;
    private Sprite outlineSprite;
    private Texture2D outlineTexture;
    // Start is called before the first frame update
    void Start()
    {
        curSprite = null;
    }

    // Update is called once per frame
    void Update()
    {
        // curSprite starts null, so the first Update always builds a silhouette.
        if (transform.parent.GetComponent<SpriteRenderer>().sprite != curSprite || curSprite == null)
        {
            UpdateSprite();
        }
    }
    void UpdateSprite()
    {
        curSprite = transform.parent.GetComponent<SpriteRenderer>().sprite;
        Sprite playerBlankSpriteCopy = Sprite.Create(transform.parent.GetComponent<SpriteRenderer>().sprite.texture, transform.parent.GetComponent<SpriteRenderer>().sprite.rect,
            transform.parent.GetComponent<SpriteRenderer>().sprite.pivot, transform.parent.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit,
            1, SpriteMeshType.Tight, transform.parent.GetComponent<SpriteRenderer>().sprite.border);

        // GetPixels reads the parent's entire texture, not just the sprite rect, and Unity
        // requires that texture to be readable.
        Color[] pixels = playerBlankSpriteCopy.texture.GetPixels();
        Destroy(playerBlankSpriteCopy);

        for (int j = 0; j < pixels.Length; j++)
        {
            if (pixels[j].a > 0)
            {
                // Any pixel with some alpha becomes opaque RGB 25/255, because the three-argument
                // Color sets alpha to 1; fully transparent pixels are left as they are.
                pixels[j] = new Color(25f / 255f, 25f / 255f, 25f / 255f);
            }
        }

        // Destroying the previous pair stops repeated rebuilds from piling up generated assets.
        if (outlineSprite != null) Destroy(outlineSprite);
        if (outlineTexture != null) Destroy(outlineTexture);

        // The texture matches the parent texture's size, so the copied pixel array fits SetPixels.
        Texture2D newText = new Texture2D(curSprite.texture.width, curSprite.texture.height);

        newText.filterMode = FilterMode.Point;
        newText.wrapMode = TextureWrapMode.Clamp;

        GetComponent<SpriteRenderer>().sprite = Sprite.Create(newText, curSprite.rect, new Vector2(0.5f, 0.5f), curSprite.pixelsPerUnit, 1,
            SpriteMeshType.Tight, curSprite.border);
        outlineSprite = GetComponent<SpriteRenderer>().sprite;
        outlineTexture = newText;

        GetComponent<SpriteRenderer>().sprite.texture.SetPixels(pixels);
        GetComponent<SpriteRenderer>().sprite.texture.Apply();

        GetComponent<SpriteRenderer>().flipX = transform.parent.GetComponent<SpriteRenderer>().flipX;

        GetComponent<SpriteRenderer>().sprite.name = "OUTLINE";
    }
}
