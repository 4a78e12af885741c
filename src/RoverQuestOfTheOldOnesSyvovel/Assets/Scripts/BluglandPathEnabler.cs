/*
 * At start, if the ForestGlitchTrigger pref is 1, this shows the path object and destroys the
 * trees that block it.
 */
using UnityEngine;

public class BluglandPathEnabler : MonoBehaviour {
    [SerializeField]
    Transform blockingTrees, bluglandPath;
	void Start () {
        if (ZPlayerPrefs.GetInt("ForestGlitchTrigger") == 1)
        {
            bluglandPath.gameObject.SetActive(true);
            Destroy(blockingTrees.gameObject);
        }
	}
}
