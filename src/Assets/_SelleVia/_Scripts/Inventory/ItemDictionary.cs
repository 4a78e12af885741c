/*
 * Maps item enum values and string ids to inventory objects through a list of pairs filled in the
 * inspector. Each lookup scans the list in order and returns the first match. When nothing
 * matches, it prints a warning and returns null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemIDObjectPair
{
    public string id;
    public ItemDictionary.item item;
    public GameObject itemObject;
}

public class ItemDictionary : MonoBehaviour
{
    public enum item
    {
        lantern,
        shovel,
        picture,
        fishing_pole,
        hand,
        bulb,
        map,
        morton,
        roller_skates,
        rubber_duck,
        umbrella,
        calculator,
        scythe,
        teddy_bear,
        apple,
        battle_axe,
        breakfast,
        spoiled_breakfast,
        can_of_pears,
        candle_of_loneliness,
        coin,
        dead_grandma,
        flask_of_infinie_apple_juice,
        glass_of_water,
        lava_lamp,
        oats,
        paddle,
        phoney_key,
        pinecone,
        sa,
        shed_key,
        the_sword,
        thing,
        toot_tonic,
        water_can,
        tongue
    }

    public List<ItemIDObjectPair> allItems;

    public GameObject GetItem(string itemName)
    {
        foreach(ItemIDObjectPair ip in allItems)
        {
            // Comparison ignores case, so "Lantern" matches "lantern"; itemName and every id must
            // be non-null.
            if (ip.id.ToLower().Equals(itemName.ToLower()))
            {
                return ip.itemObject;
            }
        }
        print("Warning: object {" + itemName + "} not found");
        return null;
    }

    public string GetItemID(ItemDictionary.item i)
    {
        foreach (ItemIDObjectPair ip in allItems)
        {
            // Returns the id of the first pair with this enum value, so any later pair with the
            // same value is never reached.
            if (ip.item == i)
            {
                return ip.id;
            }
            
        }
        print("Warning: object {" + i + "} not found");
        return null;
    }

    public GameObject GetItem(ItemDictionary.item i)
    {
        foreach (ItemIDObjectPair ip in allItems)
        {
            if (ip.item == i)
            {
                return ip.itemObject;
            }

        }
        print("Warning: object {" + i + "} not found");
        return null;
    }
}
