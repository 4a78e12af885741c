/*
 * Keeps a static lookup from each modifier kind to its flavor and effect text, which
 * BuildModifierData fills and the static getters read. BuildModifierData must run before
 * GetModifierFlavorText or GetModifierEffectText, because the dictionary is null until then. Names
 * and icons are not kept in the table: GetModifierName and GetModifierIcon ask
 * ModifierList.FetchBuff on every call, so they work without the build step. The strings are
 * stored as written, and nothing here replaces the [NAME] placeholder.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs one modifier with its two display strings, and the manager reads only flavorText and
/// effectText back out.
/// </summary>
internal class ModifierDescriptionInfo
{
    private Modifier modifier;
    public string flavorText;
    public string effectText;

    public ModifierDescriptionInfo(Modifier mod, string flavor, string effect)
    {
        this.modifier = mod;
        this.flavorText = flavor;
        this.effectText = effect;
    }
}

public class ModifierDescriptionManager : MonoBehaviour
{
    /// <summary>
    /// Null until BuildModifierData runs, and replaced by a new dictionary on every build rather
    /// than cleared.
    /// </summary>
    private static Dictionary<Modifier.MODIFIER, ModifierDescriptionInfo> modifierData;

    /// <summary>
    /// Registers thirteen modifiers, each by fetching its Modifier and storing it with a flavor and
    /// an effect string. The dictionary is recreated first, so calling this again does not hit
    /// duplicate keys. A MODIFIER value not listed here has no entry, and its text lookups throw
    /// KeyNotFoundException.
    /// </summary>
    public static void BuildModifierData()
    {
        modifierData = new Dictionary<Modifier.MODIFIER, ModifierDescriptionInfo>();

        Modifier.MODIFIER modType = Modifier.MODIFIER.Good_Vibes;
        // The same FetchBuff lookup is used for every entry below, including harmful effects such
        // as Butterflies and Stinky.
        Modifier modif = ModifierList.FetchBuff(Modifier.MODIFIER.Good_Vibes);

        string flavor = "[NAME] is feeling some good vibes right now! They will heal for a few turns.";
        string effect = "They heal for +15 Friendship Points every turn for 3 turns.";
        AddMod(modType, modif, flavor, effect);

        modType = Modifier.MODIFIER.Kudos;
        modif = ModifierList.FetchBuff(Modifier.MODIFIER.Kudos);

        flavor = "Kudos to [NAME] for being so amazing!";
        effect = "Their next attack deals double damage.";
        AddMod(modType, modif, flavor, effect);

        modType = Modifier.MODIFIER.Muscle_Memory;
        modif = ModifierList.FetchBuff(Modifier.MODIFIER.Muscle_Memory);

        flavor = "[NAME]’s brain feels stronger than normal.";
        effect = "All incoming damage is halved for the next 2 turns.";
        AddMod(modType, modif, flavor, effect);

        modType = Modifier.MODIFIER.Decently_Healthy;
        modif = ModifierList.FetchBuff(Modifier.MODIFIER.Decently_Healthy);

        flavor = "[NAME] is feeling a bit healthier than normal and their immune system is stronger.";
        effect = "They are immune to all debuffs for the next 2 turns.";
        AddMod(modType, modif, flavor, effect);

        modType = Modifier.MODIFIER.Emotional_Barrier;
        modif = ModifierList.FetchBuff(Modifier.MODIFIER.Emotional_Barrier);

        flavor = "Things are getting emotionally rough for [NAME]. They need a little space right now.";
        effect = "Gain a temporary Emotional Barrier of 30 Friendship Points for the next 2 turns.";
        AddMod(modType, modif, flavor, effect);

        modType = Modifier.MODIFIER.Positive_Attitude;
        modif = ModifierList.FetchBuff(Modifier.MODIFIER.Positive_Attitude);

        flavor = "[NAME] is keeping their head up during these tough times. Careful, they're reflecting damage!";
        effect = "Reflect half of all damage taken for the next 2 turns.";
        AddMod(modType, modif, flavor, effect);

        modType = Modifier.MODIFIER.Existential_Crisis;
        modif = ModifierList.FetchBuff(Modifier.MODIFIER.Existential_Crisis);

        flavor = "[NAME] is questioning their own existence and starts to panic! They might hurt themselves instead of attacking.";
        effect = "Chance to hurt self in confusion instead of attacking for the next 2 turns.";
        AddMod(modType, modif, flavor, effect);

        modType = Modifier.MODIFIER.Awkward_Silence;
        modif = ModifierList.FetchBuff(Modifier.MODIFIER.Awkward_Silence);

        flavor = "Well this is awkward. [NAME] can’t use their special move.";
        effect = "They cannot use their special ability for 2 turns.";
        AddMod(modType, modif, flavor, effect);

        modType = Modifier.MODIFIER.Unconditional_Love;
        modif = ModifierList.FetchBuff(Modifier.MODIFIER.Unconditional_Love);

        flavor = "[NAME] is infatuated with Y and could never hurt them. Ah, true love!";
        effect = "Your attacks instead heal the target for all damage done for your next turn.";
        AddMod(modType, modif, flavor, effect);

        modType = Modifier.MODIFIER.Insecure;
        modif = ModifierList.FetchBuff(Modifier.MODIFIER.Insecure);

        flavor = "[NAME]’s insecurities start to flare up in front of all of their friends. How embarrassing.";
        effect = "Incoming attacks do more damage for the next 2 turns.";
        AddMod(modType, modif, flavor, effect);

        modType = Modifier.MODIFIER.Butterflies;
        modif = ModifierList.FetchBuff(Modifier.MODIFIER.Butterflies);

        flavor = "Butterflies appear in [NAME]’s stomach and are trying to eat their way out.";
        effect = "Take 8 damage every turn for 3 turns.";
        AddMod(modType, modif, flavor, effect);

        modType = Modifier.MODIFIER.Dumb_And_Dizzy;
        modif = ModifierList.FetchBuff(Modifier.MODIFIER.Dumb_And_Dizzy);

        flavor = "[NAME] is feeling a little dumb and dizzy. Hope they don’t miss their attacks!";
        effect = "30% chance to miss next attack for the next 3 turns.";
        AddMod(modType, modif, flavor, effect);

        modType = Modifier.MODIFIER.Stinky;
        modif = ModifierList.FetchBuff(Modifier.MODIFIER.Stinky);

        flavor = "[NAME] is really stinky and no one wants to heal them, let alone be near them.";
        effect = "All healing will now hurt them instead for the next 2 turns.";
        AddMod(modType, modif, flavor, effect);

    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if modType is already present, so each modifier may
    /// appear only once per build.
    /// </summary>
    private static void AddMod(Modifier.MODIFIER modType, Modifier mod, string flavorText, string effectText)
    {
        modifierData.Add(modType, new ModifierDescriptionInfo(mod, flavorText, effectText));
    }

    /// <summary>
    /// Reads the display name straight from the Modifier object, so it does not depend on
    /// BuildModifierData having run.
    /// </summary>
    public static string GetModifierName(Modifier.MODIFIER mod)
    {
        return ModifierList.FetchBuff(mod).GetName();
    }

    /// <summary>
    /// Throws NullReferenceException before the first build and KeyNotFoundException for a modifier
    /// that was not registered.
    /// </summary>
    public static string GetModifierFlavorText(Modifier.MODIFIER mod)
    {
        return modifierData[mod].flavorText;
    }

    /// <summary>
    /// Follows the same lookup rules as the flavor text: the build must have run and the modifier
    /// must be one of the thirteen registered.
    /// </summary>
    public static string GetModifierEffectText(Modifier.MODIFIER mod)
    {
        return modifierData[mod].effectText;
    }

    /// <summary>
    /// Returns the icon at index 0 from the modifier's own data, so like the name it bypasses the
    /// description table.
    /// </summary>
    public static Sprite GetModifierIcon(Modifier.MODIFIER mod)
    {
        return ModifierList.FetchBuff(mod).GetIcon(0);
    }
}
