/*
 * Flipping this lever toggles every dock in targetDocks, then plays the optional NPC's dialogue at
 * most once per save.
 */
using UnityEngine;

public class DockLeverFlipper : LeverFlipper
{
    [SerializeField]
    DockRotater[] targetDocks;
    [SerializeField]
    NPC performNPC;
    public override void PerformLeverEvent(bool playSounds = true)
    {
        foreach(DockRotater d in targetDocks)
        {
            d.Toggle(playSounds);
        }
        if(performNPC != null)
        {
            // Setting the LeverID + "_NPC" pref to 1 stops the dialogue from playing on later
            // flips.
            if (ZPlayerPrefs.GetInt(LeverID + "_NPC") != 1)
            {
                ZPlayerPrefs.SetInt(LeverID + "_NPC", 1);
                performNPC.InitiateDialouge(false, true);
            }
        }
    }
}
