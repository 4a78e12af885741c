/*
 * Serializable data for one modifier: its name, buff or debuff kind, icon frames and default turn
 * count, plus a runtime counter of turns left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Modifier
{
    public enum MODIFIER
    {
        Good_Vibes,
        Kudos,
        Muscle_Memory,
        Decently_Healthy,
        Emotional_Barrier,
        Positive_Attitude,

        Existential_Crisis,
        Awkward_Silence,
        Unconditional_Love,
        Insecure,
        Butterflies,
        Dumb_And_Dizzy,
        Stinky
    };

    public enum MODIFIER_TYPE
    {
        BUFF,
        DEBUFF
    }

    [SerializeField]
    private string modifierName;

    public MODIFIER_TYPE buffType;

    public MODIFIER modifier;

    [SerializeField]
    private List<Sprite> modifierIconFrames;

    [SerializeField]
    private int turnCount;

    /// <summary>
    /// Not serialized, so it starts at 0 until ResetCooldown sets it.
    /// </summary>
    private int currentTurns;

    public void ResetCooldown(int count = 0)
    {
        // A positive count overrides turnCount; for example, 2 for Unconditional_Love. Zero or
        // less uses turnCount.
        if (count > 0)
            currentTurns = count;
        else
            currentTurns = turnCount;
    }

    public void DecreaseCooldown()
    {
        // Has no lower bound. UpdateCooldowns removes the modifier once this reaches 0 or below.
        currentTurns--;
    }

    // Each actor counts the turns of its own copy
    public Modifier Copy()
    {
        // MemberwiseClone is shallow, so the icon frame list is shared with the template.
        return (Modifier)MemberwiseClone();
    }

    // GETS

    public int GetOriginalCooldown()
    {
        return turnCount;
    }

    public int GetCurrentCooldown()
    {
        return currentTurns;
    }

    public string GetName()
    {
        return modifierName;
    }

    public Sprite GetIcon(int index = 0)
    {
        return modifierIconFrames[index];
    }

    public int GetFrameCount()
    {
        return modifierIconFrames.Count;
    }
}
