using UnityEngine;

/// <summary>
/// Script meant for the breakfast items
/// </summary>
public class SetBreakfastName : MonoBehaviour
{
	void Start()
	{
		// Both lists need at least three entries. Entry 2 gets the item name in upper case.
		GetComponent<Player2DInventoryItem>().usableDialougeNoObject[2].text = LocalizationManager.GetTextList(3, "Inventory Items", "Breakfast Use", 0)[2].Replace("[ITEM]", GetComponent<Player2DInventoryItem>().itemName.ToUpper());
	}
}
