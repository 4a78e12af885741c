/*
 * A serializable entry that pairs a character identifier with its actor GameObject and a name tag.
 */
using UnityEngine;

[System.Serializable]
public class FriendlyEncounterActorInfo
{
    /// <summary>
    /// The values are explicit, and RUDY (13) comes after NONE (12).
    /// </summary>
    public enum CharacterID
    {
        FRIENDO = 0,
        GRIN = 1,
        BEAN = 2,
        MORTON = 3,
        SCROOBERT = 4,
        FRANCE = 5,
        LLOYD = 6,
        ARBOR = 7,
        TOOT = 8,
        CAULDRON = 9,
        DEJOBRAVISA = 10,
        PHONEY = 11,
        NONE = 12,
        RUDY = 13
    }

    [SerializeField] string charNameTag;
    public CharacterID characterID;
    public GameObject actor;
}
