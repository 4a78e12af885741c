/*
 * Shows one equipment item's name on a TextMesh, cut to its first 12 characters, and sizes the
 * first child's background to fit. Width is 4.562 per character, so "Coin" gives 18.248 and any
 * name of 12 or more characters gives 54.744.
 */
using UnityEngine;

public class EquipmentItem : MonoBehaviour {
  private EquipmentManager.EquipmentList equipment;
  private string itemText;

  public void SetEquipment (EquipmentManager.EquipmentList equipment) {
    this.equipment = equipment;
    string equipmentName = EquipmentManager.GetEquipmentName(equipment);
    itemText = equipmentName;
    if (equipmentName.Length < 12) {
      GetComponent<TextMesh>().text = equipmentName;
      transform.GetChild(0).transform.localScale = new Vector3((1.1405f * 4) * equipmentName.Length, 7.25f, 20);
    }
    else {
      GetComponent<TextMesh>().text = equipmentName.Substring(0, 12);
      transform.GetChild(0).transform.localScale = new Vector3((1.1405f * 4) * 12, 7.25f, 20);
    }
  }

  public EquipmentManager.EquipmentList GetEquipment () {
    return equipment;
  }
}
