/*
 * Destroys its own GameObject 2.5 seconds after it starts.
 */
using UnityEngine;

public class DamageNumber : MonoBehaviour {
    void Start () {
		Destroy (gameObject, 2.5f);
	}
}
