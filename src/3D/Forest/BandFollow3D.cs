/*
 * Keeps a band member trailing 1.75 units behind target using a NavMeshAgent. It switches the
 * child's animator between walk and idle triggers built from the lower-cased object name. The
 * whole update is skipped while the child NPC is in dialogue. Spawn snaps the member onto target
 * half a second after Start.
 */
using UnityEngine;

public class BandFollow3D : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    // Update is called once per frame
    void Update()
    {
        if (transform.GetChild(0).GetComponent<NPC>().initiated)
            return;

        if(GetComponent<UnityEngine.AI.NavMeshAgent>().velocity.magnitude > 0)
        {
            transform.GetChild(0).GetComponent<Animator>().SetTrigger(this.gameObject.name.ToLower() + "_walkf");
        }
        else
        {
            transform.GetChild(0).GetComponent<Animator>().SetTrigger(this.gameObject.name.ToLower() + "_idlef");
        }
        // The destination is 1.75 units behind target along its facing direction and is refreshed
        // every frame.
        GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(target.transform.position - target.forward * 1.75f);
    }

    private void Start()
    {
        Invoke("Spawn", 0.5f);
    }

    private void Spawn()
    {
        transform.position = target.transform.position;
    }
}
