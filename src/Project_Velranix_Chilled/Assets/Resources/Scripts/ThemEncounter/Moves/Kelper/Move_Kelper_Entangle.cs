/*
 * Runs an enemy move that darkens the scene, charges, and then whips one friendly target.
 * BeginMove raises the attacker, its arm, the target and the target's block button to sorting
 * order 2 and starts charging. Update fades the darkness overlay to 0.75 alpha, counts down a
 * random 1.5 to 3 second charge, then hands the strike to the whip controller. That controller
 * calls EndMove, which restores sorting order 0 and starts the fade back out.
 */
using UnityEngine;

public class Move_Kelper_Entangle : EnemyEncounterMove
{
    [SerializeField]
    GameObject kelperArm;

    [SerializeField]
    KelperWhipController whipController;

    bool charging;
    float chargeTimer;

    [SerializeField]
    SpriteRenderer darkness;

    bool moveEnded;

    [Header("Entangle Sounds")]
    [SerializeField] AudioClip readySound;

    public Move_Kelper_Entangle() { }

    public override void BeginMove()
    {
        // These five renderers are set to 2 here and back to 0 in EndMove, so both lists must name
        // the same objects.
        GetComponent<SpriteRenderer>().sortingOrder = 2;
        kelperArm.GetComponent<SpriteRenderer>().sortingOrder = 2;
        currentFriendlyTarget.GetComponent<SpriteRenderer>().sortingOrder = 2;
        currentFriendlyTarget.GetBlockButton().GetComponent<SpriteRenderer>().sortingOrder = 2;
        currentFriendlyTarget.GetBlockButton().transform.GetChild(0).GetComponent<Renderer>().sortingOrder = 2;

        chargeTimer = Random.Range(1.5f, 3f);
        moveEnded = false;

        PlaySound(readySound);

        kelperArm.GetComponent<Animator>().SetTrigger("begin_charge");
        charging = true;
    }

    void Update()
    {
        if (charging)
        {
            if (darkness.color.a < 0.75f)
            {
                // At 2.25 alpha per second, fading from clear to 0.75 takes about a third of a
                // second; the charge countdown only starts once that level is reached.
                darkness.color += new Color(0, 0, 0, 2.25f * Time.deltaTime);
            }
            else
            {
                // Setting the full color also resets the overlay's RGB channels to white, not just
                // its alpha.
                darkness.color = new Color(1, 1, 1, 0.75f);
                chargeTimer -= Time.deltaTime;
                if (chargeTimer <= 0)
                {
                    charging = false;
                    BeginWhipping();
                }
            }
        }

        // moveEnded is cleared only in BeginMove, so the fade-out runs on after the move ends
        // until alpha reaches 0.
        if (moveEnded)
        {
            if (darkness.color.a > 0)
            {
                darkness.color -= new Color(0, 0, 0, 2.25f * Time.deltaTime);
            }
        }

        UpdateMove();
    }

    public override void EndMove() 
    {
        moveEnded = true;
        GetComponent<SpriteRenderer>().sortingOrder = 0;
        kelperArm.GetComponent<SpriteRenderer>().sortingOrder = 0;
        currentFriendlyTarget.GetComponent<SpriteRenderer>().sortingOrder = 0;
        currentFriendlyTarget.GetBlockButton().GetComponent<SpriteRenderer>().sortingOrder = 0;
        currentFriendlyTarget.GetBlockButton().transform.GetChild(0).GetComponent<Renderer>().sortingOrder = 0;
        base.EndMove(); 
    }

    private void BeginWhipping()
    {
        kelperArm.GetComponent<Animator>().SetTrigger("whip");
        // This move is passed as the source, so the whip's timeout calls this class's EndMove
        // override.
        whipController.SetupWhip(this, currentFriendlyTarget);
    }
}
