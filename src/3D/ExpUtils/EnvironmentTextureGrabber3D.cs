/*
 * Replaces a texture at startup with one produced by EnvironmentSpriteFactory. Without targetMat,
 * the renderer's own main texture is converted. White-on-black takes priority, then the normal
 * variant keyed by the object name, then black-and-white. With targetMat set, targetTexture is
 * converted with the normal variant and assigned to that material, and both flags are ignored.
 */
using UnityEngine;

public class EnvironmentTextureGrabber3D : MonoBehaviour
{
    [SerializeField]
    private Texture targetTexture;
    [SerializeField]
    private Material targetMat;

    [SerializeField]
    private bool bw;
    [SerializeField]
    private bool whiteOnBlack;

    [SerializeField]
    private bool biliniear = true;

    // Start is called before the first frame update
    void Start()
    {
        if(targetMat == null)
        {
            // Both branches cast to Texture2D, so the source must be a Texture2D.
            Texture targetText = GetComponent<Renderer>().material.mainTexture;

            if (whiteOnBlack)
            {
                GetComponent<Renderer>().material.mainTexture = EnvironmentSpriteFactory.GetWhiteBlackTexture((Texture2D)targetText, biliniear);
            }
            else if(!bw)
            {
                GetComponent<Renderer>().material.mainTexture = EnvironmentSpriteFactory.GetTexture((Texture2D)targetText, this.gameObject.name, biliniear);
            }
            else
            {
                GetComponent<Renderer>().material.mainTexture = EnvironmentSpriteFactory.GetBlackWhiteTexture((Texture2D)targetText, biliniear);
            }
        }
        else
        {
            targetMat.mainTexture = EnvironmentSpriteFactory.GetTexture((Texture2D)targetTexture, this.gameObject.name, biliniear);
        }
    }
}
