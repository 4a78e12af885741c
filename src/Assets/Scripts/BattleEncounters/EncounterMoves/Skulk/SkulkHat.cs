/*
 * Drives one thrown hat as a state machine. It drifts around a jittered charge point until its
 * toss timer runs out, overshoots to one side of a randomly chosen friendly actor and then dives
 * at it. On contact it deals damage once and flies back to the initiator's fake hat. moveState
 * runs 0 drift, 1 overshoot, 2 dive, 3 return; Update does nothing until Setup sets active, which
 * starts false.
 */
using UnityEngine;

public class SkulkHat : MonoBehaviour
{
    // state
    SkulkOmnivore initiator;
    private FriendlyEncounterActor target;
    private int moveState = 0;

    // movement
    [SerializeField] private Transform hatChargePosition;
    [SerializeField] private float moveSpeed;
    [SerializeField] private float launchSpeed;
    private Vector3 targetPos;
    private float tossTime;
    private bool active;
    private bool hit;

    public void Setup(SkulkOmnivore src, float tossTime)
    {
        moveState = 0;
        initiator = src;
        // Random.Range with ints excludes the count, so any friendlyTeam member can be picked.
        target = EncounterController.currentEncounter.friendlyTeam[Random.Range(0, EncounterController.currentEncounter.friendlyTeam.Count)];
        // The drift target is the charge point offset by up to 0.5 units on each axis.
        targetPos = hatChargePosition.transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
        transform.position = src.fakeHat.transform.position;
        this.tossTime = tossTime;
        active = true;
        hit = false;
    }

    // Update is called once per frame
    void Update ()
    {
        if (!active)
        {
            return;
        }
        if (moveState == 0)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * moveSpeed);
            if (Vector3.Distance(transform.position, targetPos) <= 0.1f)
            {
                // Reaching a drift point picks a fresh one, so the hat keeps wandering until
                // tossTime runs out.
                targetPos = hatChargePosition.transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
            }
            tossTime -= Time.deltaTime;
            if (tossTime <= 0)
            {
                initiator.PlayTossSound();
                // The overshoot point is 2.5 units along the target's right; the hat turns onto
                // the target only after reaching it.
                targetPos = target.transform.position + target.transform.right * 2.5f;
                moveState += 1;
            }
        }
        else if (moveState == 1)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * launchSpeed);
            if (Vector3.Distance(transform.position, targetPos) <= 0.1f)
            {
                targetPos = target.transform.position;
                moveState += 1;
            }
        }
        else if (moveState == 2)
        {
            // There is no distance check here: the dive leaves state 2 only through
            // OnCollisionEnter.
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * launchSpeed);
        }
        else if (moveState == 3)
        {
            transform.position = Vector3.MoveTowards(transform.position, initiator.fakeHat.transform.position, Time.deltaTime * launchSpeed);
            // On reaching the fake hat the hat stops updating and reports back through ReturnHat.
            if (Vector3.Distance(transform.position, initiator.fakeHat.transform.position) <= 0.1f)
            {
                active = false;
                initiator.ReturnHat();
            }
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // Only contact with the chosen target counts, and hit blocks repeat damage from later
        // contacts.
        if (other.gameObject.GetComponent<FriendlyEncounterActor>() != null && other.gameObject.GetComponent<FriendlyEncounterActor>() == target)
        {
            if (hit == true)
            {
                return;
            }
            hit = true;
            initiator.AttemptDamage(target);
            moveState = 3;
        }
    }
}
