/*
 * DoEvent activates the first chair spawn's parent with its sprite hidden, unfreezes the player
 * and starts a countdown. When delay runs out, Update activates every chair spawn and ends the
 * event.
 */
using UnityEngine;

public class Event_KitchGlitchSpawn : NPC_Event
{
    [SerializeField]
    private GlitchSpawn[] chairSpawns;

    [SerializeField]
    private float delay;

    [SerializeField]
    private GameObject player;

    private bool isRunning;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update() {
        if (isRunning) {
            // The serialized delay itself is decremented, so a second run of the event fires on
            // its first frame.
            delay -= Time.deltaTime;
            if (delay <= 0) {
                foreach (GlitchSpawn g in chairSpawns) {
                    g.gameObject.SetActive(true);
                }
                EndEvent();
                isRunning = false;
            }
        }
    }

    public override void DoEvent() {
        chairSpawns[0].transform.parent.gameObject.SetActive(true);
        chairSpawns[0].transform.parent.GetComponent<SpriteRenderer>().enabled= false;
        Player2D.player.UnfreezePlayer();
        isRunning = true;

    }
}
