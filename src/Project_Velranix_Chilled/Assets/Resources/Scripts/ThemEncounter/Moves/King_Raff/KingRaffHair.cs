/*
 * Drives one dangling hair through a staged attack on a single friendly actor, stepping moveState
 * from 0 to 5 once Setup has run. The hair descends above the target, eases a little higher, waits
 * its assigned attack time, shakes for half a second, then dives at the target's center. When the
 * collision deals damage, it flies up and tells the dangle move it has returned. Sounds play
 * through the initiating move, and only the hair flagged isMiddle plays the crash-exit and appear
 * sounds.
 */
using UnityEngine;

public class KingRaffHair : MonoBehaviour
{
    Move_KingRaff_HairDangle initiator;
    FriendlyEncounterActor targetActor;
    bool ready;

    int moveState;

    [SerializeField]
    float descendSpeed;
    [SerializeField]
    float attackSpeed;
    [SerializeField]
    GameObject crashParticles;

    float attackTimer, prepareAttackTimer;

    Vector3 targetPosition;

    [SerializeField]
    GameObject myHairOrigin;

    [SerializeField]
    bool isMiddle;

    bool hit;

    [Header("Hair Sounds")]
    [SerializeField] AudioClip crashExitSound;
    [SerializeField] AudioClip hairAppearSound;
    [SerializeField] AudioClip hairReadySound;
    [SerializeField] AudioClip hairAttackSound;
    [SerializeField] AudioClip impactSound;

    public KingRaffHair() { }

    /// <summary>
    /// ready gates all of Update, so Setup must run first. Setup also resets moveState and hit,
    /// which lets a hair be reused.
    /// </summary>
    public void Setup(Move_KingRaff_HairDangle src, FriendlyEncounterActor target, float attackTime)
    {
        initiator = src;
        targetActor = target;
        ready = true;
        moveState = 0;

        attackTimer = attackTime;
        prepareAttackTimer = 0.5f;
        hit = false;
        HairCrash();
    }

    void HairCrash()
    {
        if (isMiddle)
        {
            initiator.PlaySound(crashExitSound);
            Invoke("PlayHairAppear", 0.4f);
        }

        Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.15f, false);
        GameObject particles = Instantiate(crashParticles);
        // The particles appear 16.5 units along this hair's up axis and are destroyed after one
        // second.
        particles.transform.position = transform.position + transform.up*16.5f;
        Destroy(particles.gameObject, 1f);
    }

    void PlayHairAppear()
    {
        initiator.PlaySound(hairAppearSound);
    }

    private void Update()
    {
        if (ready)
        {
            if (moveState == 0)
            {
                // State 0 moves at a constant descendSpeed toward a point 16 units plus twice
                // centerHeight above the target. The point is recomputed every frame, so the hair
                // follows the target.
                targetPosition = targetActor.transform.position + targetActor.transform.up * (targetActor.centerHeight * 2 + 16);
                transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * descendSpeed);
                if (Vector3.Distance(transform.position, targetPosition) <= 0.1f)
                {
                    moveState++;
                }
            }
            else if (moveState == 1)
            {
                targetPosition = targetActor.transform.position + targetActor.transform.up * (targetActor.centerHeight * 2 + 16.25f);
                // State 1 aims 0.25 units higher and lerps by a frame-time fraction, which slows
                // as it closes in. From a 0.25 gap, reaching the 0.1 threshold takes about 1.2
                // seconds.
                transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime*0.75f);
                if (Vector3.Distance(transform.position, targetPosition) <= 0.1f)
                {
                    moveState++;
                }
            }
            else if (moveState == 2)
            {
                // State 2 waits the time handed out by the dangle move, 1, 2 or 3 seconds, so the
                // hairs strike one after another.
                attackTimer -= Time.deltaTime;
                if (attackTimer <= 0)
                {
                    initiator.PlaySound(hairReadySound);
                    GetComponent<Animator>().SetTrigger("kingraffhair_shake");
                    myHairOrigin.GetComponent<Animator>().SetTrigger("kingraffhair_shake");
                    moveState++;
                }
            }
            else if (moveState == 3)
            {
                // State 3 holds for the half second set in Setup, between the shake and the dive.
                prepareAttackTimer -= Time.deltaTime;
                if (prepareAttackTimer <= 0)
                {
                    initiator.PlaySound(hairAttackSound);
                    moveState++;
                }
            }
            else if (moveState == 4)
            {
                // State 4 has no arrival check. Only OnCollisionEnter moves it on to state 5.
                targetPosition = targetActor.transform.position + targetActor.transform.up * (targetActor.centerHeight);
                transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * attackSpeed);
            }
            else if (moveState == 5)
            {
                // State 5 climbs to 30 units above the target, then reports back and deactivates.
                targetPosition = targetActor.transform.position + targetActor.transform.up * (30);
                transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * attackSpeed);
                if (Vector3.Distance(transform.position, targetPosition) <= 0.1f)
                {
                    initiator.ReturnHair();
                    gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // hit makes the damage and the state step happen once, even if several contacts occur.
        if (!hit)
        {
            if (other.gameObject.GetComponent<FriendlyEncounterActor>() != null)
            {
                if (other.gameObject.GetComponent<FriendlyEncounterActor>() == targetActor)
                {
                    GetComponent<Animator>().SetTrigger("kingraffhair_wiggle");
                    myHairOrigin.GetComponent<Animator>().SetTrigger("kingraffhair_wiggle");
                    initiator.PlaySound(impactSound);
                    hit = true;
                    initiator.PerformDamage(false, targetActor);
                    // This moves the dive (state 4) into the climb away (state 5).
                    moveState++;
                }
            }
        }
    }
}
