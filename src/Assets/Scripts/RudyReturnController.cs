/*
 * Runs a two-stage NPC event, one stage per DoEvent call. The first stage walks the NPC up at
 * normalMoveSpeed. After 12 seconds it hides the sitting dog and sends a running dog up, and it
 * ends the event when the NPC collides with an object tagged Dog. The second stage runs up at
 * fastMoveSpeed for 2 seconds, then returns the NPC to its start, replaces the old junk piles,
 * unfreezes the player and completes the HowToBlacksmith quest. Every frame the sprite's draw
 * order is set relative to the anvil.
 */
using UnityEngine;

public class RudyReturnController : NPC_Event
{
    [SerializeField]
    private float normalMoveSpeed;
    [SerializeField]
    private float fastMoveSpeed;

    [SerializeField]
    private GameObject originalSittingDog;
    [SerializeField]
    private GameObject runningDog;

    [SerializeField]
    private GameObject junkSittingDog;

    [SerializeField]
    private GameObject oldJunkPile;
    [SerializeField]
    private GameObject oldJunkPile2;
    [SerializeField]
    private GameObject newJunkPile;

    private bool returningNoDog;
    private bool returningAfterDog;

    /// <summary>
    /// Captured in Start; the fast run snaps the NPC back here.
    /// </summary>
    private Vector3 startPosition;

    [SerializeField]
    private AudioClip barkSound;

    [SerializeField]
    private GameObject anvil;

    /// <summary>
    /// Seconds of slow walking before the running dog appears.
    /// </summary>
    private float runDogActiveTimer = 12f;
    private float runTimer = 2f;

    // Use this for initialization
    void Start()
    {
        startPosition = this.transform.position;

        if(QuestController.isCompleted(QuestName.HowToBlacksmith))
        {
            newJunkPile.SetActive(true);
            oldJunkPile.SetActive(false);
            oldJunkPile2.SetActive(false);
        }
    }

    public override void DoEvent()
    {
        GetComponent<NPC>().locked = false;
        RudyController_2D.walking = false;
        GetComponent<NPC>().StartAnimation("idle_walking_back", null);

        // Alternates stages: the first call starts the slow walk, the second switches to the fast
        // run, and a third would start the slow walk again.
        if(returningNoDog == false)
        {
            returningNoDog = true;
        }

        else
        {
            returningNoDog = false;
            returningAfterDog = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Above the anvil the NPC draws two orders behind it, otherwise two in front.
        if(this.transform.position.y > anvil.transform.position.y)
        {
            GetComponent<SpriteRenderer>().sortingOrder = anvil.GetComponent<SpriteRenderer>().sortingOrder - 2;
        }

        else
        {
            GetComponent<SpriteRenderer>().sortingOrder = anvil.GetComponent<SpriteRenderer>().sortingOrder + 2;
        }

        if (returningNoDog == true)
        {
            this.transform.Translate(Vector2.up * normalMoveSpeed * Time.deltaTime);

            runDogActiveTimer -= Time.deltaTime;

            if(runDogActiveTimer <= 0)
            {
                originalSittingDog.SetActive(false);

                // Once the dog is destroyed on collision, Unity's overloaded == makes this
                // reference compare equal to null, so the dog stops being moved.
                if(runningDog != null)
                {
                    // Barks only on the frame the dog is first activated.
                    if (runningDog.activeInHierarchy == false)
                    {
                        GetComponent<AudioSource>().PlayOneShot(barkSound);
                        runningDog.SetActive(true);
                    }

                    runningDog.transform.Translate(Vector3.up * 1.75f * Time.deltaTime);
                }                
            }
        }

        else if(returningAfterDog == true)
        {
            this.transform.Translate(Vector2.up * fastMoveSpeed * Time.deltaTime);
            runTimer -= Time.deltaTime;

            if(runTimer <= 0)
            {
                GetComponent<NPC>().defaultTrigger = "rudy_idle_normal";
                this.transform.position = startPosition;
                returningAfterDog = false;
                newJunkPile.SetActive(true);
                Destroy(oldJunkPile.gameObject);
                Destroy(oldJunkPile2.gameObject);

                Player2D.player.UnfreezePlayer();
                QuestController.CompleteQuest(QuestName.HowToBlacksmith);
                this.GetComponent<NPC>().locked = false;

                EndEvent();
            }
        }       
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Dog" && returningNoDog == true)
        {
            Destroy(other.gameObject);
            junkSittingDog.gameObject.SetActive(true);
            normalMoveSpeed = 0;
            EndEvent();
        }
    }
}
