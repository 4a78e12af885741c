/*
 * Sets one of three static flags on the party character-select menu according to the chosen type,
 * then ends; each pair of values sets one flag false or true.
 */
using UnityEngine;

public class Event_LockPartyMenuInteraction : NPC_Event {

    /// <summary>
    /// Each value changes only its own flag, so undoing a Lock needs a separate Unlock event.
    /// </summary>
    private enum eventType
    {
        Lock,
        Unlock,
        LockBack,
        UnlockBack,
        Override,
        UnOverride,
    }

    [SerializeField]
    private eventType myType;

    public override void DoEvent()
    {
        if (myType == eventType.Lock)
            PartyMenu_CharacterSelect.CanInteract = false;
        else if (myType == eventType.Unlock)
            PartyMenu_CharacterSelect.CanInteract = true;
        else if (myType == eventType.LockBack)
            PartyMenu_CharacterSelect.CanBack = false;
        else if (myType == eventType.UnlockBack)
            PartyMenu_CharacterSelect.CanBack = true;
        else if (myType == eventType.Override)
            PartyMenu_CharacterSelect.canOverridePause = true;
        else if (myType == eventType.UnOverride)
            PartyMenu_CharacterSelect.canOverridePause = false;

        EndEvent();
    }
}
