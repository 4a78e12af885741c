/*
 * After 0.25 s, loads a localized text list for this NPC and appends lines chosen by the saved
 * "Player_Season". It then marks every dialogue message, old and new, as an object message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bedroom_Window : MonoBehaviour {
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LateStart(0.25f));
    }

    IEnumerator LateStart(float waitTime) {
        yield return new WaitForSeconds(waitTime);

        // Spring uses entries 1–2, summer 3–4, fall or autumn 5–6, and winter 7–9, so winter needs
        // at least 10 entries. Entry 0 is not read here.
        List<string> seasonTexts = LocalizationManager.GetTextList(3, "Static Interactions", GetComponent<NPC>().localizationKey, 0);

        if (seasonTexts != null) {
            // These comparisons are case-sensitive, and any other season value adds no lines.
            if (ZPlayerPrefs.GetString("Player_Season").Equals("spring")) {
                GetComponent<NPC>().AddElement(seasonTexts[1], "default", 0.025f, 0f, false, null);
                GetComponent<NPC>().AddElement(seasonTexts[2], "default", 0.025f, 0f, false, null);
            }
            else if (ZPlayerPrefs.GetString("Player_Season").Equals("summer")) {
                GetComponent<NPC>().AddElement(seasonTexts[3], "default", 0.025f, 0f, false, null);
                GetComponent<NPC>().AddElement(seasonTexts[4], "default", 0.025f, 0f, false, null);
            }
            else if (ZPlayerPrefs.GetString("Player_Season").Equals("fall") || ZPlayerPrefs.GetString("Player_Season").Equals("autumn")) {
                GetComponent<NPC>().AddElement(seasonTexts[5], "default", 0.025f, 0f, false, null);
                GetComponent<NPC>().AddElement(seasonTexts[6], "default", 0.025f, 0f, false, null);
            }
            else if (ZPlayerPrefs.GetString("Player_Season").Equals("winter")) {
                GetComponent<NPC>().AddElement(seasonTexts[7], "default", 0.025f, 0f, false, null);
                GetComponent<NPC>().AddElement(seasonTexts[8], "default", 0.025f, 0f, false, null);
                GetComponent<NPC>().AddElement(seasonTexts[9], "default", 0.025f, 0f, false, null);
            }
        }

        foreach (NPCMessage nm in GetComponent<NPC>().GetDialogue()) {
            nm.isObject = true;
        }
    }
}
