using UnityEngine;

public class TutorialEquipmentCheck : MonoBehaviour
{
    [SerializeField]
    GameObject hasItemsTrigger;
    [SerializeField]
    GameObject noItemsTrigger;
    [SerializeField]
    EncounterInitiator gronchoFight;

    // Start is called before the first frame update
    void Start()
    {
        // The delay is because items have to set themselves in PartyManager on start
        Invoke("Check", 0.5f);
    }

    void Check()
    {
        // A null or empty equipment list counts as no items. The chosen trigger also becomes the
        // NPC used after the Groncho fight.
        if (PartyManager.GetPartyEquipment(false) == null || PartyManager.GetPartyEquipment(false).Count == 0)
        {
            noItemsTrigger.gameObject.SetActive(true);
            gronchoFight.postFightNPC = noItemsTrigger.GetComponent<NPC>();
        }
        else
        {
            hasItemsTrigger.gameObject.SetActive(true);
            gronchoFight.postFightNPC = hasItemsTrigger.GetComponent<NPC>();
        }
    }
}
