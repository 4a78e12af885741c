/*
 * Drives an NPC's dialogue and the FishItOut quest props. Awake localizes the two dialogue lists
 * and publishes a static instance, and Start shows the first fishing bubble or removes the lock
 * trigger according to the quest state. As an NPC_Event it queues the hand or no-hand dialogue
 * based on the inventory; NextBubbles advances through fishingBubbles, and Update starts a
 * conversation when the player comes near with the hand during the quest.
 */
using System.Collections.Generic;
using UnityEngine;

public class DundeeController2D : NPC_Event
{
    [SerializeField]
    public List<NPCMessage> hasHandDialouge;
    [SerializeField]
    public List<NPCMessage> noHandDialouge;

    [SerializeField]
    private GameObject[] fishingBubbles;
    [SerializeField]
    private GameObject lockTrigger;
    private int currentBubbles;
    public static DundeeController2D dundee;
    private void Awake()
    {
        currentBubbles = 0;
        dundee = this;
        // Both lists are replaced with localized entries keyed by this object's name before Start
        // or DoEvent reads them.
        LocalizationManager.Localize(ref noHandDialouge, 3, gameObject.name, "No Hand Response");
        LocalizationManager.Localize(ref hasHandDialouge, 3, gameObject.name, "Has Hand Response");
    }
    private void Start() {
        if (QuestController.isStarted(QuestName.FishItOut)) {
            fishingBubbles[0].SetActive(true);
        }

        if (QuestController.isCompleted(QuestName.FishItOut)) {
            lockTrigger.SetActive(false);
        }
    }
    public override void DoEvent()
    {
        UpdateDialouge();
        EndEvent();
    }

    private void UpdateDialouge()
    {
        // The list is chosen from the inventory each time the event runs, so getting the hand
        // changes the next response.
        if (Player2DInventory.Inventory.containsItem("hand"))
        {
            GetComponent<NPC>().AddDialouge(hasHandDialouge);
        }
        else
        {
            GetComponent<NPC>().AddDialouge(noHandDialouge);
        }
    }

    /// <summary>
    /// Hides the current bubble and shows the next; after the last one, no bubble stays visible.
    /// </summary>
    public void NextBubbles() {

        fishingBubbles[currentBubbles].SetActive(false);
        currentBubbles++;
        if (currentBubbles < fishingBubbles.Length) {
            fishingBubbles[currentBubbles].SetActive(true);
        }
    }

    private void Update() {
        // Runs only while NPC.initiated is false and the quest is started but not completed.
        // Within 3 units, it stores dialogue ID 2, starts the conversation and freezes the player.
        if (Player2DInventory.Inventory.containsItem("hand") && !GetComponent<NPC>().initiated && QuestController.isStarted(QuestName.FishItOut) && !QuestController.isCompleted(QuestName.FishItOut)) {
            if (Vector2.Distance(Player2D.player.transform.position, transform.position) < 3) {
                ZPlayerPrefs.SetInt("Dundee_DialougeID", 2);
                GetComponent<NPC>().InitiateDialouge(false, true);
                Player2D.player.FreezePlayer();
            }
        }
    }


}
