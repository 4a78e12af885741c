/*
 * Tracks how many caged creatures have been freed, saved under "IslaBabyCount" and capped at four.
 * The count decides how many eye children are shown, whether Isla's sprite interpolators are
 * enabled at four, which portrait animations her dialogue uses and which dialogue she is set to.
 * EyeBabyController reaches this class through the static manager: it calls PlayDialouge with its
 * response and then AddBaby, which saves the new count and starts the conversation.
 */
using System.Collections.Generic;
using UnityEngine;

public class IslaProgressManager : MonoBehaviour
{
    public static IslaProgressManager manager;
    [SerializeField] private GameObject Isla;
    [SerializeField] private Transform eyeParent;
    private int currentBabyCount;
    [SerializeField] private List<NPCMessage> lastBabyDialouge;
    [SerializeField] private List<CharacterSpriteInterpolater> islaInterpolaters;
    [SerializeField] private List<NPCMessage> resetSpeedDialogue;

    private void Awake()
    {
        // Set in Awake so that other objects' Start and later calls can find the instance; a newer
        // instance replaces an older one.
        manager = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        if (ZPlayerPrefs.HasKey("IslaBabyCount"))
        {
            currentBabyCount = ZPlayerPrefs.GetInt("IslaBabyCount");
            if (currentBabyCount > 4)
            {
                currentBabyCount = 4;
            }
            for (int i = 0; i < currentBabyCount; i++)
            {
                eyeParent.GetChild(i).gameObject.SetActive(true);
            }
            if (currentBabyCount >= 4)
            {
                foreach (CharacterSpriteInterpolater interpolator in islaInterpolaters)
                {
                    interpolator.enabled = true;
                }
            }
            // The switch to dialogue index 2 is skipped once "IslaReady" is saved as 1.
            if (currentBabyCount >= 4 && ZPlayerPrefs.GetInt("IslaReady") != 1)
            {
                Isla.gameObject.GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(2);
            }
        }
        else
        {
            currentBabyCount = 0;
        }
        UpdateIslaPortraits();
    }

    public void PlayDialouge(List<NPCMessage> dialouge)
    {
        // Raises the player's speed to 1.75 and then hands the lines to this object's NPC. In
        // EyeBabyController.Escape this runs before AddBaby adds its own lines and starts the
        // dialogue.
        Player2_5D.player.SetSpeed(1.75f);
        GetComponent<NPC>().ReplaceDialouge(dialouge);
    }

    private void UpdateIslaPortraits()
    {
        // Counts 0 to 2 pick matching animation names, so a count of 2 gives "isla_talk_2" and
        // "isla_idle_2". Counts 3 and 4 both use the "_3" names.
        if (currentBabyCount < 3)
        {
            foreach (NPCMessage dialouge in Isla.gameObject.GetComponent<NPCDialougeCustomizer>().dialougeList[1].dialogue)
            {
                dialouge.portraitTalkAnimation = "isla_talk_" + currentBabyCount;
                dialouge.portraitIdleAnimation = "isla_idle_" + currentBabyCount;
            }
        }
        else
        {
            foreach (NPCMessage dialouge in Isla.gameObject.GetComponent<NPCDialougeCustomizer>().dialougeList[1].dialogue)
            {
                dialouge.portraitTalkAnimation = "isla_talk_3";
                dialouge.portraitIdleAnimation = "isla_idle_3";
            }
        }
    }

    public void AddBaby()
    {
        currentBabyCount++;
        if (currentBabyCount > 4)
        {
            currentBabyCount = 4;
        }
        for (int i = 0; i < currentBabyCount; i++)
        {
            eyeParent.GetChild(i).gameObject.SetActive(true);
        }
        ZPlayerPrefs.SetInt("IslaBabyCount", currentBabyCount);
        if (currentBabyCount >= 4)
        {
            foreach (CharacterSpriteInterpolater interpolator in islaInterpolaters)
            {
                interpolator.enabled = true;
            }
            // When the count is four, the last-baby lines are added ahead of resetSpeedDialogue,
            // which is added on every call.
            GetComponent<NPC>().AddDialouge(lastBabyDialouge);
            Isla.gameObject.GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(2);
        }
        GetComponent<NPC>().AddDialouge(resetSpeedDialogue);
        GetComponent<NPC>().InitiateDialouge(false, true);
        UpdateIslaPortraits();
    }
}
