using UnityEngine;

public class Event_QuestStart : NPC_Event {

    [SerializeField]
    private QuestName startedQuest;
	
	public override void DoEvent()
    {
        // No started or completed check is made before starting.
        QuestController.StartQuest(startedQuest);
        EndEvent();
    }
}
