/*
 * An NPC_Event whose DoEvent starts the linked ShadyController and then ends the event. Each frame
 * it checks three quests in order, SpecialDelivery, Shady and BirdWatching, and acts on the first
 * one not yet completed. It points the quest icon on the third child at that quest. It sets the
 * "phoney_ring" trigger while the NPC's dialogue is idle and that quest hasn't started, and resets
 * it otherwise. Once all three are completed, nothing changes.
 */
using UnityEngine;

public class PhoneyController_2D : NPC_Event
{
    [SerializeField]
    private ShadyController sc;

    public override void DoEvent()
    {
        sc.InitiateShady();
        EndEvent();
    }

    void Start()
    {
       
    }

    private void Update()
    {

        if (!QuestController.isCompleted(QuestName.SpecialDelivery))
        {
            transform.GetChild(2).GetComponent<QuestIconController>().SetCurrentQuest(QuestName.SpecialDelivery);
            if (!GetComponent<NPC>().initiated && !QuestController.isStarted(QuestName.SpecialDelivery))
            {
                GetComponent<Animator>().SetTrigger("phoney_ring");
            }
            else
            {
                // Resetting clears any ring still pending once dialogue begins or the quest
                // starts.
                GetComponent<Animator>().ResetTrigger("phoney_ring");
            }
        }
        else if (!QuestController.isCompleted(QuestName.Shady))
        {
            transform.GetChild(2).GetComponent<QuestIconController>().SetCurrentQuest(QuestName.Shady);
            if (!GetComponent<NPC>().initiated && !QuestController.isStarted(QuestName.Shady))
            {
                GetComponent<Animator>().SetTrigger("phoney_ring");
            }
            else
            {
                GetComponent<Animator>().ResetTrigger("phoney_ring");
            }
        }
        else if (!QuestController.isCompleted(QuestName.BirdWatching))
        {
            transform.GetChild(2).GetComponent<QuestIconController>().SetCurrentQuest(QuestName.BirdWatching);
            if (!GetComponent<NPC>().initiated && !QuestController.isStarted(QuestName.BirdWatching))
            {
                GetComponent<Animator>().SetTrigger("phoney_ring");
            }
            else
            {
                GetComponent<Animator>().ResetTrigger("phoney_ring");
            }
        }
    }

}
