using UnityEngine;

/// <summary>Freezes the camera as the player is bobbing in the intro</summary>
public class ForestCamera : MonoBehaviour
{
    /// <summary>
    /// Waits a quarter second so the camera renders a few frames before it freezes.
    /// </summary>
    private void Start()
    {
        Invoke("FreezeCamera", 0.25f);
    }

    private void FreezeCamera()
    {
        // With nothing cleared and nothing culled in, the camera keeps showing its last rendered
        // image.
        GetComponent<Camera>().clearFlags = CameraClearFlags.Nothing;
        GetComponent<Camera>().cullingMask = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Mirrors the main camera's background every frame, so later changes to it carry over.
        GetComponent<Camera>().backgroundColor = Camera.main.backgroundColor;
    }
}
