/*
 * Opens a locked door as an NPC event and saves a flag so that Start reopens it and removes the
 * key object on later loads.
 */
using UnityEngine;

public class PhoneyDoor : NPC_Event
{
    [SerializeField]
    private GameObject key;
    [SerializeField]
    private BoxCollider2D solidCollider;
    [SerializeField]
    private BoxCollider2D triggerCollider;

    public override void DoEvent()
    {
        // Start tests only whether this key exists, so any saved value keeps the door open on
        // later loads.
        ZPlayerPrefs.SetInt("PhoneyDoor", 1);
        solidCollider.enabled = false;
        triggerCollider.enabled = true;
        GetComponent<Door>().locked = false;
        EndEvent();
        this.GetComponent<NPC>().enabled = false;
    }

    void Start()
    {
        if (ZPlayerPrefs.HasKey("PhoneyDoor"))
        {
            solidCollider.enabled = false;
            triggerCollider.enabled = true;
            GetComponent<Door>().locked = false;
            this.GetComponent<NPC>().enabled = false;
            Destroy(key);
        }

        if (Player2DInventory.Inventory.containsItem("PhoneyKey"))
        {
            Destroy(key);      
        } 
    }
}
