using UnityEngine;

public class TreeverController_2D : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
    {
        // Enables the NPC while BirdWatching is running; nothing here disables it again.
        if (QuestController.isStarted(QuestName.BirdWatching) && !QuestController.isCompleted(QuestName.BirdWatching))
        {
            this.GetComponent<NPC>().enabled = true;
        }
	}
}
