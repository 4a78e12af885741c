/*
 * Marks a trigger area with one Location value, which BuddyButtonController reads while
 * overlapping an object tagged BuddyRegion.
 */
using UnityEngine;

public class BuddyButtonRegion : MonoBehaviour
{
    public enum Location
    {
        NONE,
        PLAYER_HOUSE,
        SHED,
        WISHING_WELL,
        NEAR_POND,
        TAVERN,
        RUDY_AREA,
        GWANDMA_HOUSE,
        SEWER,
        CAULDRON_AREA,
        GRIN_HOUSE,
        PHONEY_HOUSE,
        SPOOKY_FOREST,
        UNDER_STUMP,
        SHED_INSIDE
    }

    public Location myLocation;
}
