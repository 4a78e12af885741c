/*
 * Until ready is true, DoEvent shows the inherited messages only on its first call. Once ready, it
 * enables the BuddyEndDialouge component instead.
 */
using UnityEngine;

public class Bedroom_Door : Interactable {

    [SerializeField]
    BuddyEndDialouge endDialouge;
    public bool ready;
    bool alreadyPrinted;
    float waitDelay;

    private void Update() {
    }

    public override void DoEvent() {

        if (ready) {
            endDialouge.enabled = true;
        }
        else {
            // alreadyPrinted is set even when there are no messages.
            if (!alreadyPrinted) {
                if (messages.Count > 0) {
                    base.DoEvent();
                }
                alreadyPrinted = true;
            }
        }
        
    }
}
