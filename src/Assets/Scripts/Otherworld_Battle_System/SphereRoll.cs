/*
 * Rolls the sphere at two randomly picked friendly actors. Begin swaps to the spinning child
 * sprite, records the start and starts the looping sound. Update then steps through states: 0
 * slides to a spot one unit left of the start at targetA's depth, 1 pauses one second, 2 rolls
 * through targetA to 7.5 units past it, 3 rolls at targetB, and 4 rolls home, restores the sprite
 * and ends the move. Collisions deal damage whatever the state.
 */
using UnityEngine;

public class SphereRoll : MonoBehaviour
{
    // state
    private int moveState = 0;
    private bool performing;
    private FriendlyEncounterActor targetA;
    private FriendlyEncounterActor targetB;
    private Move_ShapeGang_SphereRoll initiator;

    [SerializeField] private float toSpotSpeed = 7.5f;
    [SerializeField] private float attackSpeed;
    private Vector3 startPos;
    private float pauseTime = 1f;
    [SerializeField] private float spinSpeed = 20f;
    [SerializeField] private float rotateY;
    private Transform spinningSphere;
    [SerializeField] private AudioSource loopSrc;

    [SerializeField] private AudioClip launchSound;
    [SerializeField] private AudioClip impactSound;

    [SerializeField] private GameObject myParticles;
    
    public void Begin(Move_ShapeGang_SphereRoll src)
    {
        initiator = src;
        performing = true;
        moveState = 0;
        pauseTime = 1f;

        // The two targets are picked independently, so both can be the same actor.
        targetA = EncounterController.currentEncounter.friendlyTeam[Random.Range(0, EncounterController.currentEncounter.friendlyTeam.Count)];
        targetB = EncounterController.currentEncounter.friendlyTeam[Random.Range(0, EncounterController.currentEncounter.friendlyTeam.Count)];

        // The first child is the spinning sprite; the base sprite stays hidden until the roll
        // returns home.
        spinningSphere = transform.GetChild(0);
        spinningSphere.transform.localEulerAngles = Vector3.zero;
        spinningSphere.gameObject.SetActive(true);
        GetComponent<SpriteRenderer>().enabled = false;
        spinningSphere.GetComponent<SpriteRenderer>().enabled = true;

        src.PlaySound(launchSound);

        startPos = this.transform.position;
        loopSrc.volume = 1;
        loopSrc.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if (performing)
        {
            if (moveState == 0)
            {
                // Keeps the current height while moving to one unit below the start's x at
                // targetA's z, at toSpotSpeed.
                Vector3 targetPos = new Vector3(startPos.x - 1, transform.position.y, targetA.transform.position.z);
                transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * toSpotSpeed);
                if (Vector3.Distance(transform.position, targetPos) <= 0.1f)
                {
                    moveState += 1;
                }
            }
            else if (moveState == 1)
            {
                pauseTime -= Time.deltaTime;
                if (pauseTime <= 0)
                {
                    moveState += 1;
                }
            }
            else if (moveState == 2)
            {
                // Aims 7.5 units to the world left of targetA, so the sphere rolls through it
                // rather than stopping on it.
                Vector3 targetPos = targetA.transform.position + (Vector3.left * 7.5f);
                spinningSphere.Rotate(Vector3.forward, Time.deltaTime * spinSpeed);
                transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * attackSpeed);

                // Once past targetA's x the loop fades by 0.75 per second, e.g. about 0.75 quieter
                // after one second.
                if (transform.position.x < targetA.transform.position.x)
                {
                    loopSrc.volume -= Time.deltaTime * 0.75f;
                }

                if (Vector3.Distance(transform.position, targetPos) <= 0.1f)
                {
                    // Jumps straight to targetB's depth before heading toward it.
                    transform.position = new Vector3(transform.position.x, transform.position.y, targetB.transform.position.z);
                    moveState += 1;
                }
            }
            else if (moveState == 3)
            {
                Vector3 targetPos = targetB.transform.position;
                // Spins the opposite way to state 2 while heading to targetB.
                spinningSphere.Rotate(Vector3.forward, Time.deltaTime * -spinSpeed);
                transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * attackSpeed);

                // The loop volume climbs back at the same 0.75 per second.
                loopSrc.volume += Time.deltaTime * 0.75f;

                if (Vector3.Distance(transform.position, targetPos) <= 0.1f)
                {
                    // Reaching targetB without any contact also starts the return.
                    moveState += 1;
                }
            }
            else if (moveState == 4)
            {
                spinningSphere.Rotate(Vector3.forward, Time.deltaTime * -spinSpeed);
                transform.position = Vector3.MoveTowards(transform.position, startPos, Time.deltaTime * attackSpeed);
                if (Vector3.Distance(transform.position, startPos) <= 0.1f)
                {
                    // Snaps exactly to startPos, so the next Begin records the same start.
                    transform.position = startPos;
                    GetComponent<SpriteRenderer>().enabled = true;
                    spinningSphere.GetComponent<SpriteRenderer>().enabled = false;
                    performing = false;
                    loopSrc.Stop();
                    initiator.EndMove();

                }
            }
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // Any friendly actor touched takes damage, not just the two targets, and there is no
        // once-only guard, so each new contact damages again.
        if (other.gameObject.GetComponent<FriendlyEncounterActor>() != null)
        {
            initiator.PlaySound(impactSound);
            initiator.PerformDamage(false, other.gameObject.GetComponent<FriendlyEncounterActor>());
            Burst();
            // A contact while heading to targetB cuts that leg short and starts the return.
            if (moveState == 3)
            {
                moveState += 1;
            }
        }
    }

    private void Burst()
    {
        GameObject particles = Object.Instantiate(myParticles);
        // Particles go to targetA's center during state 2 and to targetB's center otherwise,
        // whichever actor was actually hit.
        if (moveState == 2)
        {
            particles.transform.position = targetA.transform.position + (targetA.transform.up * targetA.centerHeight);
        }
        else
        {
            particles.transform.position = targetB.transform.position + (targetB.transform.up * targetB.centerHeight);
        }
        Destroy(particles, 0.5f);
    }
}
