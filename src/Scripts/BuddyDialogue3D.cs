/*
 * Feeds a fixed list of lines to the NPC on this object, one line at a time, after swapping the
 * saved player name in for [PLAYER]. Each InitiateNextDialogue call starts a ten-second countdown,
 * and when it runs out Update shows the next line, first closing any dialogue still on screen. The
 * static dialougeController holds the most recently awakened instance.
 */
using UnityEngine;

public class BuddyDialogue3D : MonoBehaviour
{
    float waitTime;
    [SerializeField]
    string[] dialouge;
    int index;

    public static BuddyDialogue3D dialougeController;

    void Awake()
    {
        dialougeController = this;
    }

    void Start()
    {
        for (int i = 0; i < dialouge.Length; i++)
            dialouge[i] = dialouge[i].Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));
    }

    public void InitiateNextDialogue()
    {
        // Calling this again before the countdown ends restarts it at ten seconds; it does not
        // queue a second line.
        waitTime = 10f;
    }

    void Update()
    {
        if (waitTime > 0f)
        {
            waitTime -= Time.deltaTime;
            if (waitTime <= 0f)
            {
                if (index < dialouge.Length)
                {
                    // An empty entry shows nothing but still advances index below, so a blank slot
                    // uses up one call.
                    if (dialouge[index].Length > 0)
                    {
                        if (GetComponent<NPC>().MessageBoxObject.activeInHierarchy)
                        {
                            GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().messageWaiter.GetComponent<TextMesh>().text = string.Empty;
                            GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().GetSpeakingNPC().EndDialogue();
                        }

                        // Only the first entry of the NPC's dialogue list is overwritten.
                        GetComponent<NPC>().GetDialogue()[0].text = dialouge[index];
                        GetComponent<NPC>().InitiateDialouge(false, true);
                    }
                    index++;
                }
            }
        }
    }
}
