/*
 * Walks the actor left toward its current target with a jittery, hesitating gait, then sets the
 * trip trigger once it is within 2 units of the target's collider. BeginMove resets the timers and
 * computes xTripPos, and Update walks while walkingUp is set. After AttemptTripDamage sets
 * waitingForEnd, Update counts endTimer down and fires the stand trigger once. The hit flag limits
 * AttemptTripDamage to one hit per move, and EndDizzyHate ends the move through EndMove.
 */
using UnityEngine;

public class Move_Gluggy_DizzyHaste : EnemyEncounterMove {

    float endTimer = 2.25f;

    bool walkingUp;
    bool waitingForEnd;

    [SerializeField]
    float walkSpeed;

    [SerializeField]
    float xTripPos;

    [SerializeField]
    Transform tripIndicatorParent;

    float hesitateTimer = 1f;

    [SerializeField]
    GameObject attackIndicator;

    float hesitateX;

    bool hit;

    [Header("Dizzy Haste Sounds")]
    [SerializeField]
    AudioClip fallSound;
    [SerializeField]
    AudioClip impactSound;
    [SerializeField]
    AudioClip standSound;

    public override void BeginMove() {

        hesitateTimer = Random.Range(0.25f, 0.45f);

        hit = false;

        // Replaces the field's 2.25 initializer, so the wait after a trip is 1 second.
        endTimer = 1f;

        walkingUp = true;
        waitingForEnd = false;

        // Trip point is 2 units right of the nearest x on the target's box collider: with the
        // actor at x 10 and the collider spanning x 0–1, the closest x is 1 and xTripPos is 3.
        xTripPos = currentFriendlyTarget.GetComponent<BoxCollider>().bounds.ClosestPoint(this.transform.position).x + 2f;

    }

	//Constantly update this for Gluggy because he is an idiot and doesn't even know he's in the battle half the time
	protected override Vector3 GetCustomPosition()
	{
		return new Vector3(EncounterController.currentEncounter.transform.GetChild(2).GetChild(currentFriendlyTarget.partyMemberOrder).position.x - 1, this.transform.position.y, currentFriendlyTarget.transform.position.z);
	}

    void Update() {

        if(walkingUp) {

            hesitateTimer -= Time.deltaTime;

            //Step back
            if (hesitateTimer < 0f) {
                // After each hesitation the actor backs off to the right at half speed.
                transform.Translate(Vector3.right * Time.deltaTime * walkSpeed / 2);

                // A value of 0 means no step back is in progress; otherwise the step ends half a
                // unit right of where it began.
                if(hesitateX == 0)
                    hesitateX = transform.position.x + 0.5f;
                
                //Reset the timer
                if(transform.position.x >= hesitateX) {
                    hesitateX = 0;
                    // Reaching the step-back point clears it and rolls a new forward-walk time, so
                    // the walk alternates between advancing and half-unit retreats.
                    hesitateTimer = Random.Range(0.25f, 0.45f);
                }
            }
            else {
                // The forward speed is re-rolled every frame within walkSpeed ± 1.5, which makes
                // the walk uneven.
                transform.Translate(Vector3.left * Time.deltaTime * Random.Range(walkSpeed - 1.5f, walkSpeed + 1.5f));
            }

            if (transform.position.x <= xTripPos) {
                walkingUp = false;

                //Try to trip the player
                GetComponent<Animator>().ResetTrigger("gluggy_walkl");
                GetComponent<Animator>().SetTrigger("move_dizzyhaste_trip");
            }
            else {
                GetComponent<Animator>().SetTrigger("gluggy_walkl");
            }
        }

        // The endTimer > 0 check makes the stand sound and trigger fire only on the frame the
        // timer runs out.
        if(waitingForEnd && endTimer > 0) {

            endTimer -= Time.deltaTime;

            if(endTimer <= 0) {
                PlaySound(standSound);
                GetComponent<Animator>().SetTrigger("move_dizzyhaste_stand");
            }

        }

        UpdateMove();
    }

    void EndDizzyHate() {
        EndMove();
    }

    public void AttemptTripDamage() {

        if (hit)
            return;

        hit = true;

        //Stop walking
        walkingUp = false;

        waitingForEnd = true;

        PlaySound(impactSound);

        PerformDamage(false);

    }

    void ShowTripIndicator() {
        GameObject indicator = Instantiate(attackIndicator, tripIndicatorParent) as GameObject;
        indicator.transform.localPosition = Vector3.zero;
    }

    void PlayTripSound() {
        PlaySound(fallSound);
    }

}
