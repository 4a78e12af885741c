/*
 * During the GoodBoy quest, with the player within activationDistance, Pet switches the dialogue
 * customizer to entry 3, sets it up and opens the conversation.
 */
using UnityEngine;

public class FranceController_2D : MonoBehaviour
{
    [SerializeField]
    private float activationDistance = 2.5f;

    public void Pet() {
        if(QuestController.isStarted(QuestName.GoodBoy) && Vector2.Distance(Player2D.player.transform.position,transform.position) < activationDistance) {
            GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(3);
            GetComponent<NPCDialougeCustomizer>().SetupDialogue();
            GetComponent<NPC>().InitiateDialouge(false, true);
        }
    }
}
