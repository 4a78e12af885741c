/*
 * Sends a character to a fixed door point and then knocks there until a door NPC starts its
 * dialogue. Start places it on a random map edge. OnEnable points its NavMeshAgent at the door and
 * starts the walk animation on its first child. When it gets within 1.75 units of the door, it
 * stops, talks, knocks, and turns on the door NPC. Later knocks come every 5 seconds, and the
 * third knock switches to a looping sound. Once the door NPC's dialogue starts, the knocking and
 * the loop stop for good.
 */
using UnityEngine;
using UnityEngine.AI;

public class CharacterKnocker3D : MonoBehaviour
{
    [SerializeField]
    AudioClip knockOnceClip;
	[SerializeField]
	AudioClip knockLoopClip;
    [SerializeField]
    string walkOverride;
    [SerializeField]
    string idleOverride;
    Vector3 targetPosition;
    [SerializeField]
    NPC knockNPC;
    int knockCount = 0;
    float knockTimer = 5f;
    bool canKnock = false;
    [SerializeField]
    ObjectShaker doorShaker;
	[SerializeField]
	NPC doorNPC;
    /// <summary>
    /// Once true, OnEnable no longer restarts the walk and the arrival step can't run again.
    /// </summary>
    bool finishedKnocking;
    [SerializeField]
    bool ignoreSpawn;
    // Start is called before the first frame update
    void Start()
    {
        Spawn();
    }

    private void OnEnable()
    {
        if (!finishedKnocking)
        {
            targetPosition = new Vector3(-27.2f, 0f, 12.34f);
            if (walkOverride == string.Empty)
                transform.GetChild(0).GetComponent<Animator>().SetTrigger(transform.GetChild(0).gameObject.name.ToLower() + "_walkf");
            else
                transform.GetChild(0).GetComponent<Animator>().SetTrigger(walkOverride);
            GetComponent<NavMeshAgent>().SetDestination(targetPosition);

            if (transform.GetChild(0).GetComponent<NPCDialougeCustomizer>() != null)
            {
                transform.GetChild(0).GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(0);
            }
        }
       
    }
    // Update is called once per frame
    void Update()
    {
        if (canKnock)
        {
            knockTimer -= Time.deltaTime;
            // Knock count works out as: arrival knock makes 1, 5 s later a one-shot makes 2, 5 s
            // after that the loop starts and makes 3, then no more.
            if (knockTimer <= 0f && knockCount < 3)
            {
                knockTimer = 5f;
                Knock();
            }

            // After the third knock the door is shaken again on every frame while the loop plays.
            if (knockCount == 3)
            {
                doorShaker.InitiateShake(0.065f, false);
            }

            // While knocking, the character is slid straight toward the door point at 4.75 units
            // per second with the agent stopped.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(targetPosition.x, transform.position.y, targetPosition.z), Time.deltaTime * 4.75f);
        }

        if(doorNPC.initiated && canKnock)
        {
            if (idleOverride == string.Empty)
                transform.GetChild(0).GetComponent<Animator>().ResetTrigger(transform.GetChild(0).gameObject.name.ToLower() + "_idlef");
            else
                transform.GetChild(0).GetComponent<Animator>().ResetTrigger(idleOverride);
            finishedKnocking = true;
            doorNPC.enabled = false;
			// Stopping the AudioSource ends the looping knock clip.
			GetComponent<AudioSource>().Stop();

            canKnock = false;
        }



        // The agent-stopped check makes this arrival step run once, because it sets isStopped to
        // true.
        if (InFrontOfDoor() && !GetComponent<NavMeshAgent>().isStopped && !finishedKnocking)
        {
			GetComponent<NavMeshAgent>().isStopped = true;
            if (idleOverride == string.Empty)
                transform.GetChild(0).GetComponent<Animator>().SetTrigger(transform.GetChild(0).gameObject.name.ToLower() + "_idlef");
            else
                transform.GetChild(0).GetComponent<Animator>().SetTrigger(idleOverride);
            canKnock = true;

			if (GetComponent<NPC>() != null)
			{
                // An open message box belongs to another speaker, so its text is cleared and that
                // dialogue ended before this character starts its own.
                if (GetComponent<NPC>().MessageBoxObject.activeInHierarchy)
                {
                    GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().messageWaiter.GetComponent<TextMesh>().text = string.Empty;
                    GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>().GetSpeakingNPC().EndDialogue();
                }
				GetComponent<NPC>().InitiateDialouge(false, true);
				Player3D.UnFreeze();
			}

            Knock();
			doorNPC.enabled = true;
            // The door NPC is given the knocker's child NPC to start dialogue with.
            doorNPC.GetComponent<Event_InitiateDialouge>().SetNPC(transform.GetChild(0).GetComponent<NPC>());
        }
    }

    bool InFrontOfDoor()
    {
        Vector3 myFlattenedPos = transform.position;
        myFlattenedPos.y = 0f;

        Vector3 targetFlattenedPos = targetPosition;
        targetFlattenedPos.y = 0f;

        if (Vector3.Distance(myFlattenedPos, targetFlattenedPos) <= 1.75f)
        {
            return true;
        }

        return false;
    }

    void Knock()
    {
        doorShaker.InitiateShake(0.065f, false);
        // Counts 0 and 1 play a single knock; from count 2 the looping clip is assigned and
        // played.
        if (knockCount < 2)
        {
            GetComponent<AudioSource>().PlayOneShot(knockOnceClip);
        }
        else
        {
            GetComponent<AudioSource>().clip = knockLoopClip;
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().Play();
        }

        knockCount += 1;
    }

    void Spawn()
    {
        if (ignoreSpawn)
            return;

        // Random.Range on integers excludes the upper bound, so this picks 0 to 3, one of the four
        // map edges.
        int randChoice = Random.Range(0, 4);
        if (randChoice == 0)
        {
            // The integer range gives Z from -100 to 99.
            transform.position = new Vector3(80f, -2f, Random.Range(-100, 100));
        }
        else if (randChoice == 1)
        {
            transform.position = new Vector3(-95f, -2f, Random.Range(-100, 100));
        }
        else if (randChoice == 2)
        {
            transform.position = new Vector3(Random.Range(-90, 90), -2f, -90);
        }
        else if (randChoice == 3)
        {
            transform.position = new Vector3(Random.Range(-90, 90),-2f,140);
        }
    }
}
