/*
 * Replaces the sprite on target's SpriteRenderer, defaulting to this object when target is unset.
 * That default is stored for later runs.
 */
using UnityEngine;

public class Event_SwapSprite : NPC_Event {

    [SerializeField]
    private GameObject target;
    [SerializeField]
    private Sprite newSprite;

	public override void DoEvent()
    {
        if(target == null)
        {
            target = this.gameObject;
        }
        target.GetComponent<SpriteRenderer>().sprite = newSprite;

        EndEvent();
    }
	

}
