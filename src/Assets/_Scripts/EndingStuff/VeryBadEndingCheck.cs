/*
 * On enable, unless a VeryBadTrigger key exists, activates exactly one of four triggers. The
 * choice depends on whether ChamberEarly, DiscoveredWell, both or neither are set to 1.
 */
using UnityEngine;

public class VeryBadEndingCheck : MonoBehaviour{

    [SerializeField] Transform DidWellTrigger, DidChamberTrigger, DidNoneTrigger, DidBothTrigger;

    void OnEnable() {
        if (!ZPlayerPrefs.HasKey("VeryBadTrigger")){

            bool givenArmorEarly = ZPlayerPrefs.GetInt("ChamberEarly") == 1;
            bool discoveredWell = ZPlayerPrefs.GetInt("DiscoveredWell") == 1;

            // The combined case is tested first, so both flags together never fall into a
            // single-flag branch.
            if (givenArmorEarly && discoveredWell)
                DidBothTrigger.gameObject.SetActive(true);
            else if (givenArmorEarly)
                DidChamberTrigger.gameObject.SetActive(true);
            else if (discoveredWell)
                DidWellTrigger.gameObject.SetActive(true);
            else
                DidNoneTrigger.gameObject.SetActive(true);
        }
    }

}
