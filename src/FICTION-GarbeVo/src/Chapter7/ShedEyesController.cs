/*
 * DoEvent starts revealing child objects one at a time. The first child appears after 0.25 s, the
 * next two after 0.75 s each, the fourth after 1.5 s, and the rest every 0.04 s. After the last
 * child, the inventory is unlocked and the event ends.
 */
using UnityEngine;

public class ShedEyesController : NPC_Event
{
    int curEyes;
    bool openEyes;
    float openTimer = 0.25f;
    /// <summary>
    /// With no children, nothing happens and EndEvent is never called.
    /// </summary>
    private void Update() {
        if (openEyes && curEyes < transform.childCount) {
            print("OPENING");
            openTimer -= Time.deltaTime;

            if (openTimer <= 0) {
                transform.GetChild(curEyes).gameObject.SetActive(true);
                curEyes++;

                if (curEyes < 3) {
                    openTimer = 0.75f;
                }
                else if (curEyes < 4){
                    openTimer = 1.5f;
                }
                else {
                    openTimer = 0.04f;
                }
            }

            if (curEyes == transform.childCount) {
                openEyes = false;
                Player2DInventory.Inventory.locked = false;
                EndEvent();
            }
        }
    }    

    public override void DoEvent() {
        openEyes = true;
        
    }

    
}
