/*
 * Fills the second message of the first dialogue with the three saved cauldron items, giving
 * "After mixing together A, B, and C...".
 */
using UnityEngine;

public class CauldronRecipeSetter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        string item1 = ZPlayerPrefs.GetString("CauldronItem1");
        string item2 = ZPlayerPrefs.GetString("CauldronItem2");
        string item3 = ZPlayerPrefs.GetString("CauldronItem3");

        GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[1].text = "After mixing together " + item1 + ", " + item2 + ", and " + item3 + "...";
    }
}
