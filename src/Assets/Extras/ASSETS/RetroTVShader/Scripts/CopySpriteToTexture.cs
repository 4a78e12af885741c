/*
 * Puts the pixels of this object's SpriteRenderer sprite onto targetMat as its main texture,
 * either once shortly after Start or on every frame. textureFromSprite cuts a sprite out of a
 * larger sheet into a new texture, and Update destroys the texture it made on the previous frame.
 */
using UnityEngine;

public class CopySpriteToTexture : MonoBehaviour
{

    [SerializeField]
    Material targetMat;

    [SerializeField]
    bool everyFrame;

    /// <summary>
    /// Holds only textures that textureFromSprite created, never the sprite's own texture, so
    /// Destroy never removes a shared asset.
    /// </summary>
    Texture2D lastTexture;






    private void Start()
    {
        if (!everyFrame)
        {

            Invoke("ApplyColor", 0.15f);
        }
    }

    void ApplyColor()
    {
        targetMat.mainTexture =  textureFromSprite(GetComponent<SpriteRenderer>().sprite);
    }

    private void Update()
    {
        if (everyFrame)
        {
            Sprite sprite = GetComponent<SpriteRenderer>().sprite;
            Texture2D tex = textureFromSprite(sprite);
            if (lastTexture != null)
                Destroy(lastTexture);
            lastTexture = tex != sprite.texture ? tex : null;
            targetMat.mainTexture = tex;
        }
    }


    public static Texture2D textureFromSprite(Sprite sprite)
    {
        // A rect narrower than its texture means the sprite is a region of a sheet, so its
        // textureRect pixels are copied into a new texture. GetPixels needs a readable texture.
        // Otherwise the sheet texture itself is returned, not a copy.
        if (sprite.rect.width != sprite.texture.width)
        {
            Texture2D newText = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
            Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x,
                (int)sprite.textureRect.y,
                (int)sprite.textureRect.width,
                (int)sprite.textureRect.height);
            newText.SetPixels(newColors);
            newText.Apply();
            return newText;
        }
        else
            return sprite.texture;
    }
}
