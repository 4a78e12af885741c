/*
 * Holds per-object layer and offset settings as plain public data, with no behaviour of its own.
 */
using UnityEngine;

public class SpriteLayerInfo : MonoBehaviour
{
    public float yOffset;
    public int layerDifference;
    public bool playerIgnore;
}
