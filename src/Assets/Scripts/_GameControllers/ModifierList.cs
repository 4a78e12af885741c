/*
 * Scene singleton that holds the inspector-configured modifier templates and answers static
 * lookups by MODIFIER value.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModifierList : MonoBehaviour
{
    public static ModifierList modifierList;

    [SerializeField]
    private List<Modifier> modifiers;

    private void Awake()
    {
        // The static lookups below read this instance, so they work only after this Awake has run.
        modifierList = this;

        ModifierDescriptionManager.BuildModifierData();
    }

    public static Modifier FetchBuff(Modifier.MODIFIER modifierName)
    {
        // Returns the shared template itself (the first match) or null. ApplyModifier copies the
        // template before touching its counter.
        foreach (Modifier mod in modifierList.modifiers)
        {
            if (mod.modifier == modifierName)
            {
                return mod;
            }
        }

        return null;
    }

    public static Sprite GetSprite(Modifier.MODIFIER mod, int index = 0)
    {
        foreach (Modifier modifier in modifierList.modifiers)
        {
            if (modifier.modifier == mod)
            {
                return modifier.GetIcon(index);
            }
        }
        // A type that is missing from the list gives a null sprite here, and 0 frames below.
        return null;
    }

    public static int GetSpriteFrameCount(Modifier.MODIFIER mod)
    {
        foreach (Modifier modifier in modifierList.modifiers)
        {
            if (modifier.modifier == mod)
            {
                return modifier.GetFrameCount();
            }
        }
        return 0;
    }
}
