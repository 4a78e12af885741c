/*
 * Sets targetObject's local scale to newScale for LOCAL, or adds newScale to it for OFFSET, then
 * ends immediately.
 */
using UnityEngine;

public class Event_SetScale : NPC_Event
{
    private enum TYPE
    {
        LOCAL,
        WORLD,
        OFFSET
    }

    [SerializeField]
    private TYPE type;
    [SerializeField]
    private GameObject targetObject;
    [SerializeField]
    private Vector3 newScale;

    public override void DoEvent()
    {
        if (type == TYPE.LOCAL)
        {
            targetObject.transform.localScale = newScale;
        }
        else if (type == TYPE.OFFSET)
        {
            // Example: a scale of (1,1,1) with newScale (0.5,0,0) becomes (1.5,1,1).
            targetObject.transform.localScale += newScale;
        }

        EndEvent();
    }
}
