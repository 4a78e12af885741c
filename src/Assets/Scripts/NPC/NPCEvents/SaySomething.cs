using UnityEngine;

public class SaySomething : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {

        // Any press of U starts this object's NPC dialogue, with no other condition.
        if (Input.GetKeyDown(KeyCode.U))
        {
            GetComponent<NPC>().InitiateDialouge(false, true);
        }
    }
}
