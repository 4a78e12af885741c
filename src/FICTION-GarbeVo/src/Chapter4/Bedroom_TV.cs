/*
 * The first DoEvent turns the TV on, and Update then re-fires its "On" trigger every frame. Later
 * DoEvent calls rewrite entry 2 to "Still nothing." and drop entry 1 while the NPC dialogue has
 * four or more entries.
 */
using UnityEngine;

public class Bedroom_TV : NPC_Event {
    private bool on;

    public override void DoEvent() {
        if (on) {
            // Each later call removes one entry, so the edit stops once the count falls below 4.
            if (GetComponent<NPC>().GetDialogue().Count >= 4) {
                GetComponent<NPC>().ChangeText(2, "Still nothing.");
                GetComponent<NPC>().GetDialogue().RemoveAt(1);
            }
        }
        else {
            TurnOn();
        }
        EndEvent();
    }

    // Update is called once per frame
    void Update()
    {
        if (on) {
            TurnOn();
        }
    }
    
    private void TurnOn() {
        on = true;
        GetComponent<Animator>().ResetTrigger("On");
        GetComponent<Animator>().SetTrigger("On");
    }

    private void TurnOff() {

    }
}
