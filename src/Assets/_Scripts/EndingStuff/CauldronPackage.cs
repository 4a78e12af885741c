/*
 * At scene start, builds dialogue for the package NPC from up to three saved cauldron item names,
 * unless BanaItemReturned is 1. The dialogue is inserted at position 3. For each item,
 * AddItemResponse shows the package and announces the item. It adds an equipment event when the
 * name maps to equipment, and a player-pref event flagged to delete that item's save key.
 */
using System.Collections.Generic;
using UnityEngine;

public class CauldronPackage : MonoBehaviour {

    [SerializeField] GameObject package;

    List<NPCMessage> message;

    private void Start() {

        message = new List<NPCMessage>();

        if (ZPlayerPrefs.GetInt("BanaItemReturned") != 1) {

            if (ZPlayerPrefs.HasKey("CauldronItem1")) {
                AddItemResponse(ZPlayerPrefs.GetString("CauldronItem1"), "CauldronItem1");
            }

            if (ZPlayerPrefs.HasKey("CauldronItem2")) { 
                AddItemResponse(ZPlayerPrefs.GetString("CauldronItem2"), "CauldronItem2");
            }

            if (ZPlayerPrefs.HasKey("CauldronItem3")) { 
                AddItemResponse(ZPlayerPrefs.GetString("CauldronItem3"), "CauldronItem3");
            }
        }

        package.GetComponent<NPC>().InsertDialouge(message, 3);

    }

    void AddItemResponse(string itemName, string saveID){

        // Equipment the party already holds is skipped so it is not given twice. Names that map to
        // no equipment always pass.
        if (EquipmentManager.GetEquipmentByName(itemName) != EquipmentManager.EquipmentList.None && PartyManager.ContainsEquipment(EquipmentManager.GetEquipmentByName(itemName), false)) {
            return;
        }

        package.gameObject.SetActive(true);

        NPCMessage miscMessage = new NPCMessage();
        miscMessage.text = itemName.ToUpper() + " added to inventory";
        miscMessage.isObject = true;

        message.Add(miscMessage);

        if (EquipmentManager.GetEquipmentByName(itemName) != EquipmentManager.EquipmentList.None) {
            NPCMessage equipMessage = new NPCMessage();
            equipMessage.text = "ADD " + itemName;
            Even_AddEquipment equipEvent = package.AddComponent<Even_AddEquipment>();
            equipEvent.itemName = EquipmentManager.GetEquipmentByName(itemName);
            equipMessage.eventToPerform = equipEvent;
            message.Add(equipMessage);
        }

        // Deleting the key stops Start from offering this item again on a later load.
        NPCMessage saveMessage = new NPCMessage();
        saveMessage.text = "SAVE " + itemName;
        Event_SetPlayerPref savePref = package.AddComponent<Event_SetPlayerPref>();
        savePref.key = saveID;
        savePref.delete = true;
        saveMessage.eventToPerform = savePref;
        message.Add(saveMessage);

    }

}
