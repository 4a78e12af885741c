/*
 * Moves an NPC aside during an event and opens or locks a door to match quest state. On load, a
 * started GrandmaOfDarkness quest places the NPC at its moved-aside spot with the door open; a
 * completed one locks the door and deactivates the NPC; otherwise the door is locked. During the
 * event, Update reads the dialogue customizer's current ID each frame. ID 1 slides the NPC by
 * targetOffset, then opens the door; any other ID slides it by minus targetOffset, then half a
 * unit up, then locks the door.
 */
using UnityEngine;

public class ScroobertController_2D : NPC_Event
{
    private bool canMove;
    private bool movingUp;

    [SerializeField]
    private Vector3 targetOffset;
    private Vector3 awayFromDoorPosition;
    private Vector3 awayFromDoorPosition2;

    private Vector3 doorPos;

    [SerializeField]
    private GameObject grandmaDoor;
    [SerializeField]
    private Sprite openSprite;
    [SerializeField]
    private Sprite closedSprite;

    public override void DoEvent()
    {
        // Both targets are fixed from the position at the start of the event, mirrored through it.
        awayFromDoorPosition = this.transform.position + targetOffset;
        awayFromDoorPosition2 = this.transform.position - targetOffset;
        canMove = true;
    }

    void Start()
    {
        if (QuestController.isStarted(QuestName.GrandmaOfDarkness))
        {
            OpenDoor();
            this.transform.position = this.transform.position + targetOffset;
        }

        else if (QuestController.isCompleted(QuestName.GrandmaOfDarkness))
        {
            LockDoor();
            this.gameObject.SetActive(false);
        }    
        
        else
        {
            LockDoor();
        }
    }

    /// <summary>
    /// Opening also enables the Door component and collider and turns the collider into a trigger;
    /// LockDoor restores the lock, the sprite and a solid collider but leaves both enabled.
    /// </summary>
    private void OpenDoor()
    {
        grandmaDoor.GetComponent<Door>().enabled = true;
        grandmaDoor.GetComponent<Door>().locked = false;
        grandmaDoor.GetComponent<BoxCollider2D>().enabled = true;
        grandmaDoor.GetComponent<SpriteRenderer>().sprite = openSprite;
        grandmaDoor.GetComponent<BoxCollider2D>().isTrigger = true;
    }

    private void LockDoor()
    {
        grandmaDoor.GetComponent<Door>().locked = true;
        grandmaDoor.GetComponent<SpriteRenderer>().sprite = closedSprite;
        grandmaDoor.GetComponent<BoxCollider2D>().isTrigger = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (canMove)
        {
            if (GetComponent<NPCDialougeCustomizer>().currentDialougeID == 1)
            {
                // Moves at one unit per second toward the target.
                this.transform.position = Vector3.MoveTowards(this.transform.position, awayFromDoorPosition, Time.deltaTime);

                if (Vector2.Distance(this.transform.position, awayFromDoorPosition) < 0.1f)
                {
                    canMove = false;
                    OpenDoor();
                    EndEvent();
                }
            }

            else
            {
                if(movingUp == true)
                {
                    this.transform.position = Vector3.MoveTowards(this.transform.position, doorPos, Time.deltaTime * 1f);

                    if (Vector2.Distance(this.transform.position, doorPos) < 0.1f)
                    {
                        canMove = false;
                        LockDoor();
                        EndEvent();
                    }
                }

                else
                {
                    this.transform.position = Vector3.MoveTowards(this.transform.position, awayFromDoorPosition2, Time.deltaTime * 1f);

                    if (Vector2.Distance(this.transform.position, awayFromDoorPosition2) < 0.1f)
                    {
                        movingUp = true;
                        // The second leg ends half a unit above where the first leg stopped.
                        doorPos = this.transform.position + new Vector3(0, 0.5f, 0);
                    }
                }
            }
        }
    }
}
