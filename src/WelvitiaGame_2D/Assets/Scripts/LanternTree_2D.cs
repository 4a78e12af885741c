using UnityEngine;

// Sets lantern area to active based on player inventory items 
public class LanternTree_2D : MonoBehaviour
{
    [SerializeField]
    private GameObject lanternLight;
    public bool hasLantern;

    /// <summary>
    /// Checked once at Start. Later inventory changes do not update the light or hasLantern.
    /// </summary>
    void Start()
    {
        if (!Player2DInventory.Inventory.containsItem("lantern"))
        {
            lanternLight.SetActive(true);
            hasLantern = true;
        }
        else
        {
            lanternLight.SetActive(false);
            hasLantern = false;
        }
    }
}
