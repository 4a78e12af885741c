using UnityEngine;

public class Event_LeviSing : NPC_Event {

    void Start()
    {
    }

	// Update is called once per frame
	void Update ()
    {
	    
	}
}
