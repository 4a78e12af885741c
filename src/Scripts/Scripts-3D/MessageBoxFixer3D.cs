/*
 * Puts this renderer's own material copy in render queue 4001, one past Unity's Overlay queue of
 * 4000, so it draws after overlay geometry.
 */
using UnityEngine;

public class MessageBoxFixer3D : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Renderer>().material.renderQueue = 4001;
    }
}
