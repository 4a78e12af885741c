/*
 * Once quests have loaded, hides this object while the BandAid quest is incomplete.
 */
using UnityEngine;

public class Sa_Controller : MonoBehaviour
{
    private void Update()
    {
        if (QuestController.questsLoaded && !QuestController.isCompleted(QuestName.BandAid))
        {
            gameObject.SetActive(false);
        }
    }
}
