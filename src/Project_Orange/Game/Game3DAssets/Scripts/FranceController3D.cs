/*
 * Runs a race with the player between a top and a bottom point. The NavMeshAgent is on the parent,
 * and the animator and dialogue are on this object. Each leg goes like this: once this NPC's
 * dialogue is over, it runs; when its parent gets within 1.75 units of the target, it stops and
 * waits. When the player comes within 4.75 units, it rewrites a dialogue line for the next leg and
 * talks again. The direction flips each time a run begins, and Start sets the first run to head to
 * the bottom.
 */
using UnityEngine;
using UnityEngine.AI;


public class FranceController3D : MonoBehaviour
{
    [SerializeField]
    Vector3 bottomPosition;
    [SerializeField]
    Vector3 topPosition;
    bool running;
    bool waiting;
    /// <summary>
    /// True while a conversation is pending or running; the run starts only when this is set and
    /// the NPC is not in dialogue.
    /// </summary>
    bool speaking = false;
    bool runningDown = true;
    // Start is called before the first frame update
    void Start()
    {
        speaking = true;
        runningDown = false;
        // Turns off the knocker on the parent so it can't steer the same agent.
        transform.parent.GetComponent<CharacterKnocker3D>().enabled = false;
    }
	private void OnEnable()
	{
        running = false;
        speaking = true;
	}

	// Update is called once per frame
	void Update()
    {
        if (running)
        {
            if (runningDown && InPosition(bottomPosition))
            {
                waiting = true;
                running = false;
                GetComponent<Animator>().SetTrigger("france_idlef");
                transform.parent.GetComponent<NavMeshAgent>().isStopped = true;
                // Stops the agent and moves the parent one step toward the target point, keeping
                // its own height.
                transform.parent.position = Vector3.MoveTowards(transform.position, new Vector3(bottomPosition.x, transform.parent.position.y, bottomPosition.z), Time.deltaTime * 4.75f);
            }
            else if(!runningDown && InPosition(topPosition))
            {
				waiting = true;
				running = false;
				GetComponent<Animator>().SetTrigger("france_idlef");
				transform.parent.GetComponent<NavMeshAgent>().isStopped = true;
				transform.parent.position = Vector3.MoveTowards(transform.position, new Vector3(topPosition.x, transform.parent.position.y, topPosition.z), Time.deltaTime * 4.75f);
			}
        }

        if(waiting && (Vector3.Distance(transform.position, Player3D.player.transform.position) < 4.75f))
        {
            if (runningDown)
            {
                // After arriving at the bottom, runningDown is still true, so the line invites a
                // race back up. Writing dialougeList[1].dialogue[1] needs at least two entries at
                // each level.
                GetComponent<NPCDialougeCustomizer>().dialougeList[1].dialogue[1].text = "Let's race back to the top now.";
            }
            else
            {
				GetComponent<NPCDialougeCustomizer>().dialougeList[1].dialogue[1].text = "Let's race to the bottom now.";
			}
            GetComponent<NPC>().InitiateDialouge(false, true);
            waiting = false;
            speaking = true;
        }

        // This runs on the first frame with no dialogue active, and again after each arrival
        // conversation ends.
        if(!running && !GetComponent<NPC>().initiated && speaking)
        {
            speaking = false;
            BeginRunning();
        }
    }

    bool InPosition(Vector3 pos)
    {
		Vector3 myFlattenedPos = transform.parent.position;
		myFlattenedPos.y = 0f;

		Vector3 targetFlattenedPos = pos;
		targetFlattenedPos.y = 0f;

        if(Vector3.Distance(myFlattenedPos,targetFlattenedPos) <= 1.75f)
        {
            return true;
        }

        return false;
	}

    void BeginRunning()
    {
        waiting = false;
        running = true;
        // runningDown describes the leg just finished, so true sends the next run to the top and
        // flips the flag.
        if (runningDown)
        {
            runningDown = false;
            transform.parent.GetComponent<NavMeshAgent>().SetDestination(topPosition);
            transform.parent.GetComponent<NavMeshAgent>().isStopped = false;
            GetComponent<Animator>().SetTrigger("france_walkf");
        }
        else
        {
			runningDown = true;
			transform.parent.GetComponent<NavMeshAgent>().SetDestination(bottomPosition);
			transform.parent.GetComponent<NavMeshAgent>().isStopped = false;
			GetComponent<Animator>().SetTrigger("france_walkf");
		}
    }
}
