/*
 * Walks Bana around a loop of BanaNode waypoints, the children of nodeParent. On arrival it takes
 * the next node, wrapping to the first after the last, and each node's direction chooses the walk
 * animation and sprite flip. Touching a mailbox can pause it in an idle pose for 2.5 seconds, and
 * coming near the unfrozen player starts a bump dialogue with a random line. Start hides Bana
 * until the WaterMe quest is done.
 */
using UnityEngine;

public class BanaController_2D : MonoBehaviour
{
    [SerializeField] private Transform nodeParent;
    private int currentNode;
    private BanaNode curTargetNode;
    [SerializeField] private float moveSpeed;
    [SerializeField] private float curSpeed;
    private bool stopped;
    private string currentTrigger;
    private float stopTimer;
    private BanaNode.Direction curDirection;
    [SerializeField] private string[] bumpResponses;
    [SerializeField] private GameObject banaReminderTrigger;

    /// <summary>
    /// Restarts the walk at a given node; the walk animation stays unchanged until the next
    /// arrival.
    /// </summary>
    public void SetCurrentNode(int nodeNum)
    {
        currentNode = nodeNum;
        curTargetNode = nodeParent.GetChild(currentNode).GetComponent<BanaNode>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Detaching the waypoint parent keeps the node world positions fixed from here on,
        // whatever its former parent does.
        nodeParent.transform.SetParent(null);
        curTargetNode = nodeParent.GetChild(currentNode).GetComponent<BanaNode>();
        UpdateAnimation(curTargetNode.GetDirection());
        stopped = false;
        curSpeed = moveSpeed;

        if (!QuestController.isCompleted(QuestName.WaterMe))
        {
            gameObject.SetActive(false);
        }

        // Holding the_sword switches to dialogue 0 and hides the reminder trigger. This runs even
        // if the object was just deactivated above.
        if (Player2DInventory.Inventory.containsItem(ItemDictionary.item.the_sword))
        {
            GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(0);
            banaReminderTrigger.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!stopped)
        {
            transform.position = Vector3.MoveTowards(transform.position, curTargetNode.transform.position,
            Time.deltaTime * curSpeed);            

            if (Vector3.Distance(transform.position, curTargetNode.transform.position) < .05f)
            {
                IncrementNode();
            }

            // Vector2.Distance ignores z, so only the flat gap of 0.4 units counts. The initiated
            // check keeps the bump from restarting a dialogue that is already running.
            if (!GetComponent<NPC>().initiated && Vector2.Distance(transform.position, Player2D.player.transform.position) < .4f 
                && !Player2D.player.Frozen())
            {
                GetComponent<NPCDialougeCustomizer>().dialougeList[0].dialogue[1].text = bumpResponses[Random.Range(0, bumpResponses.Length)];
                GetComponent<NPC>().InitiateDialouge(false, true);
            }
        }
        else
        {
            // The idle trigger is set every frame while stopped. When the timer runs out, the walk
            // animation comes back from curDirection, and Bana heads on toward the same, unchanged
            // node.
            GetComponent<Animator>().SetTrigger("bana_idleback_nopackage");
            stopTimer -= Time.deltaTime;
            if (stopTimer <= 0)
            {
                stopped = false;
                UpdateAnimation(curDirection);
            }
        }
    }

    private void IncrementNode()
    {
        if (currentNode < nodeParent.childCount - 1)
        {
            currentNode++;
        }
        else
        {
            currentNode = 0;
        }

        curTargetNode = nodeParent.GetChild(currentNode).GetComponent<BanaNode>();
        UpdateAnimation(curTargetNode.GetDirection());
    }

    private void UpdateAnimation(BanaNode.Direction dir)
    {
        // Clearing all four triggers first keeps one set earlier from firing after the new one.
        GetComponent<Animator>().ResetTrigger("bana_walkside_nopackage");
        GetComponent<Animator>().ResetTrigger("bana_walkback_nopackage");
        GetComponent<Animator>().ResetTrigger("bana_walkforward_nopackage");
        GetComponent<Animator>().ResetTrigger("bana_idleback_nopackage");

        curDirection = dir;

        switch (dir)
        {
            case BanaNode.Direction.RIGHT:
                GetComponent<Animator>().SetTrigger("bana_walkside_nopackage");
                GetComponent<SpriteRenderer>().flipX = false;
                break;
            case BanaNode.Direction.LEFT:
                GetComponent<Animator>().SetTrigger("bana_walkside_nopackage");
                GetComponent<SpriteRenderer>().flipX = true;
                break;
            case BanaNode.Direction.UP:
                GetComponent<Animator>().SetTrigger("bana_walkback_nopackage");
                GetComponent<SpriteRenderer>().flipX = false;
                break;
            case BanaNode.Direction.DOWN:
                GetComponent<Animator>().SetTrigger("bana_walkforward_nopackage");
                GetComponent<SpriteRenderer>().flipX = false;
                break;
        }
    }

    private void Stop()
    {
        stopped = true;
        stopTimer = 2.5f;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Random.Range(0, 4) gives 0 to 3, so a mailbox pauses Bana one time in four, and only
        // while child 3's box collider is off. Bana then snaps to the mailbox's x at z 1.
        if (other.gameObject.name == "Mailbox" && Random.Range(0, 4) == 0 && 
            !transform.GetChild(3).GetComponent<BoxCollider2D>().enabled)
        {
            Stop();
            transform.position = new Vector3(other.gameObject.transform.position.x, transform.position.y, 1f);
        }
    }
}
