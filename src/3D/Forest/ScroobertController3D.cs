/*
 * Keeps an NPC heading for a point frontDistance in front of the player, using its parent's
 * NavMeshAgent. Whenever its dialogue is not running, it starts the next response in a repeating
 * cycle. From then on, the agent halts within chaseDistance of the player and moves again beyond
 * it.
 */
using UnityEngine;

public class ScroobertController3D : MonoBehaviour
{
    private bool active;

    [SerializeField]
    private float frontDistance = 2.5f;
    [SerializeField]
    private float chaseDistance = 5f;
    private int responseIndex;
    [SerializeField]
    private string[] responses;
    // Update is called once per frame
    void Update()
    {
        if (!GetComponent<NPC>().initiated)
        {
            transform.parent.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = false;
            // The response index wraps to 0 after the last entry, so the replies repeat in order.
            GetComponent<NPCDialougeCustomizer>().dialougeList[1].dialogue[1].text = responses[responseIndex];
            responseIndex += 1;
            if (responseIndex >= responses.Length)
                responseIndex = 0;

            GetComponent<NPC>().InitiateDialouge();
            active = true;
        }

        if (active)
        {
            if (active && Vector3.Distance(Player3D.player.transform.position, this.transform.position) > chaseDistance)
            {
                transform.parent.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = false;
            }
            else
                transform.parent.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = true;
        }

        // The destination is refreshed every frame, including while the agent is stopped, so it
        // resumes toward the player's current front.
        Vector3 targetPos = Player3D.player.transform.position + Player3D.player.transform.forward * frontDistance;
        transform.parent.GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(targetPos);
    }
}
