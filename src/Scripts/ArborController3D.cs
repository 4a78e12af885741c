/*
 * Spawns bubbles under this NPC on a timer. When a bubble is popped, it starts a dialogue whose
 * second line is the next entry of bubbleResponses, cycling through the list.
 */
using UnityEngine;

public class ArborController3D : MonoBehaviour
{
    [SerializeField] GameObject bubblePrefab;
    [SerializeField] float spawnTime = .5f;
    float spawnTimer;
    [SerializeField] string[] bubbleResponses;
    int bubbleIndex;

    bool bubblesReady;

    // Start is called before the first frame update
    void Start()
    {
        // Starting at 0 makes the first bubble appear on the first ready frame.
        spawnTimer = 0;
    }

    private void Update()
    {
        if (!GetComponent<NPC>().initiated)
        {
            // bubblesReady is never cleared, so once the NPC is seen outside dialogue, bubbles
            // keep spawning during later dialogues too.
            bubblesReady = true;
        }

        if (bubblesReady)
        {
            spawnTimer -= Time.deltaTime;
            if(spawnTimer <= 0)
            {
                SpawnBubble();
                spawnTimer = spawnTime;
            }
        }
    }

    void SpawnBubble()
    {
        GameObject bubble = Instantiate(bubblePrefab);
        bubble.transform.parent = transform;
        bubble.transform.localPosition = new Vector3(Random.Range(-0.2f, 0.2f), 0, 0);
        bubble.GetComponent<ArborBubble3D>().arbor = this;
    }

    public void Speak()
    {
        if (GetComponent<NPC>().initiated)
        {
            return;
        }
        GetComponent<NPCDialougeCustomizer>().UpdateCurrentDialouge(2);
        GetComponent<NPCDialougeCustomizer>().dialougeList[2].dialogue[1].text = bubbleResponses[bubbleIndex];
        GetComponent<NPC>().InitiateDialouge(false, true);
        bubbleIndex++;
        // The index wraps around, so with three responses the order is 0, 1, 2, 0.
        if(bubbleIndex >= bubbleResponses.Length)
        {
            bubbleIndex = 0;
        }
    }
}
