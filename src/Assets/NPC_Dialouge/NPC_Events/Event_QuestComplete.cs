/*
 * Completes the configured quest through QuestController if it is not already complete, capturing
 * the MortonQuest memory first when the quest is AHardPlace.
 */
using UnityEngine;

public class Event_QuestComplete : NPC_Event {

    [SerializeField]
    private QuestName completedQuest;
    private bool completingQuest = false;

    public override void DoEvent()
    {
        // A repeat run for a finished quest neither captures the memory again nor completes the
        // quest twice, but the event still ends.
        if (!QuestController.isCompleted(completedQuest))
        {
            if (completedQuest == QuestName.AHardPlace)
            {
                MemoryManager.CaptureMemory(MemoryManager.MemoryID.MortonQuest);
            }

            QuestController.CompleteQuest(completedQuest);
        }

        EndEvent();
    }

    void Update()
    {
        if (completingQuest && !GetComponent<NPC>().initiated)
        {
            Player2D.player.interactEnabled = true;
            Door.AllDoorsLocked = false;
            completingQuest = false;
        }
    }

}
