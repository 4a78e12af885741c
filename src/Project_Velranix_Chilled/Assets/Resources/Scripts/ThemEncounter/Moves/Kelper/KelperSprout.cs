/*
 * Moves one sprout toward a single friendly actor and then away again, and reports back to the
 * launching move. Setup records the start point and the target point. Send starts the approach,
 * sometimes after a one-second delay. A collision with the target deals damage through the
 * launcher and then either removes the sprout at once or starts a retreat. When the retreat ends,
 * the sprout calls removeSprout on the launcher and is destroyed after its leave animation.
 */
using UnityEngine;

public class KelperSprout : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed = 1.0f;

    float currentDistVal;

    bool sending, leaving;

    float startDistance;

    Vector3 startPos;

    Move_Kelper_SproutLauncher initiator;
    FriendlyEncounterActor targetActor;
    Vector3 targetPosition;

    float sendTimer;

    bool hit;

    public KelperSprout() { }

    // Update is called once per frame
    void Update()
    {
        if (sendTimer > 0)
        {
            sendTimer -= Time.deltaTime;
        }

        if (sending && (sendTimer <= 0))
        {
            // Progress runs from 0 to 10 and is divided by 10 to get the lerp fraction, so with
            // moveSpeed 1 a full approach takes about 10 seconds. Vector3.Lerp clamps the
            // fraction, so a last step past 10 simply lands on the end point.
            if (currentDistVal < 10f)
            {
                currentDistVal += Time.deltaTime * moveSpeed;
            }

            transform.position = Vector3.Lerp(startPos, targetPosition, currentDistVal / 10);
        }
        else if (leaving)
        {
            if (currentDistVal < 10f)
            {
                currentDistVal += Time.deltaTime * moveSpeed;
            }
            else
            {
                sending = false;
                leaving = false;
                initiator.removeSprout();
                GetComponent<Animator>().SetTrigger("leave");
                Destroy(gameObject, 1.5f);
            }

            // The retreat reuses currentDistVal, which the collision reset to 0. It slides left
            // from the hit point by the original spawn-to-target distance.
            transform.position = Vector3.Lerp(startPos, startPos + Vector3.left * startDistance, currentDistVal / 10);
        }
    }

    public void Setup(Move_Kelper_SproutLauncher src, FriendlyEncounterActor target)
    {
        startPos = transform.position;
        targetActor = target;
        initiator = src;

        startDistance = Vector3.Distance(transform.position, target.transform.position);

        targetPosition = targetActor.transform.position;
        // Only x is pulled to the nearest point on the target's box collider. The sprout therefore
        // aims at the collider's near face, while y and z stay at the actor's origin.
        targetPosition.x = targetActor.GetComponent<BoxCollider>().bounds.ClosestPoint(transform.position).x;
    }

    public void Send()
    {
        GetComponent<Animator>().SetTrigger("launch");
        sending = true;
        currentDistVal = 0;
        // Integer Random.Range excludes the upper bound, so this is a one-in-three chance of a
        // one-second delay before the sprout starts moving.
        if (Random.Range(0, 3) == 0)
        {
            sendTimer = 1f;
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // hit makes damage and removal happen once per sprout, however many contacts follow.
        if (hit)
            return;

        if (other.gameObject.GetComponent<FriendlyEncounterActor>() != null)
        {
            if (other.gameObject.GetComponent<FriendlyEncounterActor>() == targetActor)
            {
                // A perfect block removes the sprout immediately. Otherwise it retreats, and
                // removeSprout is called only when the retreat finishes, so the launcher's count
                // drops exactly once either way.
                if (targetActor.perfectBlocking)
                {
                    initiator.removeSprout();
                    GetComponent<Animator>().SetTrigger("leave");
                    Destroy(gameObject, 1.5f);
                }
                else
                {
                    leaving = true;
                }
                sending = false;
                startPos = transform.position;
                currentDistVal = 0;
                initiator.PerformDamage(false, targetActor);
                hit = true;
            }
        }
    }
}
