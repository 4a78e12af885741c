/*
 * Runs an enemy's spin-launch attack. Once ShowSpinner swaps the actor's sprite for the spinner,
 * Update waits out a three-second wind-up and then moves the actor toward the friendly target. The
 * first collision deals damage and sets the route: an unblocked hit flies on past the target and
 * re-enters from the right, while a perfect block reverses the spin and heads straight back.
 * Reaching the target position with failed set hides the spinner and ends the move.
 */
using UnityEngine;

public class Move_Blugster_Spinnerachnid : EnemyEncounterMove
{
    [SerializeField] GameObject spinner;

    bool launching = true;

    [SerializeField] float launchSpeed;

    Vector3 targetPos;
    Vector3 moveDir;
    Vector3 startPos;

    bool showingSpinner;
    float spinTimer;

    /// <summary>
    /// Set on the first qualifying collision so the target takes damage only once per launch.
    /// </summary>
    bool hit;
    bool failed;
    bool succeeded;

    // Spinnerachnid Sounds
    [Header("Spinnerachnid Sounds")]
    [SerializeField] AudioClip readySnd;
    [SerializeField] AudioClip launchSnd;
    [SerializeField] AudioClip impactSnd;

    // Plays the timing minigame
    public override void BeginMove()
    {
        // Update and the collision handler use this AudioSource, so it must exist before the move
        // runs.
        if (spinner.GetComponent<AudioSource>() == null)
        {
            spinner.gameObject.AddComponent<AudioSource>();
        }

        PlaySound(readySnd);

        Focus(currentFriendlyTarget);

        base.BeginMove();
    }

    // Show img
    private void ShowSpinner()
    {
        if (showingSpinner)
            return;

        showingSpinner = true;

        startPos = transform.position;
        moveDir = (currentFriendlyTarget.transform.position - transform.position).normalized;
        // Sets a three-second wind-up; Update plays the launch sound on the frame it reaches zero.
        spinTimer = 3;
        hit = false;
        failed = false;
        succeeded = false;
        targetPos = currentFriendlyTarget.transform.position;

        GetComponent<SpriteRenderer>().enabled = false;
        spinner.gameObject.SetActive(true);
    }

    // Also used to return img
    private void HideSpinner()
    {
        GetComponent<SpriteRenderer>().enabled = true;

        spinner.gameObject.SetActive(false);
        spinner.transform.localEulerAngles = Vector3.zero;
        showingSpinner = false;
    }

    void Update()
    {
        if (succeeded)
        {
            // After an unblocked hit the actor has passed the target, so the sound fades at 0.75
            // per second and is silent after about 1.3 seconds.
            if (transform.position.x < currentFriendlyTarget.transform.position.x)
            {
                spinner.GetComponent<AudioSource>().volume -= Time.deltaTime * .75f;
            }
        }

        else
        {            
            if (!ThemBattleController.isFinalFight && spinner.GetComponent<AudioSource>().volume < 1)
            {
                spinner.GetComponent<AudioSource>().volume += Time.deltaTime * .75f;
            }
        }
        if (showingSpinner)
        {
            if (spinTimer <= 0)
            {
                transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * launchSpeed);

                // failed also marks the way home: it is set on a blocked hit or after the
                // wrap-around below, so the next arrival at the start ends the move.
                if (Vector3.Distance(transform.position, targetPos) < 0.1f)
                {
                    if (failed)
                    {
                        HideSpinner();
                        EndMove();
                    }
                    else if (succeeded)
                    {
                        // Jumps ten units right of the start and retargets the start, with failed
                        // set so that arrival finishes the move.
                        transform.position = startPos + new Vector3(10, 0, 0);
                        targetPos = startPos;
                        failed = true;
                        succeeded = false;
                    }
                }
            }
            else
            {
                spinTimer -= Time.deltaTime;
                if (spinTimer <= 0)
                {
                    PlaySound(launchSnd);
                }
            }
        }

        // Update move (animations, sounds)
        UpdateMove();
    }

    // Collision event with the move's target
    private void OnCollisionEnter(Collision other)
    {
        if (!showingSpinner)
            return;

        if (other.gameObject.name == currentFriendlyTarget.name && !hit)
        {
            if (!currentFriendlyTarget.perfectBlocking)
            {
                // Carries on ten units beyond the target along the launch direction instead of
                // stopping on it.
                targetPos = currentFriendlyTarget.transform.position + (moveDir * 10);
                succeeded = true;
            }
            else
            {
                spinner.GetComponent<AudioSource>().Stop();
                // Reverses the spinner at once, because SetSpinSpeed sets both the current and the
                // max speed.
                spinner.GetComponent<BlugsterSpinner>().SetSpinSpeed(-400);
                targetPos = startPos;
                failed = true;
            }

            PlaySound(impactSnd);
            PerformDamage(false);
            UnFocus();

            hit = true;
        }
    }
}
