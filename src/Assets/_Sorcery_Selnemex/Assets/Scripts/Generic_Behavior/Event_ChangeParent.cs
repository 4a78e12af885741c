using UnityEngine;

/// <summary>
/// Script used to change the parent of an object
/// </summary>
public class Event_ChangeParent : NPC_Event
{
    [SerializeField] private Transform targetObject;
    [SerializeField] private Transform newParent;
    /// <summary>
    /// A negative index keeps the position SetParent gives. Zero or more is applied after
    /// reparenting.
    /// </summary>
    [SerializeField] private int targetSiblingIndex = -1;

	public override void DoEvent()
    {
        // If we are given a new parent, set its parent and its deferred sibling index
        if (newParent != null)
        {
            targetObject.SetParent(newParent);

            if (targetSiblingIndex >= 0)
            {
                // This must follow SetParent, which puts the object last among its new siblings.
                targetObject.SetSiblingIndex(targetSiblingIndex);
            }
        }

        // Otherwise, set its parent to null
        else
        {
            targetObject.SetParent(null);
        }
        EndEvent();
    }
}
