/*
 * Unlocks one collectable in the collectable manager by passing the enum value's integer index,
 * then ends.
 */
using UnityEngine;

public class Event_UnlockCollectable : NPC_Event {

    /// <summary>
    /// Values map to their declaration order from zero, so reordering entries changes the index
    /// sent to Unlock.
    /// </summary>
    public enum Collectable
    {
        ThankYou_4,
        GameDesign,
        CoverArt,
        ThankYou_3,
        Milo,
        KillIt,
        Halloween,
        MyFavoriteBook,
        Apology_1,
        TopOfTheLibe,
        Apology_2,
        ThankYou_2,
        TreasureHunter,
        Change,
        Nature,
        GoneFishing,
        ThankYou_5,
        Found,
        ShoppingRun,
        ThankYou_1,
        ThankYou_6
    }

    [SerializeField]
    public Collectable collectableID;

    public override void DoEvent()
    {
        CollectableManager.manager.Unlock((int)collectableID);
        EndEvent();
    }
}
