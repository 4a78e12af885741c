/*
 * Hides or shows the sprites of party children 1 and 2; child 0 is never touched.
 */
using UnityEngine;

public class Event_HidePartyMembers : NPC_Event
{
    [SerializeField]
    private bool hide = true;

    public override void DoEvent()
    {
        ((PartyManager.manager.transform.GetChild(1).gameObject).GetComponent<SpriteRenderer>()).enabled = !hide;
        ((PartyManager.manager.transform.GetChild(2).gameObject).GetComponent<SpriteRenderer>()).enabled = !hide;

        // Only showing reactivates the two objects. Hiding turns off their renderers but leaves
        // them active.
        if (!hide)
        {
            PartyManager.manager.transform.GetChild(1).gameObject.SetActive(true);
            PartyManager.manager.transform.GetChild(2).gameObject.SetActive(true);
        }
        EndEvent();
    }
}
