/*
 * Tags an object with its own Region set and holds a static CURRENT_REGION that starts at General.
 */
using UnityEngine;

public class ConversationRegion : MonoBehaviour {

    public static Region CURRENT_REGION = Region.General;

    public Region thisRegion;

    public enum Region
    {
        TheNorth,
        PlayerHouse,
        Hub,
        Sewer,
        Tavern,
        House,
        SpookyForest,
        Bluglands,
        Palchumville,
        Docks,
        FishingShop,
        MayorHouse,
        Pond,
        ShapeGang,
        RaffHideout,
        SnoodleCave,
        General
    }
}
