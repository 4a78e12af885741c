/*
 * Each frame, this sets the Animator's Enabled bool to true only while this object's z is greater
 * than the player's and the gap on x is below activationDistance. Otherwise it sets it to false.
 */
using UnityEngine;

public class SellerController : MonoBehaviour {
    [SerializeField]
    float activationDistance = 5;

	void Update () {
		if(transform.position.z > Player2_5D.player.transform.position.z)
        {
            if (Mathf.Abs(transform.position.x - Player2_5D.player.transform.position.x) < activationDistance)
            {
                GetComponent<Animator>().SetBool("Enabled", true);
            }
            else
            {
                GetComponent<Animator>().SetBool("Enabled", false);
            }
        }
        else
        {
            GetComponent<Animator>().SetBool("Enabled", false);
        }
	}
}
