/*
 * Runs a two-stage hand sequence between fakePlayer and this NPC. The first DoEvent places the
 * hand beside fakePlayer on the side facing the NPC, shows it and ends the event at once. A later
 * DoEvent, while the hand is still shown, starts a per-frame sequence in Update. The hand slides
 * to the midpoint, pauses three seconds, then slides back to fakePlayer, hides and ends the event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Event_DundeeHand : NPC_Event {
    [SerializeField]
    private GameObject hand;
    private Vector2 midPoint;
    private bool isLeftSide;
    [SerializeField]
    private Transform fakePlayer;
    private bool isPerfomingEvent;
    private bool isMovingTowards;
    private bool isMovingAway;
    private bool capturedMoment;
    public override void DoEvent()
    {
        if (!hand.activeSelf)
        {
            // Halfway between fakePlayer and this NPC; storing it in a Vector2 drops z, which is
            // why the hand's z is reset to 1 after each step toward it.
            midPoint = Vector3.Lerp(fakePlayer.position, transform.position, 0.5f);
            isLeftSide = false;
            // isLeftSide means fakePlayer is left of this NPC, so the hand starts 0.25 along
            // fakePlayer's local x toward the NPC and later moves right.
            if (fakePlayer.position.x < transform.position.x)
            {
                isLeftSide = true;
                hand.transform.position = fakePlayer.TransformPoint(0.25f, 0, 0);
            }
            else
            {
                hand.transform.position = fakePlayer.TransformPoint(-0.25f, 0, 0);
            }
            hand.SetActive(true);
            EndEvent();
        }
        else
        {
            // A second call only raises the flags; Update does the motion, and the event ends
            // later when the hand returns.
            isPerfomingEvent = true;
            isMovingTowards = true;
        }
    }

    void Update()
    {
        if(isPerfomingEvent)
        {
            performHandEvent();
        }
    }

    void CaptureHandMemory()
    {
        MemoryManager.CaptureMemory(MemoryManager.MemoryID.DundeeQuest);
    }

    void performHandEvent()
    {
        if(!capturedMoment)
        {
            // capturedMoment is never cleared, so the memory is captured only once per component,
            // 0.75 s after the sequence starts.
            Invoke("CaptureHandMemory", 0.75f);
            capturedMoment = true;
        }
        if(isMovingTowards)
        {
            if(isLeftSide)
            {
                hand.GetComponent<Animator>().SetTrigger("MoveRight");
                hand.transform.position = Vector3.MoveTowards(hand.transform.position, midPoint, Time.deltaTime * 0.4f);
                hand.transform.position = new Vector3(hand.transform.position.x, hand.transform.position.y, 1);

                // Within 0.25 units of the midpoint, measured in x and y, the approach ends; no
                // moving flag is set during the three-second pause, so the hand stays put.
                if(Vector2.Distance((Vector2)hand.transform.position, midPoint) < 0.25f)
                {
                    isMovingTowards = false;
                    hand.GetComponent<Animator>().ResetTrigger("MoveRight");
                    hand.GetComponent<Animator>().SetTrigger("Stop");
                    StartCoroutine(HesitateHand());
                }
            }
            else
            {
                hand.GetComponent<Animator>().SetTrigger("MoveLeft");
                hand.transform.position = Vector3.MoveTowards(hand.transform.position, midPoint, Time.deltaTime * 0.4f);
                hand.transform.position = new Vector3(hand.transform.position.x, hand.transform.position.y, 1);

                if(Vector2.Distance((Vector2)hand.transform.position, midPoint) < 0.25f)
                {
                    isMovingTowards = false;
                    hand.GetComponent<Animator>().ResetTrigger("MoveLeft");
                    hand.GetComponent<Animator>().SetTrigger("Stop");
                    StartCoroutine(HesitateHand());
                }
            }
        }

        else if(isMovingAway)
        {
            if(isLeftSide)
            {
                hand.GetComponent<Animator>().SetTrigger("MoveLeft");
                // Returns at 0.75 units per second, faster than the 0.4 approach; at 0.4 units
                // from fakePlayer the hand hides and the event ends.
                hand.transform.position = Vector3.MoveTowards(hand.transform.position, fakePlayer.position, Time.deltaTime * 0.75f);

                if(Vector2.Distance((Vector2)hand.transform.position, fakePlayer.position) < 0.4f)
                {
                    hand.SetActive(false);
                    isPerfomingEvent = false;
                    EndEvent();
                }
            }
            else
            {
                hand.GetComponent<Animator>().SetTrigger("MoveRight");
                hand.transform.position = Vector3.MoveTowards(hand.transform.position, fakePlayer.position, Time.deltaTime * 0.75f);

                if(Vector2.Distance((Vector2)hand.transform.position, fakePlayer.position) < 0.4f)
                {
                    hand.SetActive(false);
                    isPerfomingEvent = false;
                    EndEvent();
                }
            }
        }
    }

    IEnumerator HesitateHand()
    {
        yield return new WaitForSeconds(3);
        isMovingAway = true;
    }
}
