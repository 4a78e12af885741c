using UnityEngine;

/// <summary>
/// Exactly one of the three variants is activated, and none is deactivated here.
/// </summary>
public class GrinQuestChecker : MonoBehaviour {


    [SerializeField]
    private Transform completedQuestGrin;
    [SerializeField]
    private Transform skippedQuestGrin;
    [SerializeField]
    private Transform stolenOatsGrin;

    void Start()
    {
        //Check if quest has been completed
        if (ZPlayerPrefs.GetInt("NervousLover") == 2)
        {
            completedQuestGrin.gameObject.SetActive(true);
        }
        else
        {
            //If the player doesn't stop Grin or accept his quest, he will have stolen oats with him
            if (PartyManager.ContainsEquipment(EquipmentManager.EquipmentList.Oats, false))
            {
                stolenOatsGrin.gameObject.SetActive(true);
            }
            else
            {
                skippedQuestGrin.gameObject.SetActive(true);
            }
        }
    }

}
