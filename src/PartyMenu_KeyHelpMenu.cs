/*
 * Fills the key help text when the menu opens, revealing the shovel key once the saved CanDig flag
 * is 1 and appending the saved buddy name.
 */
using UnityEngine;

public class PartyMenu_KeyHelpMenu : MonoBehaviour
{
    /// <summary>
    /// Stays true once set.
    /// </summary>
    bool canDig = false;

    private void OnEnable()
    {
        if (!canDig && ZPlayerPrefs.GetInt("CanDig") == 1)
        {
            canDig = true;
        }

        if (!canDig)
        {
            transform.GetChild(0).GetComponent<TextMesh>().text = "[SHIFT] SWORD\n[L] LANTERN\n[?] ??????\n[B] " 
                + ZPlayerPrefs.GetString("Buddy_Name").ToUpper();
        }
        else
        {
            transform.GetChild(0).GetComponent<TextMesh>().text = "[SHIFT] SWORD\n[L] LANTERN\n[K] SHOVEL\n[B] " + ZPlayerPrefs.GetString("Buddy_Name").ToUpper();
        }
    }
}
