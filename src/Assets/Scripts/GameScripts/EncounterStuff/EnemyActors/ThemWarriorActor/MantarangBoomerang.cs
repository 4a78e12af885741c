/*
 * Flies the warrior's boomerang through a fixed sequence counted by motionState. In state 0 it
 * heads to memberA's center, and in state 1 it carries on 10 units past. In state 2 it reappears
 * beside memberB and flies at it at the return speed, and in state 3 it flies back to the start
 * point. The next arrival plays the catch sound, reports success and destroys it. Volume fades
 * during state 1 and rises from state 2 on.
 */
using UnityEngine;

public class MantarangBoomerang : MonoBehaviour
{
    [SerializeField]
    private float spinSpeed;
    [SerializeField]
    private float tossSpeed;

    [SerializeField]
    private float returnTossSpeed;

    private Vector3 currentTarget;
    private FriendlyEncounterActor memberA;
    private FriendlyEncounterActor memberB;
    private Vector3 startPos;
    private Move_MWarrior_BoomToss initiator;

    private int motionState;
    private float targetDamage;

    private bool initiated;

    [SerializeField]
    private AudioClip impactSound;

    /// <summary>
    /// Set after a hit and cleared when state 2 begins, so each pass damages at most once even if
    /// contact lasts several frames.
    /// </summary>
    private bool hit;

    public void Initiate(Move_MWarrior_BoomToss initiator, FriendlyEncounterActor memberA, FriendlyEncounterActor memberB,
        float targetDamage = 15f)
    {
        this.memberA = memberA;
        motionState = 0;
        this.memberB = memberB;
        startPos = initiator.transform.position + (initiator.transform.up * 1.25f);
        currentTarget = memberA.transform.position + (memberA.transform.up * memberA.centerHeight);
        this.initiator = initiator;
        initiated = true;
        hit = false;
        if (ThemBattleController.isFinalFight)
        {
            GetComponent<AudioSource>().enabled = false;
        }
    }

    private void Update()
    {
        transform.Rotate(Vector3.forward * Time.deltaTime * spinSpeed);
        if(initiated)
        {
            if(motionState == 1)
            {
                GetComponent<AudioSource>().volume -= Time.deltaTime * .75f;
            }
            if(motionState >= 2)
            {
                GetComponent<AudioSource>().volume += Time.deltaTime * .75f;
            }
            transform.position = Vector3.MoveTowards(transform.position, currentTarget, Time.deltaTime * tossSpeed);
            if(Vector3.Distance(transform.position, currentTarget) < 0.1f)
            {
                motionState += 1;
                if(motionState == 1)
                {
                    // Continues along the line from the start point toward memberA's position, so
                    // the boomerang flies past and away.
                    currentTarget = transform.position + ((memberA.transform.position - startPos).normalized * 10f);
                }
                else if (motionState == 2)
                {
                    initiator.Focus(memberB);
                    hit = false;
                    // Teleports to memberB's center offset 10 units against its right axis, so the
                    // boomerang flies in from that side.
                    transform.position = memberB.transform.position + (memberB.transform.up * memberB.centerHeight);
                    transform.position -= (memberB.transform.right * 10f);
                    currentTarget = (memberB.transform.position + (memberB.transform.up * memberB.centerHeight));
                    tossSpeed = returnTossSpeed;
                }
                else if(motionState == 3)
                {
                    currentTarget = startPos;
                }
                else
                {
                    initiator.PlayCatchSound();
                    initiator.Succeed();
                    Destroy(gameObject);
                }
            }
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // memberA can only be hit in state 0 and memberB only in state 2.
        if((motionState == 0 && other.gameObject.GetComponent<FriendlyEncounterActor>() == memberA)
                || (motionState == 2 && other.gameObject.GetComponent<FriendlyEncounterActor>() == memberB))
        {
            if(!hit)
            {
                initiator.PlaySound(impactSound);

                // A perfect block jumps to state 2 at speed 12 without retargeting. The next
                // arrival at memberA's center then advances to state 3, so memberB's pass is
                // skipped and the boomerang heads home. If memberB perfect-blocks in state 2, only
                // the speed changes. PerformDamage is still called after a perfect block.
                if (other.gameObject.GetComponent<FriendlyEncounterActor>().perfectBlocking)
                {
                    motionState = 2;
                    tossSpeed = 12f;
                }
                initiator.PerformDamage(false, other.gameObject.GetComponent<FriendlyEncounterActor>());
                hit = true;
            }
        }
    }
}
