/*
 * Walks Groncho off once the event fires. For six seconds it moves right until local x reaches
 * 59.65, then upward, after which it hides its sprite and collider and ends the event.
 */
using UnityEngine;

public class GronchoController_2D : NPC_Event {

    private bool moving;
    private float moveTime = 6f;
    [SerializeField]
    private float moveSpeed;
	// Use this for initialization
	void Start () {
        // Every load resets the saved dialogue id to 0.
        ZPlayerPrefs.SetInt("Groncho_DialougeID", 0);
    }
	
	public override void DoEvent()
    {
        moving = true;
    }

	// Update is called once per frame
	void Update () {
		if(moving)
        {
            GetComponent<SpriteRenderer>().flipX = true;
            if(transform.localPosition.x < 59.65f)
            {
                transform.Translate(Vector3.right * Time.deltaTime * moveSpeed);
            }
            else
            {
                transform.Translate(Vector3.up * Time.deltaTime * moveSpeed);
            }
            moveTime -= Time.deltaTime;
            // moveTime is never refilled, so the walk happens once per load.
            if(moveTime <= 0)
            {
                GetComponent<BoxCollider2D>().enabled = false;
                GetComponent<SpriteRenderer>().enabled = false;
                moving = false;
                EndEvent();
            }
        }
	}
}
