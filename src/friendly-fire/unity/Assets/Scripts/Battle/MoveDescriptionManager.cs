/*
 * Supplies basic and special move names and descriptions for each playable character from a static
 * dictionary keyed by lowercase character name. The table is built when this component's Start
 * runs, so the getters work only after some instance has started, and each Start replaces the
 * whole table. Most entries are fixed text. The player's entry, keyed "friendo", is assembled from
 * saved ZPlayerPrefs values at build time, so it reflects the save as it was then. The getters
 * lowercase the name they are given, so lookups ignore letter case.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one character's four display strings, and its fields are public so the manager's getters
/// can read them directly.
/// </summary>
internal class MoveSetInfo
{
    public string basicName;
    public string basicDescription;
    public string specialName;
    public string specialDescription;

    public MoveSetInfo(string bName, string bDescription, string sName, string sDescription)
    {
        basicName = bName;
        basicDescription = bDescription;
        specialName = sName;
        specialDescription = sDescription;
    }
}

public class MoveDescriptionManager : MonoBehaviour
{
    /// <summary>
    /// Keys are the lowercase names passed to PushMoveSet, and the static field is shared by every
    /// instance of this component.
    /// </summary>
    private static Dictionary<string, MoveSetInfo> moveSets;

    // Start is called before the first frame update
    void Start()
    {
        // Until this runs moveSets is null, so every getter fails except the friendo branch of
        // GetBasicMoveName.
        BuildMoveSets();
    }

    private void BuildMoveSets()
    {
        moveSets = new Dictionary<string, MoveSetInfo>();

        // These locals are reused for every character, and each block below overwrites all five
        // before calling PushMoveSet.
        string characterName = string.Empty;
        string basicName = string.Empty;
        string basicDescription = string.Empty;
        string specialName = string.Empty;
        string specialDescription = string.Empty;
        
        // For the player entry, the basic move name and the player name inside the descriptions
        // come from saved prefs and are read once, when the table is built.
        characterName = "friendo";
        basicName = ZPlayerPrefs.GetString("Player_Move");
        basicDescription = ZPlayerPrefs.GetString("Player_Name") + " sprints up to their foe and slams themselves into the ground, filling their enemies with cozy friendship.";

        // The special move stays hidden behind question marks while SpecialUnlocked is missing or
        // 0, and any other value counts as unlocked.
        if (!ZPlayerPrefs.HasKey("SpecialUnlocked") || ZPlayerPrefs.GetInt("SpecialUnlocked") == 0)
        {
            specialName = "??????";
            specialDescription = "???????";
        }
        else if(ZPlayerPrefs.GetString("Player_MoveType") == string.Empty || ZPlayerPrefs.GetString("Player_MoveType") == "warrior")
        {
            // An empty Player_MoveType and "warrior" both give Love Tap, so a save with no chosen
            // type gets this move.
            specialName = "Love Tap";
            specialDescription = ZPlayerPrefs.GetString("Player_Name") + " unleashes a devastating blow on a chosen enemy by walking up and kicking them with all of their might.";
        }
        else if(ZPlayerPrefs.GetString("Player_MoveType") == "mage")
        {
            specialName = "Friendship Flurry";
            specialDescription = ZPlayerPrefs.GetString("Player_Name") + " begins levitating and launches a flurry of magical projectiles at the enemy. Applies the “Existential Crisis” debuff.";
        }
        else if (ZPlayerPrefs.GetString("Player_MoveType") == "paladin")
        {
            specialName = "Happy Thoughts";
            specialDescription = "Using the warmth of their heart, " + ZPlayerPrefs.GetString("Player_Name") + " begins healing all of their allies";
        }
        else
        {
            // Any move type not matched above falls back to the same Love Tap name and text as the
            // warrior case.
            specialName = "Love Tap";
            specialDescription = ZPlayerPrefs.GetString("Player_Name") + " unleashes a devastating blow on a chosen enemy by walking up and kicking them with all of their might.";
        }

        // Registered under "friendo", the key that GetBasicMoveName handles separately.
        PushMoveSet(characterName, basicName, basicDescription, specialName, specialDescription);

        // The remaining characters use fixed text. Their keys must stay lowercase, because every
        // getter lowercases its argument before looking it up.
        characterName = "bean";
        basicName = "Bean Bash";
        basicDescription = "Bean's children rush towards their Dad, who proceeds to launch them at the enemy.";
        specialName = "Bean Mash";
        specialDescription = "Bean walks forward and calls in his ravenous children to attack in hoardes.";

        PushMoveSet(characterName, basicName, basicDescription, specialName, specialDescription);

        characterName = "france";
        basicName = "Eye See You";
        basicDescription = "France closes her eye and aggressively opens it in a deadly gaze to deal damage.";
        specialName = "All Seeing Eye";
        specialDescription = "France will look into the souls of her enemies. This will cause mental anguish and has the chance to apply the \"Existential Crisis\" debuff.";

        PushMoveSet(characterName, basicName, basicDescription, specialName, specialDescription);

        characterName = "grin";
        basicName = "Wingman";
        basicDescription = "Grin is a great friend and an even better lover. He flirts with the enemy using his wonderful smile.";
        specialName = "Sweet Talk";
        specialDescription = "Grin will attempt to use one of his many pickup lines on the enemy.";

        PushMoveSet(characterName, basicName, basicDescription, specialName, specialDescription);

        characterName = "lloyd";
        basicName = "Poetry Slam";
        basicDescription = "Lloyd will practice poetry on his opponents and launch his words at the enemy.";
        specialName = "Dead Gwandma";
        specialDescription = "Lloyd boomerangs Dead Gwandma at his enemies. It has the chance to apply the \"Insecure\" debuff and deals a small amount of damage.";

        PushMoveSet(characterName, basicName, basicDescription, specialName, specialDescription);

        characterName = "cauldron";
        basicName = "Splash Zone";
        basicDescription = "Cauldron wants to share his previous meal with his enemies as he shoots a boiling bubble from his pot. Small chance to apply the \"Butterflies\" debuff on hit.";
        specialName = "Mystery Meal";
        specialDescription = "Cauldron has a selection of 6 different meals to try out on command. Sadly, he cooks so fast that there is no time to see what he makes! Each meal is a mystery.";

        PushMoveSet(characterName, basicName, basicDescription, specialName, specialDescription);

        characterName = "scroobert";
        basicName = "Head Cwush";
        basicDescription = "Scroobert rears his head back for a bone cwushing power move.";
        specialName = "I'm a Staw";
        specialDescription = "Scroobert is a star.";

        PushMoveSet(characterName, basicName, basicDescription, specialName, specialDescription);

        characterName = "rudy";
        basicName = "Rocket Arms";
        basicDescription = "Rudy hates anything that happens to his arms, but if it means saving you, he'll use them to smash your enemies!";
        specialName = "Anvil Rain";
        specialDescription = "Rudy launches anvils into the sky for them to come crashing down on his enemies, dealing massive damage.";

        PushMoveSet(characterName, basicName, basicDescription, specialName, specialDescription);

        characterName = "morton";
        basicName = "Move Me";
        basicDescription = "Morton rolls up to an enemy and slams his skateboard into their face.";
        specialName = "Kickflip";
        specialDescription = "Morton moves forward to perform a magical kickflip! This deals massive damage and has the chance to apply the \"Dumb and Dizzy\" debuff.";

        PushMoveSet(characterName, basicName, basicDescription, specialName, specialDescription);

        characterName = "arbor";
        basicName = "Bubble Burst";
        basicDescription = "Arbor shoots a massive bubble at one enemy, because she forgot about the others. Chance to apply the \"Emotional Barrier\" buff on hit.";
        specialName = "Bubble Blitz";
        specialDescription = "Arbor summons bubbles from below to surround her. Each bubble's letter must be held for them to pop.";

        PushMoveSet(characterName, basicName, basicDescription, specialName, specialDescription);

        characterName = "toot";
        basicName = "Spew Shot";
        basicDescription = "Toot angrily spews a stream of unknown liquid at all enemies for the chance to apply the \"Dumb & Dizzy\" effect and deal damage.";
        specialName = "Cheers";
        specialDescription = "Toot will pour a cold one out for an ally and heal them. Cold Refresher also has a chance to refresh their special ability.";

        PushMoveSet(characterName, basicName, basicDescription, specialName, specialDescription);

        characterName = "phoney";
        basicName = "Cord Slap";
        basicDescription = "Phoney extends their phone cord to violently slap all enemies on the field.";
        specialName = "I Need a Favor";
        specialDescription = "Phoney calls Skewer in for a favor.";

        PushMoveSet(characterName, basicName, basicDescription, specialName, specialDescription);

        // This key contains a space, so callers must include the space, in any letter case, to
        // find it.
        characterName = "dejo bravisa";
        basicName = "Tower of Tempo";
        basicDescription = "The band will prepare the best music warmup you’ve ever heard by throwing their instruments.";
        specialName = "Razor Rhythm";
        specialDescription = "Dejo Bravisa will attempt to shred the enemy team with rhythm and music. If played perfectly, the “Kudos” buff applies to a random ally.";

        PushMoveSet(characterName, basicName, basicDescription, specialName, specialDescription);
    }
    /// <summary>
    /// Dictionary.Add throws ArgumentException on a repeated key, so each character name may be
    /// pushed only once per build.
    /// </summary>
    private void PushMoveSet(string characterName, string bName, string bDescription, string sName, string sDescription)
    {
        moveSets.Add(characterName, new MoveSetInfo(bName, bDescription, sName, sDescription));
    }

    /// <summary>
    /// For friendo this returns the current Player_Move pref instead of the value stored at build
    /// time, and it works even before the table exists. Example: "FRIENDO" lowercases to "friendo"
    /// and takes this branch.
    /// </summary>
    public static string GetBasicMoveName(string characterName)
    {
        if (characterName.ToLower().Equals("friendo"))
        {
            return ZPlayerPrefs.GetString("Player_Move");
        }

        return moveSets[characterName.ToLower()].basicName;
    }

    public static string GetBasicMoveDescription(string characterName)
    {
        // "Bean" and "bean" both find the bean entry. An unknown name throws KeyNotFoundException,
        // and a null name throws NullReferenceException from ToLower.
        return moveSets[characterName.ToLower()].basicDescription;
    }

    public static string GetSpecialMoveName(string characterName)
    {
        // Example: "Morton" becomes "morton", which returns "Kickflip". For friendo this returns
        // the name chosen at build time, which may be the question-mark placeholder.
        return moveSets[characterName.ToLower()].specialName;
    }

    public static string GetSpecialMoveDescription(string characterName)
    {
        // Follows the same lookup rules as the other getters. The friendo description, with the
        // player name inside it, was fixed when the table was built.
        return moveSets[characterName.ToLower()].specialDescription;
    }
}
