/*
 * Handles the dog boarding or leaving a boat. Getting off swaps the seated boat dog for the
 * walking dog and ends at once. Getting on sends the follower dog to this object's position with
 * collisions ignored. That event ends only when a Dog-tagged collider touches this object, at
 * which point the player dummies and dog models switch to their boat versions.
 */
using UnityEngine;

public class Event_DogBoat : NPC_Event {


    [SerializeField]
    private DogFollow d;
    [SerializeField]
    GameObject boatDog;
    [SerializeField]
    GameObject Dog;

    bool eventIsHappening = false;
    [SerializeField]
    bool isGettingOff = false;
    [SerializeField]
    GameObject playerDummy1;
    [SerializeField]
    GameObject playerDummy2;
    [SerializeField]
    GameObject actualDog;

    private void Start()
    {
        print(gameObject.name + "_DialougeID");
        eventIsHappening = false;
        // The boat dog is put in the Sit_Front pose whenever this object starts.
        boatDog.GetComponent<Animator>().SetTrigger("Sit_Front");
    }

    public override void DoEvent()
    {

        if (isGettingOff)
        {
            boatDog.SetActive(false);
            Dog.SetActive(true);
            d.canSit = true;
            EndEvent();
            
        }
        else
        {
            eventIsHappening = true;
            // Sitting is disabled and cleared so the dog can walk to the boat.
            d.canSit = false;
            d.GetComponent<Animator>().SetBool("IsSitting", false);
            d.GetComponent<AIPathController>().ignoreCollision = true;
            d.GoToPosition(transform.position, 0.5f);
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // eventIsHappening stops contacts from ending the event before boarding has begun.
        if(other.gameObject.tag == "Dog" && eventIsHappening)
        {
            playerDummy1.SetActive(false);
            playerDummy2.SetActive(true);
            actualDog.SetActive(false);
            boatDog.SetActive(true);
            EndEvent();
        }
    }

}
