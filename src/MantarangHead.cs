using UnityEngine;

/// <summary>
/// Thrown head driven by motionState. After a hit or a block it reports success to the move that
/// spawned it and destroys itself.
/// </summary>
public class MantarangHead : MonoBehaviour
{
    [SerializeField]
    private float spinSpeed; // Head Rotation speed 
    [SerializeField]
    private float toGroundSpeed; // Head Travel speed to landing point
    [SerializeField]
    private float toPlayerSpeed; // Head Travel speed to player

    private Vector3 currentTarget; // The player position
    private Vector3 startPos; // The Manatarang's original position when thrown
    
    private EnemyEncounterMove initiator; // The Move_MWarrior_HeadToss.cs script that spawned this
    /// <summary>
    /// Update only advances 0 to 1. States 2 and 3 are set only by a collision with the target
    /// while in state 1.
    /// </summary>
    private int motionState; // 0 = travel to landing point, 1 = rolling to target, 2 = flying off after a hit, 3 = flying off after a block
    private float targetDamage; // Damage to do to target if hit
    private FriendlyEncounterActor targetActor; // The Party Member currently being targeted
    private bool initiated;
    
    [SerializeField]
    private AudioClip impactSound; // Targeting and Rolling Mantarang Head Impact Sound
    [SerializeField]
    private AudioClip rollSound; // Sound played when ready to roll
    private bool hit;

    // Setting up the Mantarang head for combat
    public void Initiate(EnemyEncounterMove initiator, FriendlyEncounterActor target, float targetDamage = 15f)
    {
        targetActor = target;
        motionState = 0;

        // The landing point is measured from 1.25 units above the thrower, not from where the head
        // spawned.
        startPos = initiator.transform.position + initiator.transform.up * 1.25f;
        // The aim point is fixed here at the target's centre height and is not refreshed if the
        // target moves.
        currentTarget = target.transform.position + target.transform.up * target.centerHeight;

        this.initiator = initiator;
        initiated = true;
        hit = false;
    }

    // Update is called once per frame
    private void Update()
    {
        // Travelling to the landing point
        if (motionState == 0)
        {
            // Target the ground
            Vector3 dir = (currentTarget - startPos).normalized;
            float dist = Vector3.Distance(startPos, currentTarget);
            // The landing point is one third of the way to the target, then dropped to y = 0. For
            // example, start (0,1.25,0) and target (6,1,0) give about (2,0,0).
            Vector3 groundTarget = startPos + dist / 3f * dir;
            groundTarget.y = 0;
            transform.position = Vector3.MoveTowards(transform.position, groundTarget, Time.deltaTime * toGroundSpeed);

            // Play roll sound once landed
            if (Vector2.Distance(transform.position, groundTarget) <= 0.1f)
            {
                motionState++;
                initiator.PlaySound(rollSound);
            }
        }
        // Pursuing to player
        else if (motionState == 1)
        {
            // Roll towards player (can collide with player)
            transform.Rotate(Vector3.forward * Time.deltaTime * spinSpeed);
            transform.position = Vector3.MoveTowards(transform.position, currentTarget, Time.deltaTime * toPlayerSpeed);
        }
        else if (motionState == 2)
        {
            // Hit, fly off behind the target
            transform.Rotate(Vector3.forward * Time.deltaTime * spinSpeed * 1.5f);
            // After a hit, the head flies 10 units behind and above the target at 1.25 times the
            // roll speed. It finishes once it is more than 7.5 units from the aim point.
            transform.position = Vector3.MoveTowards(transform.position, currentTarget + targetActor.transform.right * -10f + targetActor.transform.up * 10f, Time.deltaTime * toPlayerSpeed * 1.25f);

            if (Vector3.Distance(transform.position, currentTarget) > 7.5f)
            {
                initiator.Succeed();
                Destroy(gameObject);
            }
        }

        else if (motionState == 3)
        {
            // Blocked, bounce back
            transform.Rotate(-Vector3.forward * Time.deltaTime * spinSpeed * 3f);
            // A blocked head leaves on the opposite side (+right), at double speed, with reversed
            // and faster spin.
            transform.position = Vector3.MoveTowards(transform.position, currentTarget + targetActor.transform.right * 10f + targetActor.transform.up * 10f, Time.deltaTime * toPlayerSpeed * 2f);

            if (Vector3.Distance(transform.position, currentTarget) > 7.5f)
            {
                initiator.Succeed();
                Destroy(gameObject);
            }
        }
    }

    // If you touch the player and you are currently rolling, attack!
    private void OnCollisionEnter(Collision other)
    {
        // Check if hit the player
        if (motionState == 1 && other.gameObject.GetComponent<FriendlyEncounterActor>() == targetActor && !hit)
        {
            // Check if they blocked the head
            if (other.gameObject.GetComponent<FriendlyEncounterActor>().perfectBlocking)
            {
                // Blocked by the player
                motionState = 3;
            }
            else
            {
                // Hit the player
                motionState = 2;
            }

            hit = true;
            initiator.PlaySound(impactSound);
            // Damage is requested for both outcomes. The block only changes the exit path here.
            initiator.PerformDamage(false, other.gameObject.GetComponent<FriendlyEncounterActor>());
        }
    }
}
