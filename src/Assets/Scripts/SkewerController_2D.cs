/*
 * An NPC that Enter puts at a fixed local position and that Leave or its event slides out to a
 * hidden one; it deactivates itself whenever the Shady quest is neither started nor completed.
 */
using UnityEngine;

public class SkewerController_2D : NPC_Event 
{
    [SerializeField]
    private Vector3 hidePosition;
    [SerializeField]
    private Vector3 showPosition;

    [SerializeField]
    private float moveSpeed;

    private bool isLeaving;

    public override void DoEvent()
    {
        Leave();
    }

    // Update is called once per frame
    void Update()
    {
        if(!QuestController.isStarted(QuestName.Shady) && !QuestController.isCompleted(QuestName.Shady))
        {
            this.gameObject.SetActive(false);
        }

        if (isLeaving)
        {
            this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, hidePosition, Time.deltaTime * moveSpeed);

            if(Vector3.Distance(this.transform.localPosition, hidePosition) < 0.05f)
            {
                this.transform.localPosition = hidePosition;
                isLeaving = false;

                // EndEvent runs only when the NPC's dialogue was initiated, so a Leave called
                // outside the event just hides it.
                if(this.GetComponent<NPC>().initiated)
                {
                    EndEvent();
                }
            }
        }
    }

    public void Enter()
    {
        GetComponent<BoxCollider2D>().enabled = true;
        this.transform.localPosition = showPosition;
    }

    public void Leave()
    {
        GetComponent<NPC>().locked = true;
        GetComponent<BoxCollider2D>().enabled = false;
        isLeaving = true;
    }
}
