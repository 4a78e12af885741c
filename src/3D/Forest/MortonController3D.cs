/*
 * Each time this object is enabled while its NPC is not in dialogue, it puts the next entry of
 * responses into the second line of the second dialogue, wrapping to the first, and starts that
 * dialogue.
 */
using UnityEngine;

public class MortonController3D : MonoBehaviour
{
    private int responseIndex = 0;
    [SerializeField]
    private string[] responses;

    private void OnEnable()
    {
        if (!GetComponent<NPC>().initiated)
        {
            GetComponent<NPCDialougeCustomizer>().dialougeList[1].dialogue[1].text = responses[responseIndex];
            responseIndex += 1;
            if (responseIndex >= responses.Length)
                responseIndex = 0;

            GetComponent<NPC>().InitiateDialouge();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While the parent's agent is stopped, this child is pinned at a fixed local offset under
        // it.
        if (transform.parent.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped)
            transform.localPosition = new Vector3(0, -0.19f, 0);
    }
}
