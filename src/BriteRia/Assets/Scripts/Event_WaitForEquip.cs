/*
 * Ends the event at once but keeps listening. While the equipment menu is active, a Space, E or
 * Return press with an item selected writes that item's name in capitals over [ITEM] in the
 * dialogue message two after the current one.
 */
using UnityEngine;

public class Event_WaitForEquip : NPC_Event {

    [SerializeField]
    private PartyMenu_EquipmentEdit equipmentMenu;

    private bool waiting = false;

    public override void DoEvent()
    {
        waiting = true;
        EndEvent();
    }

    void LateUpdate()
    {
        if (waiting && equipmentMenu.gameObject.activeInHierarchy)
        {
            if (Input.GetKeyDown(KeyCode.Space) ||
                Input.GetKeyDown(KeyCode.E) ||
                Input.GetKeyDown(KeyCode.Return))
            {
                // A selection named none, in any letter case, is ignored and the wait continues.
                if (equipmentMenu.GetCurrentEquipmentName().ToLower().Equals("none")) return;

                string temp = GetComponent<NPC>().GetDialogue()[GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage + 2].text;

                temp = temp.Replace("[ITEM]", equipmentMenu.GetCurrentEquipmentName().ToUpper());

                GetComponent<NPC>().GetDialogue()[GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().currentMessage + 2].text = temp;

                waiting = false;
                EndEvent();
            }
        }
    }
}
