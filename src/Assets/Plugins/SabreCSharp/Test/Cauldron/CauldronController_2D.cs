/*
 * Lets the cauldron eat up to three items during the NewRecipe quest. It counts them in
 * currentFoodCount and saves both the count and each eaten item so the state survives a reload.
 * Outside the quest, DoEvent only plays the first default chain. During the quest, each use takes
 * the item, advances the count, and GetNextDialogue picks the matching reaction, drool animations
 * and default trigger. Start restores the saved count and its look, and the Bana item-return event
 * reads the saved items back.
 */
using System.Collections.Generic;
using UnityEngine;

public class CauldronController_2D : NPC_Event
{
    [SerializeField] private string firstDefaultAnim;
    [SerializeField] private string secondDefaultAnim;
    [SerializeField] private string thirdDefaultAnim;
    [SerializeField] private string firstTalkAnim;
    [SerializeField] private string secondTalkAnim;
    [SerializeField] private string thirdTalkAnim;

    [SerializeField] private List<NPCMessage> firstItemReaction;
    [SerializeField] private List<NPCMessage> secondItemReaction;
    [SerializeField] private List<NPCMessage> finalItemReaction;

    [SerializeField] private List<NpcDialougeChain> defaultItemInteractions;

    private int currentFoodCount;
    private string itemToEat;  

    public List<NPCMessage> GetFirstItemReaction()
    {
        return firstItemReaction;
    }

    public List<NPCMessage> GetSecondItemReaction()
    {
        return secondItemReaction;
    }

    public List<NPCMessage> GetThirdItemReaction()
    {
        return finalItemReaction;
    }

    // Start is called before the first frame update
    void Start()
    {
        LocalizationManager.Localize(ref firstItemReaction, 3, gameObject.name, "First Reaction");
        LocalizationManager.Localize(ref secondItemReaction, 3, gameObject.name, "Second Reaction");
        LocalizationManager.Localize(ref finalItemReaction, 3, gameObject.name, "Third Reaction");
        // The saved count chooses the cauldron's look on load. A count of 0 or 3 matches neither
        // branch of SetCauldronSettings, which leaves the default animations in place.
        currentFoodCount = ZPlayerPrefs.GetInt("CauldronFoodCount");
        SetCauldronSettings();
    }

    public override void DoEvent()
    {
        // Before NewRecipe starts or after it is complete, an item only triggers the first default
        // interaction chain, and nothing is eaten.
        if (!QuestController.isStarted(QuestName.NewRecipe) || QuestController.isCompleted(QuestName.NewRecipe))
        {
            GetComponent<NPC>().AddDialouge(defaultItemInteractions[0].dialogue);
        }
        else
        {
            itemToEat = GetComponent<NPCDialougeCustomizer>().getItemBeingUsed();
            // The count goes up before the dialogue is chosen, so the first item eaten runs the
            // count 1 branch.
            currentFoodCount++;
            GetNextDialogue();
        }
        EndEvent();
    }

    private void SetCauldronSettings()
    {
        // Only counts 1 and 2 change the look here. They mirror the animation settings
        // GetNextDialogue applies when those items are eaten, without replaying any dialogue.
        if (currentFoodCount == 1)
        {
            GetComponent<NPCIdleController>().DefaultAnimationTrigger = "cauldron_idledroollow";
            GetComponent<NPCIdleController>().IdleAnimationTrigger = "caludron_talkdroolinglow";
            GetComponent<NPC>().defaultTrigger = firstDefaultAnim;
            GetComponent<Animator>().SetTrigger(firstDefaultAnim);
        }
        else if (currentFoodCount == 2)
        {
            GetComponent<NPCIdleController>().DefaultAnimationTrigger = "cauldron_idledroolmedium";
            GetComponent<NPCIdleController>().IdleAnimationTrigger = "caludron_talkdroolinghigh";
            GetComponent<NPC>().defaultTrigger = secondDefaultAnim;
            GetComponent<Animator>().SetTrigger(secondDefaultAnim);
        }
    }

    /// <summary>
    /// A count above 3 matches no branch, so no reaction is queued and no item is removed.
    /// </summary>
    private void GetNextDialogue()
    {
        if (currentFoodCount == 1)
        {
            GetComponent<NPCIdleController>().DefaultAnimationTrigger = "cauldron_idledroollow";
            GetComponent<NPCIdleController>().IdleAnimationTrigger = "caludron_talkdroolinglow";
            // Each branch unlocks the TASTES_LIKE_GWANDMA achievement when the item is dead
            // gwandma, ignoring case.
            if (itemToEat.ToLower() == "dead gwandma")
            {
                SteamAchievementUnlock.UnlockAchievement(SteamAchievementUnlock.Achievement.TASTES_LIKE_GWANDMA);
            }
            ZPlayerPrefs.SetString("CauldronItem1", itemToEat);
            // The count and the item are saved right away, so a reload during the quest restores
            // this stage.
            ZPlayerPrefs.SetInt("CauldronFoodCount", currentFoodCount);
            // The first line gets the item in uppercase. The second line gets it lowercased,
            // except for morton, sa or names containing the buddy name, which keep their own
            // spelling. For example, Apple becomes APPLE and apple.
            firstItemReaction[0].text = firstItemReaction[0].text.Replace("[ITEM]", itemToEat.ToUpper());
            if (!(itemToEat.ToLower().Equals("morton")) && !(itemToEat.ToLower().Equals("sa")) && !(itemToEat.ToLower().Contains(ZPlayerPrefs.GetString("Buddy_Name").ToLower())))
            {
                firstItemReaction[1].text = firstItemReaction[1].text.Replace("[ITEM]", itemToEat.ToLower());
            }
            else
            {
                firstItemReaction[1].text = firstItemReaction[1].text.Replace("[ITEM]", itemToEat);
            }
            GetComponent<NPC>().AddDialouge(firstItemReaction);
            GetComponent<NPC>().defaultTrigger = firstDefaultAnim;
            // The eaten item is taken out of the player's inventory after its reaction is queued.
            Player2DInventory.Inventory.RemoveInventoryItem(itemToEat);
        }
        else if (currentFoodCount == 2)
        {
            GetComponent<NPCIdleController>().DefaultAnimationTrigger = "cauldron_idledroolmedium";
            GetComponent<NPCIdleController>().IdleAnimationTrigger = "caludron_talkdroolinghigh";
            if (itemToEat.ToLower() == "dead gwandma")
            {
                SteamAchievementUnlock.UnlockAchievement(SteamAchievementUnlock.Achievement.TASTES_LIKE_GWANDMA);
            }
            ZPlayerPrefs.SetString("CauldronItem2", itemToEat);
            ZPlayerPrefs.SetInt("CauldronFoodCount", currentFoodCount);
            secondItemReaction[0].text = secondItemReaction[0].text.Replace("[ITEM]", itemToEat.ToUpper());
            if (!(itemToEat.ToLower().Equals("morton")) && !(itemToEat.ToLower().Equals("sa")) && !(itemToEat.ToLower().Contains(ZPlayerPrefs.GetString("Buddy_Name").ToLower())))
            {
                secondItemReaction[1].text = secondItemReaction[1].text.Replace("[ITEM]", itemToEat.ToLower());
            }
            else
            {
                secondItemReaction[1].text = secondItemReaction[1].text.Replace("[ITEM]", itemToEat);
            }
            GetComponent<NPC>().AddDialouge(secondItemReaction);
            GetComponent<NPC>().defaultTrigger = secondDefaultAnim;
            Player2DInventory.Inventory.RemoveInventoryItem(itemToEat);
        }
        else if (currentFoodCount == 3)
        {
            GetComponent<NPCIdleController>().DefaultAnimationTrigger = "caludron_talkcreepyaway";
            GetComponent<NPCIdleController>().IdleAnimationTrigger = "cauldron_idleneutral";
            ZPlayerPrefs.SetString("CauldronItem3", itemToEat);
            ZPlayerPrefs.DeleteKey("CauldronFoodCount");
            if (itemToEat.ToLower() == "dead gwandma")
            {
                SteamAchievementUnlock.UnlockAchievement(SteamAchievementUnlock.Achievement.TASTES_LIKE_GWANDMA);
            }
            finalItemReaction[0].text = finalItemReaction[0].text.Replace("[ITEM]", itemToEat.ToUpper());
            if (!(itemToEat.ToLower().Equals("morton")) && !(itemToEat.ToLower().Equals("sa")) && !(itemToEat.ToLower().Contains(ZPlayerPrefs.GetString("Buddy_Name").ToLower())))
            {
                finalItemReaction[2].text = finalItemReaction[2].text.Replace("[ITEM]", itemToEat.ToLower());
            }
            else
            {
                finalItemReaction[2].text = finalItemReaction[2].text.Replace("[ITEM]", itemToEat);
            }
            GetComponent<NPC>().AddDialouge(finalItemReaction);
            GetComponent<NPC>().defaultTrigger = thirdDefaultAnim;
            GetComponent<NPCDialougeCustomizer>().defaultItemInteractions = defaultItemInteractions;
            Player2DInventory.Inventory.RemoveInventoryItem(itemToEat);
        }
    }
}
