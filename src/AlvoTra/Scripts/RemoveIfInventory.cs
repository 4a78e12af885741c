/*
 * Keeps a collected item out of the scene. If the inventory holds an item with this object's name,
 * a PickedUp flag keyed by the lowercase name is set to 1, and any object whose flag is 1 is
 * destroyed at Start.
 */
using UnityEngine;

public class RemoveIfInventory : MonoBehaviour {
	// Use this for initialization
	void Start () {
		if(Player2DInventory.Inventory.containsItem (this.gameObject.name))
        {
            ZPlayerPrefs.SetInt("PickedUp_" + this.gameObject.name.ToLower(), 1);
        }
        if(ZPlayerPrefs.GetInt("PickedUp_" + this.gameObject.name.ToLower()) == 1)
        {
            Destroy(this.gameObject);
        }
	}
}
