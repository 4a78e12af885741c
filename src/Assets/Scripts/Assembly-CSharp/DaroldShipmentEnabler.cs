using UnityEngine;

public class DaroldShipmentEnabler : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // The path must name an active object, because GameObject.Find skips inactive ones.
        transform.SetParent(GameObject.Find("The Port/Areas/Pirate Area/BossPlatform/BossInitiateScene/PostFightNPC/DisableThis").gameObject.transform);
    }
}
