/*
 * Swaps the home's black-and-white objects for their colored versions on start when the saved
 * Chapter4Colored flag equals 1.
 */
using UnityEngine;

public class BWHomeController : MonoBehaviour
{
    [SerializeField] private Transform bwTransform;
    [SerializeField] private Transform coloredTransform;
    // Start is called before the first frame update
    void Start()
    {
        if(ZPlayerPrefs.GetInt("Chapter4Colored") == 1)
        {
            bwTransform.gameObject.SetActive(false);
            coloredTransform.gameObject.SetActive(true);
        }
    }
}
