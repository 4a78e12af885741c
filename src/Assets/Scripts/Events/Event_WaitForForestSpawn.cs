/*
 * Runs a scripted sequence on an NPC. First it waits about 20 seconds for an unfrozen player, then
 * plays a photo response and unfreezes the player. From then on it compares the player's distance
 * with the camera's view angle toward this object. The first time the player is close and facing
 * it, closer lines play. Getting even closer and looking almost straight at it swaps the house for
 * the forest. After the swap, looking away or stepping back plays the arrival lines once, and
 * looking away also hides this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class Event_WaitForForestSpawn : MonoBehaviour
{
    bool sent;
    bool canChange;
    /// <summary>
    /// Twenty-second delay before the photo response; it counts only while canChange is false.
    /// </summary>
    float buddyTimer = 20;
    [SerializeField] GameObject house;
    [SerializeField] GameObject forest;
    [SerializeField] GameObject forestCam;

    [SerializeField] List<NPCMessage> buddyPhotoResponse;

    [SerializeField] List<NPCMessage> closerResponse;
    bool saidCloser;

    [SerializeField] List<NPCMessage> arriveResponses;

    [SerializeField] GameObject seasons;
    [SerializeField] AudioSource forestAmbience;
    bool saidArriveLine;

    /// <summary>
    /// Cleared by SendToForest, so the forest swap happens only once.
    /// </summary>
    bool checking = true;
    void Update()
    {
        if (canChange == false)
        {
            if (buddyTimer > 0)
            {
                buddyTimer -= Time.deltaTime;
            }
            // If the player is frozen when the timer runs out, this keeps checking each frame
            // until they are free.
            if (buddyTimer <= 0 && Player3D.Frozen() == false)
            {
                GetComponent<NPC>().ReplaceDialouge(buddyPhotoResponse);
                GetComponent<NPC>().InitiateDialouge(false, true);
                canChange = true;
                Player3D.UnFreeze();
                // The NPC component is disabled, but its methods are still called directly further
                // down.
                GetComponent<NPC>().enabled = false;
            }
        }
        else
        {
            // The second vector points from this object to the camera, so looking straight at the
            // object gives 180 degrees and looking away gives small angles.
            float angle = Vector3.Angle(Camera.main.transform.forward, Camera.main.transform.position - transform.position);
            if (checking == true)
            {
                // Closer lines play at most once, within 3.5 units while the camera faces within
                // 30 degrees of this object.
                if (saidCloser == false && Vector3.Distance(Player3D.player.transform.position, transform.position) <= 3.5f && angle <= 200 && angle >= 150)
                {
                   
                    saidCloser = true;
                    GetComponent<NPC>().ReplaceDialouge(closerResponse);
                    GetComponent<NPC>().InitiateDialouge(false, true);
                }

                // A stricter test: within 1.4 units while facing within 10 degrees.
                if (Vector3.Distance(Player3D.player.transform.position, transform.position) <= 1.4f && angle <= 180 && angle >= 170)
                {
                    SendToForest();
                }
            }

            if (sent == true)
            {
                // Below 100 degrees the camera points away from the object. The arrival lines play
                // if not yet said, then the object hides itself, which stops this Update.
                if (Vector3.Angle(Camera.main.transform.forward, Camera.main.transform.position - transform.position) < 100f)
                {
                    if (saidArriveLine == false)
                    {
                        saidArriveLine = true;
                        GetComponent<NPC>().EndDialogue();
                        GetComponent<NPC>().ReplaceDialouge(arriveResponses);
                        GetComponent<NPC>().InitiateDialouge(false, true);
                    }
                    gameObject.SetActive(false);
                }

                // Stepping 1.75 units away also plays the arrival lines once, but leaves the
                // object active.
                if (Vector3.Distance(Player3D.player.transform.position, transform.position) >= 1.75f && saidArriveLine == false)
                {
                    saidArriveLine = true;
                    GetComponent<NPC>().EndDialogue();
                    GetComponent<NPC>().ReplaceDialouge(arriveResponses);
                    GetComponent<NPC>().InitiateDialouge(false, true);
                
                }
            }
        }
    }

    void SendToForest()
    {
        forestAmbience.enabled = true;
        seasons.gameObject.SetActive(true);
        // Detaching from the parent before the house is hidden means this object's active state no
        // longer follows that hierarchy.
        transform.parent = null;

        forest.gameObject.SetActive(true);
        house.gameObject.SetActive(false);

        checking = false;
        sent = true;
    }
}
