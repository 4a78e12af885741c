/*
 * Marks a trigger area with one of eleven Area values that MortonController_2D reads while
 * overlapping it.
 */
using UnityEngine;

public class MortonRegion : MonoBehaviour
{
    public enum Area
    {
        COVE,
        WEIRD,
        SCARY,
        HOUSE,
        PLAYER_HOUSE,
        SEWER,
        DUNDEE,
        TAVERN,
        DEFAULT,
        NOPE,
        BLOCK
    }

    public Area areaName;
}
