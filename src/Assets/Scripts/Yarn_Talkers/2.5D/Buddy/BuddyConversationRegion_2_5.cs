/*
 * Tags an object with a Region value and holds a static CURRENT_REGION, starting at General, that
 * BuddyButtonController_2_5 reads to choose location conversations.
 */
using UnityEngine;

public class BuddyConversationRegion_2_5 : MonoBehaviour {

    public static Region CURRENT_REGION = Region.General;

    public Region thisRegion;

    public enum Region
    {
        Bluglands,
        Palchumville,
        Pond,
        Docks,
        MayorsHouse,
        FishingShop,
        ShapeGang,
        RaffEntrance,
        RaffHideout,
        SnoodlewonkerCave,
        PlayerHouse,
        Shed,
        WishingWell,
        NearPond,
        Cove,
        Tavern,
        RudyArea,
        Lloyds,
        Cauldron,
        GrinHouse,
        PhoneyHouse,
        General,
        HubArea,
        Playground,
        SurpriseRoom,
        Inn,
        BeanHouse
    }
}
