using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script for fishing
/// </summary>
public class Event_Fish : NPC_Event
{
    #region VARIABLES

    // List of dialouge for the various states of fishing
    [SerializeField] private List<NPCMessage> FirstTry;
    [SerializeField] private List<NPCMessage> SecondTry;
    [SerializeField] private List<NPCMessage> DefaultFish;
    [SerializeField] private List<NPCMessage> HandFish;

    private int currentTries; // How many times we have attempted to fish
    private bool isAttempting; // If we are currently fishing
    private bool toggling; // If we are simply deactivating the pole
    private bool poleEnabled;   // If the pole is on
    #endregion

    private void Start()
    {
        currentTries = 0;
        isAttempting = false;
        poleEnabled = false;
        // Starting as true makes the first DoEvent raise the pole, after which calls cycle through
        // raise, fish and lower.
        toggling = true;
    }

    /// <summary>
    /// If not attemping, either toggle the pole on or start fishing.
    /// If attempting, turn off the pole
    /// </summary>
    public override void DoEvent()
    {
        if (!isAttempting)
        {
            if (toggling)
            {
                toggling = false;
                ToggleFishingPole();
            }
            else
            {
                toggling = true;
                AttemptFish();
                isAttempting = true;
            }
        }
        else
        {
            ToggleFishingPole();
            // After lowering, toggling is already true, so the next call raises the pole again.
            isAttempting = false;
        }
        EndEvent();
    }

    /// <summary>
    /// Addition dialouge if not near the bubbles.
    /// Find what dialouge to assign to the NPC based on what the third try.
    /// </summary>
    private void AttemptFish()
    {
        // If there aren't any bubbles
        if (!FishingPole_2D.fishingPole.nearBubbles)
        {
            // Away from the bubbles, a try never counts toward the quest tries.
            GetComponent<NPC>().AddDialouge(DefaultFish);
            return;
        }

        // Quest is active
        if (QuestController.isStarted(QuestName.FishItOut))
        {
            if (currentTries == 0)
            {
                GetComponent<NPC>().AddDialouge(FirstTry);
                // Only bubble tries during the quest are counted. The third and later tries give
                // HandFish, and the count stays at 2.
                currentTries++;
            }
            else if (currentTries == 1)
            {
                GetComponent<NPC>().AddDialouge(SecondTry);
                currentTries++;
            }
            else
                GetComponent<NPC>().AddDialouge(HandFish);
        }

        // No quest active
        else
        {
            GetComponent<NPC>().AddDialouge(DefaultFish);
        }
    }

    /// <summary>
    /// Turning the fishing pole on or off using SetActive
    /// </summary>
    private void ToggleFishingPole()
    {
        // Toggle the pole on
        if (!poleEnabled)
        {
            // Child index 2 of the player must be the pole, and reordering the player's children
            // changes what is toggled.
            Player2D.player.transform.GetChild(2).gameObject.SetActive(true);
            poleEnabled = true;
        }

        // Toggle the pole off
        else
        {
            // Signal to the dundee bubbles that the player left
            if (FishingPole_2D.fishingPole.nearBubbles)
            {
                // This is checked before deactivating, because FishingPole_2D clears nearBubbles
                // when it is disabled.
                DundeeController2D.dundee.NextBubbles();
            }

            Player2D.player.transform.GetChild(2).gameObject.SetActive(false);
            poleEnabled = false;
        }
    }
}
