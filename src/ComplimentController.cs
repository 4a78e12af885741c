/*
 * Spends a stored compliment on a party member. TryCompliment picks the attached NPC's prompt and
 * records the target and whether it is the member named "friendo" (any case). DoEvent, run later
 * by the event, reads those fields, so TryCompliment must come first. For "friendo" a random buddy
 * compliment chain plays; anyone else says thank you. Either way the target heals to full and one
 * compliment is used up.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComplimentController : NPC_Event {
  public static ComplimentController complimentController;

  private bool isPlayer;

  [SerializeField]
  private List<NPCMessage> playerPrompt;
  [SerializeField]
  private List<NPCMessage> partyMemberPrompt;

  [SerializeField]
  private List<NpcDialougeChain> buddyCompliments;

  // Party member that we're attempting to award compliment to
  private PartyMember complimentTarget;

  void Awake () {
    complimentController = this;
  }

  void Start () {
    // Fixed indices 5, 10 and 11 need at least 12 chains. The names are read only once, when Start
    // runs.
    buddyCompliments[5].dialogue[0].text = ZPlayerPrefs.GetString("Player_Name") + "? More like BEST FRIEND EVER!";
    buddyCompliments[10].dialogue[0].text = "Hey " + ZPlayerPrefs.GetString("Player_Name") + ", are you a human being? Because that's pretty cool!";
    buddyCompliments[11].dialogue[0].text = "Never give up, " + ZPlayerPrefs.GetString("Player_Name") + "! We make a powerful team!";
    // With three members the line names children 1 and 2, and with two it names child 1. Otherwise
    // the line becomes an empty 0.1 s pause.
    if (PartyManager.manager.GetPartyCount() == 3) {
      buddyCompliments[11].dialogue[1].text = "Also " + PartyManager.manager.transform.GetChild(1).gameObject.name +
                                              " and " + PartyManager.manager.transform.GetChild(2).gameObject.name + " of course.";
    }
    else if (PartyManager.manager.GetPartyCount() == 2) {
      buddyCompliments[11].dialogue[1].text = "Also " + PartyManager.manager.transform.GetChild(1).gameObject.name + " of course.";
    }
    else {
      buddyCompliments[11].dialogue[1].text = "PAUSE";
      buddyCompliments[11].dialogue[1].isEmpty = true;
      buddyCompliments[11].dialogue[1].postPauseTime = 0.1f;
    }
  }

  public void TryCompliment (PartyMember member) {
    GetComponent<NPC>().keepPlayerFrozen = false;
    isPlayer = false;

    if (member.name.ToLower().Equals("friendo")) {
      GetComponent<NPC>().ReplaceDialouge(playerPrompt);
      isPlayer = true;
    }
    else {
      partyMemberPrompt[0].text = "Would you like to give " + member.name + " a compliment?";
      GetComponent<NPC>().ReplaceDialouge(partyMemberPrompt);
    }
    complimentTarget = member;

    PauseController_2D.paused = false;
    GetComponent<NPC>().InitiateDialouge(false, true);
  }

  private void UseCompliment () {
    if (isPlayer) {
      // Slot 0 is never drawn, and the drawn chain is swapped into slot 0. With 12 chains, drawing
      // 7 moves that chain to slot 0, so it cannot play twice in a row.
      int randIndex = Random.Range(1, buddyCompliments.Count);
      GetComponent<NPC>().AddDialouge(buddyCompliments[randIndex].dialogue);
      NpcDialougeChain temp = buddyCompliments[randIndex];
          buddyCompliments[randIndex] = buddyCompliments[0];
          buddyCompliments[0] = temp;
    }
    else {
      GetComponent<NPC>().keepPlayerFrozen = true;
      complimentTarget.SayThankYou();
    }
    complimentTarget.SetHealth(complimentTarget.GetMaxHealth(), true);
    PartyManager.manager.SetCompliments(PartyManager.manager.GetComplimentCount() - 1);
  }

  public override void DoEvent () {
    UseCompliment();
    EndEvent();
  }
}
