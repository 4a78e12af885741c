/*
 * Makes the snoodlewonker appear beside the player and slide in. DoEvent resets the jaw, sets the
 * SnoodleCheckpoint pref to 1, and parents the creature to the player 10 units to its right. It
 * also plays the roar and stops the music. Update then moves the creature toward local x 2.1 at
 * appearSpeed and calls EndEvent once within 0.1. The static snoodleAppear holds the instance that
 * awoke most recently.
 */
using UnityEngine;

public class Event_SnoodlewonkerAppear : NPC_Event
{
    [SerializeField] GameObject snoodlewonker;
    [SerializeField] float appearSpeed;
    bool appearing = false;
    [SerializeField] AudioClip roarSound;
    public static Event_SnoodlewonkerAppear snoodleAppear;
    [SerializeField] Vector3 jawStartPos;
    [SerializeField] Transform jaw;
    private void Awake()
    {
        snoodleAppear = this;
    }
    public override void DoEvent()
    {
        jaw.transform.localPosition = jawStartPos;
        // Event_SnoodlewonkerCheckpoint and Event_WakeUpInn both read this flag.
        ZPlayerPrefs.SetInt("SnoodleCheckpoint", 1);
        snoodlewonker.transform.parent = Player2_5D.player.transform;
        snoodlewonker.transform.localPosition = new Vector3(10f, 0.31f, -1.1f);
        snoodlewonker.gameObject.SetActive(true);
        GetComponent<AudioSource>().PlayOneShot(roarSound);
        MusicController.controller.GetComponent<AudioSource>().Stop();
        appearing = true;
    }
    public void DisableScare()
    {
        snoodlewonker.gameObject.SetActive(false);
    }
    private void Update()
    {
        if (appearing)
        {
            Vector3 targetPosition = new Vector3(2.1f, 0.31f, -1.1f);
            snoodlewonker.transform.localPosition = Vector3.MoveTowards(snoodlewonker.transform.localPosition, targetPosition, Time.deltaTime * appearSpeed);
            if (Vector3.Distance(snoodlewonker.transform.localPosition, targetPosition) <= 0.1f)
            {
                transform.parent = null;
                appearing = false;
                EndEvent();
            }
        }
    }
    
}
