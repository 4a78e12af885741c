/*
 * Moves the follower dog out of the way on the first call, and on later calls waits for the player
 * to come near child 0. The first DoEvent shows child 0 twenty units left of the player. Update
 * then walks the dog left at 6 units a second until it is over 10 units from the player, hides it
 * and ends the event.
 */
using UnityEngine;

// Controls dog event behaviors in bad place off the map
public class BadPlaceDogEvent : NPC_Event
{
    private bool dogMoving;

    private bool dogMoved;

    private bool waitingForPlayer;

    public override void DoEvent()
    {
        if (!dogMoved)
        {
            dogMoving = true;

            transform.GetChild(0).transform.position = Player2D.player.transform.position - new Vector3(20f, 0, 0);
            transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            waitingForPlayer = true;
        }
    }

    private void Update()
    {
        if (dogMoving)
        {
            // Following is switched off so it doesn't fight the Translate, and is turned back on
            // only once the dog is hidden.
            DogFollow.dog.enabled = false;
            DogFollow.dog.GetComponent<Animator>().SetBool("IsSitting", false);
            DogFollow.dog.GetComponent<Animator>().SetTrigger("Walk_Left");
            DogFollow.dog.transform.Translate(Vector2.left * Time.deltaTime * 6f);

            if (Vector2.Distance(DogFollow.dog.transform.position, Player2D.player.transform.position) > 10f)
            {
                DogFollow.dog.gameObject.SetActive(false);
                DogFollow.dog.enabled = true;

                dogMoving = false;
                dogMoved = true;

                EndEvent();
            }
        }

        if (waitingForPlayer)
        {
            // On later calls the event ends once the player is under 5 units from child 0.
            if(Vector2.Distance(transform.GetChild(0).transform.position, Player2D.player.transform.position) < 5)
            {
                waitingForPlayer = false;
                EndEvent();
            }
        }
    }
}
