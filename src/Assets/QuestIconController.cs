/*
 * Every frame, shows the attached quest marker sprite only while the parent NPC has not been
 * initiated and the assigned quest is neither started nor completed; SetCurrentQuest changes which
 * quest is checked.
 */
using UnityEngine;

public class QuestIconController : MonoBehaviour {

    [SerializeField]
    private QuestName currentQuest;
	
	// Update is called once per frame
	void Update () {
		if(transform.parent.GetComponent<NPC>().initiated || QuestController.isStarted(currentQuest) || QuestController.isCompleted(currentQuest))
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }
        else
        {
            GetComponent<SpriteRenderer>().enabled = true;
        }
	}

    public void SetCurrentQuest(QuestName name)
    {
        currentQuest = name;
    }
}
