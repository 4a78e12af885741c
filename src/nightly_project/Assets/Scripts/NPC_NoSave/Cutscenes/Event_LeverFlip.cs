using UnityEngine;

public class Event_LeverFlip : NPC_Event {
    [SerializeField]
    private GameObject closetClosed, closetOpened, arrows;

    /// <summary>
    /// Swaps the closet objects, shows the arrows, and hands control back at once.
    /// </summary>
    public override void DoEvent()
    {
        OpenCloset();
        EndEvent();
    }

    void OpenCloset()
    {
        closetClosed.SetActive(false);
        closetOpened.SetActive(true);
        arrows.SetActive(true);
    }
}
