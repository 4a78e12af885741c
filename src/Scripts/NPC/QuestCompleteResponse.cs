/*
 * Holds a quest progress record whose flags default to false, and serialized quest-completion
 * reply data: an id, a quest and dialogue messages.
 */
using System.Collections.Generic;
using UnityEngine;

class QuestInfo
{
    public string questName;
    public bool hasStarted;
    public bool isCompleted;

    public QuestInfo(string name)
    {
        questName = name;
    }
}
[System.Serializable]
public class QuestCompleteResponse
{
    [SerializeField]
    string id;
    public QuestName quest;
    public List<NPCMessage> dialouge;

    public string GetID()
    {
        return id;
    }
}
