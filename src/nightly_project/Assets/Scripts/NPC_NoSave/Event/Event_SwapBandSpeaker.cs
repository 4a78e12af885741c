/*
 * Hands the band's speaker role along a chain of members. On load, each member shows its quest
 * icon only if the saved ActiveBandMember equals thisID. The event saves nextID, moves the icon to
 * the next member and sets that member's dialogue chain.
 */
using UnityEngine;

public class Event_SwapBandSpeaker : NPC_Event {
    [SerializeField]
    private int thisID;
    [SerializeField]
    private int nextID;

    [SerializeField]
    private QuestIconController myIcon;
    [SerializeField]
    private QuestIconController nextIcon;

    [SerializeField]
    private int newNextDialougeID;
	
	void Start ()
    {
        if(ZPlayerPrefs.GetInt("ActiveBandMember") == thisID)
        {
            myIcon.gameObject.SetActive(true);
        }
        else
        {
            myIcon.gameObject.SetActive(false);
        }
	}
	
	public override void DoEvent ()
    {
        ZPlayerPrefs.SetInt("ActiveBandMember", nextID);
        nextIcon.gameObject.SetActive(true);
        myIcon.gameObject.SetActive(false);
        string saveKey = nextIcon.transform.parent.gameObject.name + "_DialougeID";
        nextIcon.transform.parent.gameObject.GetComponent<NPCDialougeCustomizer>().currentDialougeID = newNextDialougeID;
        // Saved under the parent's name plus _DialougeID so the new chain survives reloads.
        ZPlayerPrefs.SetInt(nextIcon.transform.parent.gameObject.name + "_DialougeID", newNextDialougeID);
        EndEvent();
    }
}
