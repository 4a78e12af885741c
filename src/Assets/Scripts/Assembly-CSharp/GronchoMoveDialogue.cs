/*
 * Tailors a Groncho dialogue to the player's saved move type on start by overwriting two lines in
 * narrator event 1. The chain needs at least six entries, since indices 4 and 5 are written
 * directly.
 */
using UnityEngine;

public class GronchoMoveDialogue : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // The comparisons below are case-sensitive, so only these exact lowercase values reach
        // their own branches.
        string playerJob = ZPlayerPrefs.GetString("Player_MoveType");

        // An empty string and warrior take this branch, and the final else gives any unrecognized
        // value the same LOVE TAP lines.
        if (playerJob == string.Empty || playerJob == "warrior")
        {
            string newText = "I thought LOVE TAP would fit you since you're full of untamed power.";

            GetComponent<EncounterNarratorEvents>().GetEvents()[1].chain.dialogue[4].text = newText;
            GetComponent<EncounterNarratorEvents>().GetEvents()[1].chain.dialogue[5].text = "It's a powerful attack that will surely break the bones of any friends we are trying to make!";
        }
        else if(playerJob == "paladin")
        {
            string newText = "I thought HAPPY THOUGHTS would fit you since you carry a warm heart.";

            GetComponent<EncounterNarratorEvents>().GetEvents()[1].chain.dialogue[4].text = newText;
            GetComponent<EncounterNarratorEvents>().GetEvents()[1].chain.dialogue[5].text = "It's a healing ability that will make sure your entire team stays happy in battle!";
        }
        else if (playerJob == "mage")
        {
            string newText = "I thought FRIENDSHIP FLURRY would fit you since you're smart and calculated.";

            GetComponent<EncounterNarratorEvents>().GetEvents()[1].chain.dialogue[4].text = newText;
            GetComponent<EncounterNarratorEvents>().GetEvents()[1].chain.dialogue[5].text = "It allows you to deal fast damage and apply an existential crisis to your foes!";
        }
        else
        {
            string newText = "I thought LOVE TAP would fit you since you're full of untamed power.";

            GetComponent<EncounterNarratorEvents>().GetEvents()[1].chain.dialogue[4].text = newText;
            GetComponent<EncounterNarratorEvents>().GetEvents()[1].chain.dialogue[5].text = "It's a powerful attack that will surely break the bones of any friends we are trying to make!";
        }
    }
}
