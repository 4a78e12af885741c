/*
 * Copies the main camera's background color into this renderer's material _Color every frame.
 */
using UnityEngine;

public class SkyColorGrabber : MonoBehaviour
{

    private void Update()
    {
        GetComponent<Renderer>().material.SetColor("_Color", Camera.main.backgroundColor);
    }
}
