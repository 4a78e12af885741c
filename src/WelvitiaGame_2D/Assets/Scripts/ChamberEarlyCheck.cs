using System.Collections.Generic;
using UnityEngine;

public class ChamberEarlyCheck : MonoBehaviour
{
    [SerializeField]
    private List<NPCMessage> earlyMsgNoWell;
    [SerializeField]
    private List<NPCMessage> earlyMsgWithWell;

    private void OnEnable()
    {
        // Check if player walked in through chamber door early
        // Ensure pause menu isn't accessible
        PauseController_2D.LockPause();

        // An ID of 0 means the door conversation has not happened yet. Setting it to 2 makes this
        // branch run only once.
        if (ZPlayerPrefs.GetInt("Chamber Door_DialougeID") == 0)
        {
            // If they discovered the well (with dog), show the dialogue referring to the well
            if (ZPlayerPrefs.GetInt("DiscoveredWell") == 1)
            {
                GetComponent<NPC>().ReplaceDialouge(earlyMsgWithWell);
            }
            else
            {
                GetComponent<NPC>().ReplaceDialouge(earlyMsgNoWell);
            }

            ZPlayerPrefs.SetInt("ChamberEarly", 1);
            ZPlayerPrefs.SetInt("Chamber Door_DialougeID", 2);

            GetComponent<NPC>().InitiateDialouge(false, true);
        }
        else
        {
            // On later enables, only the Bana dialogue is reset to its start.
            ZPlayerPrefs.SetInt("Bana_DialougeID", 0);
        }
    }
    private void Update()
    {
        // Keeps the player frozen on every frame while this dialogue runs.
        if (GetComponent<NPC>().initiated)
        {
            Player2D.player.FreezePlayer(null);
        }
    }
}
