using UnityEngine;

public class IntroTortleyController : NPC_Event
{
    // Controls how close the player has to be in order for Tortley to start running away
    [SerializeField]
    private float activationDistance;

    // Controls how fast Tortley moves away
    [SerializeField]
    private float moveSpeed;

    // Flag representing whether or not Tortley is running away
    private bool isRunningAway;
	
	// Update is called once per frame
	void Update ()
    {
		// Check to see if the player is near Tortley
        if(Vector2.Distance(Player2D.player.transform.position, this.transform.position) < activationDistance && !this.GetComponent<NPC>().initiated)
        {
            // The initiated check keeps the dialogue from restarting every frame while the player
            // stays close.
            this.GetComponent<NPC>().InitiateDialouge(false, true);
        }

        // If Tortley is running away, play run away routine
        if(isRunningAway)
        {
            RunAway();
        }
	}

    // Runs away
    private void RunAway()
    {
        this.transform.Translate(Vector2.up * moveSpeed * Time.deltaTime);

        // Ends the event again and destroys the object once it is more than 5 units from the
        // player.
        if(Vector2.Distance(Player2D.player.transform.position, this.transform.position) > 5f)
        {
            EndEvent();
            Destroy(this.gameObject);
        }
    }

    public override void DoEvent()
    {
        // The event ends at once; running away carries on through Update.
        isRunningAway = true;
        EndEvent();
    }
}
