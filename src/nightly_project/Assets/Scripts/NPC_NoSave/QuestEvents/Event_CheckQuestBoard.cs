/*
 * Shows a quest board message for quests not yet completed. The list of open quests is rebuilt on
 * enable and on each DoEvent. Reading the board queues the intro and one random open quest. When
 * all are complete, it queues the empty-board dialogue and hides the parent's third child instead.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QuestBoardMessage
{
    public QuestName name;
    public NpcDialougeChain dialogue;
}

public class Event_CheckQuestBoard : NPC_Event {

    [SerializeField]
    public List<QuestBoardMessage> questMessages;
    [SerializeField]
    public NpcDialougeChain emptyQuestDialouge;
    [SerializeField]
    public NpcDialougeChain introMessage;

    /// <summary>
    /// Filtered copy of questMessages, rebuilt from scratch so completed quests drop out.
    /// </summary>
    private List<QuestBoardMessage> tempMessages;
	
	void OnEnable () {
        UpdateQuestBoard();
	}

    void Start()
    {
    }

    public override void DoEvent()
    {
        UpdateQuestBoard();
        GetRandomQuestMessage();
        EndEvent();
    }

    private void GetRandomQuestMessage()
    {
        if (tempMessages.Count == 0)
        {
            addToNPC(emptyQuestDialouge);
            transform.parent.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            addToNPC(introMessage);
            // Random.Range excludes the count, so any open quest can be picked.
            addToNPC(tempMessages[Random.Range(0, tempMessages.Count)].dialogue);
        }
    }

    void addToNPC(NpcDialougeChain dialouge)
    {
        GetComponent<NPC>().AddDialouge(dialouge.dialogue);
    }

    void UpdateQuestBoard()
    {
        tempMessages = new List<QuestBoardMessage>();
        foreach (QuestBoardMessage mes in questMessages)
        {
            if(!QuestController.isCompleted(mes.name))
            {
                tempMessages.Add(mes);
            }
        }
    }

    private void Localize()
    {
        foreach(QuestBoardMessage mes in questMessages)
        {
            LocalizationManager.Localize(ref mes.dialogue, 3, "Quest Board", mes.dialogue.id);
        }
        LocalizationManager.Localize(ref emptyQuestDialouge, 3, "Quest Board", emptyQuestDialouge.id);
        LocalizationManager.Localize(ref introMessage, 3, "Quest Board", introMessage.id);
    }
}
