/*
 * While not in dialogue, picks the happy idle when the camera looks nearly straight at it (an
 * angle over 140 degrees, where 180 is dead centre) and the serious idle otherwise.
 */
using UnityEngine;

public class TortleyController3D : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (!GetComponent<NPC>().initiated)
        {
            if (Vector3.Angle(Camera.main.transform.forward, Camera.main.transform.position - this.transform.position) > 140)
            {
                GetComponent<Animator>().SetTrigger("tortley_idle_happy");
            }
            else
            {
                GetComponent<Animator>().SetTrigger("tortley_idle_serious");
            }
        }
    }
}
