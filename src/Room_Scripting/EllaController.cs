/*
 * On Start, rewrites four entries of the first dialogue list on the attached customizer, depending
 * on which saved flag is set.
 */
using UnityEngine;

public class EllaController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // usedTeeth is checked first, so if both flags are 1 the eyes wording wins. With neither
        // flag set, the default lines praise both eyes and teeth.
        if (ZPlayerPrefs.GetInt("usedTeeth") == 1)
        {
            // Entries 2, 3, 15 and 20 are overwritten in every branch, so that list needs at least
            // 21 entries.
            GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[2].text = "I can see it in your eyes. Your beautiful eyes.";
            GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[3].text = "Your teeth on the other hand seem to be missing.";
            GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[15].text = "Wow, your eyes really are quite stunning. May I touch them?";
            GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[20].text = "Thank you and your magnificent eyes, stranger.";
        }
        else if (ZPlayerPrefs.GetInt("usedEyes") == 1)
        {
            GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[2].text = "I can see it in your teeth. Your beautiful teeth.";
            GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[3].text = "Your eyes on the other hand seem to be missing.";
            GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[15].text = "Wow, your teeth really are quite stunning. May I touch them?";
            GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[20].text = "Thank you and your magnificent teeth, stranger.";
        }
        else
        {
            GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[2].text = "I can see it in your eyes. Your beautiful eyes.";
            GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[3].text = "Your teeth are quite charming too.";
            GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[15].text = "Wow, your eyes really are quite stunning. May I touch them?";
            GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[20].text = "Thank you and your magnificent eyes, stranger.";
        }
    }
}
