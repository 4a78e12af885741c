/*
 * Runs as an NPC event: it stops targetMember from following the band, starts its walk animation
 * and sends its NavMeshAgent to target. It then ends the event at once without waiting for
 * arrival.
 */
using UnityEngine;

public class Event_BandWalkUp3D : NPC_Event
{
    [SerializeField]
    private GameObject targetMember;
    [SerializeField]
    private Vector3 target;

    public override void DoEvent()
    {
        if(targetMember.GetComponent<BandFollow3D>() != null)
            targetMember.GetComponent<BandFollow3D>().enabled = false;

        targetMember.transform.GetChild(0).GetComponent<Animator>().SetTrigger(targetMember.name.ToLower() + "_walkf");
        targetMember.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = false;
        targetMember.GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(target);

        EndEvent();
    }
}
