/*
 * Gates an NPC on party size. Three or more members, or holding TheNotsword, adds the proceed
 * dialogue and sets LeaveNorthCheck, which makes Start destroy this object on later loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class Event_CheckPartyCount : NPC_Event {

    [SerializeField]
    private List<NPCMessage> missingMembersDialouge;
    [SerializeField]
    private List<NPCMessage> canProceedDialouge;

    public override void DoEvent()
    {
        CheckPartyCount();
        EndEvent();
    }

    void Start()
    {
        if (ZPlayerPrefs.GetInt("LeaveNorthCheck") == 1)
            Destroy(gameObject);
    }

    void CheckPartyCount()
    {
        int partyCount = PartyManager.manager.GetPartyCount(); 
        if (partyCount >= 3 || PartyManager.ContainsEquipment(EquipmentManager.EquipmentList.TheNotsword, false))
        {
            ZPlayerPrefs.SetInt("LeaveNorthCheck", 1);
            // Writes the player name over [PLAYER] in the first proceed message itself, so the
            // list must not be empty.
            canProceedDialouge[0].text = canProceedDialouge[0].text.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));
            GetComponent<NPC>().AddDialouge(canProceedDialouge);
        }
        else
            GetComponent<NPC>().AddDialouge(missingMembersDialouge);
    }
}
