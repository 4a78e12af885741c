/*
 * Pressing B makes the attached NPC speak a buddy conversation, but only when the player is free
 * to act, pausing is allowed, no battle has started and "SnoodlewonkerFight2" is not 1. In a
 * non-General region, the first matching location entry's conversations are each used once and
 * then removed. When none remain, or in General, the shuffled general list is cycled. Each press
 * also raises a saved press count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(NPC))]
public class BuddyButtonController_2_5 : MonoBehaviour {
    [SerializeField] List<BuddyConversation> locationConversations = null;
    [SerializeField] List<NpcDialougeChain> generalConversations = null;

    // Use this for initialization
    void Start () {
        ShuffleDialouge();
	}

    void ShuffleDialouge()
    {
        int n = generalConversations.Count;
        // Fisher–Yates shuffle: the integer Random.Range excludes its maximum, so rnd lies between
        // i and n−1. A list of zero or one entries is left unchanged.
        for (int i = 0; i < n - 1; i++)
        {
            int rnd = UnityEngine.Random.Range(i, n);
            var temp = generalConversations[i];
            generalConversations[i] = generalConversations[rnd];
            generalConversations[rnd] = temp;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.B) && !Player2_5D.player.Frozen() && PauseController_2D.canPause && Player2_5D.player.CanInteract() && ZPlayerPrefs.GetInt("SnoodlewonkerFight2") != 1 && !EncounterController.BattleInitiated)
        {
            Player2_5D.player.FreezePlayer();

            if (ZPlayerPrefs.HasKey("BuddyButtonCount"))
            {
                ZPlayerPrefs.SetInt("BuddyButtonCount", ZPlayerPrefs.GetInt("BuddyButtonCount") + 1);
            }
            else
            {
                ZPlayerPrefs.SetInt("BuddyButtonCount", 1);
            }

            // Equality means the unlock call runs only on the press that brings the count to
            // exactly 20.
            if (ZPlayerPrefs.GetInt("BuddyButtonCount") == 20)
            {
                SteamAchievementUnlock.UnlockAchievement(SteamAchievementUnlock.Achievement.MY_BUTTON);
            }

            if (BuddyConversationRegion_2_5.CURRENT_REGION != BuddyConversationRegion_2_5.Region.General)
            {
                SpeakLocation();
            }
            else
            {
                SpeakGeneral();
            }
        }

    }

    void SpeakGeneral()
    {
        // Rotates the list: for [A,B,C], A is spoken and the list becomes [B,C,A]. An empty list
        // throws here.
        GetComponent<NPC>().ReplaceDialouge(generalConversations[0].dialogue);
        generalConversations.Add(generalConversations[0]);
        generalConversations.RemoveAt(0);
        GetComponent<NPC>().ParsePlayerPrefs();
        GetComponent<NPC>().InitiateDialouge(false, true);
    }

    void SpeakLocation()
    {
        BuddyConversation current = null;
        // The first entry whose region matches wins.
        foreach (BuddyConversation c in locationConversations)
        {
            if (c.region == BuddyConversationRegion_2_5.CURRENT_REGION)
            {
                current = c;
                break;
            }
        }

        if (current == null)
        {
            SpeakGeneral();
            return;
        }

        if (current.conversations.Count > 0)
        {
            GetComponent<NPC>().ReplaceDialouge(current.conversations[0].dialogue);
            // Removal only affects this in-memory list, so each location conversation plays once
            // for this object's lifetime.
            current.conversations.RemoveAt(0);
            GetComponent<NPC>().ParsePlayerPrefs();
            GetComponent<NPC>().InitiateDialouge(false, true);
        }
        else
        {
            // Falling back keeps a press from ever producing silence while general conversations
            // exist.
            SpeakGeneral();
        }
    }

}

[System.Serializable]
class BuddyConversation
{
    [SerializeField] string id;
    public BuddyConversationRegion_2_5.Region region;
    public List<NpcDialougeChain> conversations;
}
