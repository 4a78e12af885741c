/*
 * Fills in the breakfast dialogue line and colours the sprite. Unless this is the sword, entry 3
 * of the first dialogue list names the buddy in upper case. The sprite is shown and tinted from
 * possibleColors by "Player_Color" when "TookBreakfast" is absent or this is the sword. Otherwise
 * a stored 1 hides the sprite and any other value shows it untinted white.
 */
using UnityEngine;

public class Event_Breakfast : NPC_Event {
    [SerializeField]
    private Color[] possibleColors;

    [SerializeField]
    private bool isSword;

    // Start is called before the first frame update
    void Start() {

        if (!isSword) {
            transform.parent.GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[3].text = ZPlayerPrefs.GetString("Buddy_Name").ToUpper() + "'S BREAKFAST added to inventory";
        }

        if (!ZPlayerPrefs.HasKey("TookBreakfast") || isSword) {
            int val = 0;
            GetComponent<SpriteRenderer>().enabled = true;

            // Maps the colour to indices 0–6, so possibleColors needs seven entries. An unmatched
            // colour leaves val at 0 and gets the first entry.
            switch (ZPlayerPrefs.GetString("Player_Color")) {
                case "red":
                    val = 0;
                    break;
                case "blue":
                    val = 1;
                    break;
                case "green":
                    val = 2;
                    break;
                case "yellow":
                    val = 3;
                    break;
                case "orange":
                    val = 4;
                    break;
                case "purple":
                    val = 5;
                    break;
                case "pink":
                    val = 6;
                    break;

            }

            GetComponent<SpriteRenderer>().color = possibleColors[val];
        } else {
            // The key exists here, but a value other than 1 still shows the breakfast, in white.
            if (ZPlayerPrefs.GetInt("TookBreakfast") == 1) {
                GetComponent<SpriteRenderer>().enabled = false;
            }
            else {
                GetComponent<SpriteRenderer>().enabled = true;
                GetComponent<SpriteRenderer>().color = Color.white;
            }
        }
    }
}
