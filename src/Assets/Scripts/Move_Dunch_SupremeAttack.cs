/*
 * Runs a multi-pass charge: the actor sinks, slides horizontally past its targets, rises with a
 * bubble warning before each pass, and hides past a sink point, picking a new target for each
 * pass. BeginMove resets the state, but movement only starts once StartMoving sets moving. Update
 * then either counts down the bubble warning or calls Move, and calls UpdateMove every frame.
 * currentMoveState counts passes 0–2 at speed_1 to speed_3, and state 3 is the return run, which
 * stops at movePositionVector.x with the end trigger. A perfect block reverses direction through
 * ChangeDirection, and NextMoveState places the actor according to the current direction.
 */
using UnityEngine;

public class Move_Dunch_SupremeAttack : EnemyEncounterMove {

    bool moving;

    [SerializeField]
    float speed_1;
    [SerializeField]
    float speed_2;
    [SerializeField]
    float speed_3;

    /// <summary>
    /// Pass index: 0, 1 and 2 pick speed_1, speed_2 and speed_3, and 3 is the return run at
    /// speed_2; only NextMoveState raises it and only BeginMove resets it.
    /// </summary>
    int currentMoveState;

    /// <summary>
    /// Local X at or below which a leftward pass is finished and NextMoveState runs.
    /// </summary>
    [SerializeField]
    float sinkXPosition;
    /// <summary>
    /// Leftward, crossing this local X makes the actor rise; rightward, reaching it sets the
    /// descend trigger, and reaching it plus 5 ends the pass.
    /// </summary>
    [SerializeField]
    float riseXPosition;
	/// <summary>
	/// Local X that leftward passes 1 and 2 restart from.
	/// </summary>
	[SerializeField]
	float startXPosition;

    /// <summary>
    /// Cleared by NextMoveState and set again once the rise point is crossed, so the bubbles or
    /// rise trigger happen once per pass; BeginMove sets it true, so the first pass has no rise
    /// step.
    /// </summary>
    bool risen;

    bool movingLeft = true;

    [SerializeField]
    GameObject dunchBubbleParticles;
    bool showingBubbles;
    float bubbleTimer = 1f;

    /// <summary>
    /// Reset by SpawnBubbles as well as BeginMove, so each pass can deal damage once.
    /// </summary>
    bool hit;

    [Header("Supreme Attack Sounds")]
    [SerializeField]
    AudioClip submergeSound;
    [SerializeField]
    AudioClip bubbleSound;
    [SerializeField]
    AudioClip launchSound;
    [SerializeField]
    AudioClip returnSound;
    [SerializeField]
    AudioClip surfaceSound;
    [SerializeField]
    AudioClip impactSound;

    public override void BeginMove() {

        currentMoveState = 0;

        GetComponent<Animator>().SetTrigger("dunch_supremesmack_intro");

        risen = true;

        movingLeft = true;

        showingBubbles = false;
        bubbleTimer = 1f;

        hit = false;

        PlaySound(submergeSound);

    }

    private void Update() {

        // While the bubble warning counts down, Move is skipped, so the actor holds still for one
        // second; UpdateMove still runs every frame.
        if(showingBubbles) {
            bubbleTimer -= Time.deltaTime;
            if(bubbleTimer <= 0) {
                GetComponent<Animator>().SetTrigger("dunch_supremesmack_rise");
                showingBubbles = false;
                PlaySound(launchSound);
            }
        }

        else if (moving) {
            Move();
        }
        

        UpdateMove();
    }

    void EndSupremeAttack() {
        EndMove();
    }

    void Move() {

        if(movingLeft) {
            MoveLeft();
        }

        else {
            MoveRight();
        }

    }

    void MoveLeft() {
        
        //Move left
        if (currentMoveState == 0)
            transform.Translate(Vector3.left * Time.deltaTime * speed_1);
        else if (currentMoveState == 1)
            transform.Translate(Vector3.left * Time.deltaTime  * speed_2);
        else if (currentMoveState == 2)
            transform.Translate(Vector3.left * Time.deltaTime * speed_3);

        // During the return run the actor keeps moving at speed_2 until its world x reaches
        // movePositionVector.x, then stops and fires the end trigger.
        if (currentMoveState == 3) {
            transform.Translate(Vector3.left * Time.deltaTime * speed_2);
            if (transform.position.x <= movePositionVector.x) {
                GetComponent<Animator>().SetTrigger("dunch_supremesmack_end");
                moving = false;
            }
        }

        //If rising
        if (!risen) {
            if (transform.localPosition.x <= riseXPosition) {
                risen = true;

                if (currentMoveState < 3) {
                    // Passes 0–2 get the bubble warning, which pauses movement; the return run
                    // rises at once.
                    SpawnBubbles();
                }
                else {
                    GetComponent<Animator>().SetTrigger("dunch_supremesmack_rise");
                }

            }
        }

        // Passing the sink point starts the next pass; for passes 1 and 2, NextMoveState moves the
        // actor back to startXPosition, out of this range.
        if (transform.localPosition.x <= sinkXPosition) {
            // The hide trigger is only set while a sprite is showing.
            if (GetComponent<SpriteRenderer>().sprite != null) {
                GetComponent<Animator>().SetTrigger("dunch_supremesmack_hide");
            }

            NextMoveState();
        }

        
    }

    void MoveRight() {

        //Move right
        if (currentMoveState == 0)
            transform.Translate(-Vector3.left * Time.deltaTime * speed_1);
        else if (currentMoveState == 1)
            transform.Translate(-Vector3.left * Time.deltaTime  * speed_2);
        else if (currentMoveState == 2)
            transform.Translate(-Vector3.left * Time.deltaTime * speed_3);

        if(currentMoveState == 3) {
            transform.Translate(-Vector3.left * Time.deltaTime * speed_2);
            if(transform.position.x <= movePositionVector.x) {
                GetComponent<Animator>().SetTrigger("dunch_supremesmack_end");
                moving = false;
            }
        }

        if (!risen) {
            // Rightward, the rise point is 4 world units left of the current target's x instead of
            // riseXPosition.
            if (transform.position.x >= currentFriendlyTarget.gameObject.transform.position.x - 4) {
                risen = true;

                if (currentMoveState < 3) {
                    SpawnBubbles();
                }
                else {
                    GetComponent<Animator>().SetTrigger("dunch_supremesmack_rise");
                }
            }
        }

        if (transform.localPosition.x >= riseXPosition) {
            if (GetComponent<SpriteRenderer>().sprite != null) {
                GetComponent<Animator>().SetTrigger("dunch_supremesmack_descend");
            }

            // The descend trigger fires from riseXPosition on, but the pass ends only 5 local
            // units further along.
            if(transform.localPosition.x >= riseXPosition + 5) {
                NextMoveState();
            }
        }

    }

	//Constantly update this for Dunch because his eerie nature makes it seem as if he exists on an entirely different binary plane than the player
	protected override Vector3 GetCustomPosition()
	{
		//Get the position of the correct place
		return new Vector3(EncounterController.currentEncounter.transform.GetChild(2).GetChild(currentFriendlyTarget.partyMemberOrder).position.x - 1, this.transform.position.y, currentFriendlyTarget.transform.position.z);
	}

    /// <summary>
    /// Starts the warning before a pass: resets hit so the new pass can deal damage, pauses
    /// movement for one second through showingBubbles, and keeps the particle object for two
    /// seconds.
    /// </summary>
    void SpawnBubbles() {

        hit = false;

        PlaySound(bubbleSound);

        showingBubbles = true;
        bubbleTimer = 1f;
        GameObject bubbles = Instantiate(dunchBubbleParticles);
        bubbles.transform.position = this.transform.position;
        Destroy(bubbles.gameObject, 2f);

    }

    void NextMoveState() {

        risen = false;

        // The new pass number is set before SelectTarget and before the placement below, which
        // reads currentFriendlyTarget.
        currentMoveState++;

        //Set the new target to charge toward
        SelectTarget();

        //If heading toward the left
        if (movingLeft) {
            if (currentMoveState < 3) {
                // Leftward passes 1 and 2 restart from startXPosition, then take the new target's
                // world z so the pass runs in line with it.
                transform.localPosition = new Vector3(startXPosition, transform.localPosition.y, transform.localPosition.z);
                transform.position = new Vector3(this.transform.position.x, this.transform.position.y, currentFriendlyTarget.transform.position.z);
            }

            else {
                // The return run starts 5 units right of movePositionVector.x, so the leftward
                // movement in MoveLeft ends exactly at movePositionVector.x.
                PlaySound(returnSound);
                //Put it to the back
                transform.position = new Vector3(movePositionVector.x + 5, transform.localPosition.y, startPositionVector.z);

            }
        }

        //If heading toward the right
        else {
            if (currentMoveState >= 3) {
                PlaySound(returnSound);
                // Turns back to leftward before placing the actor, so the return run uses
                // MoveLeft's state-3 stop.
                ChangeDirection();
                transform.position = new Vector3(movePositionVector.x + 5, transform.localPosition.y, movePositionVector.z);

            }
            //Move to match the rotation of the current target
            else {
                // Rightward passes 1 and 2 start 1.8 units left of the new target, in its z row.
                transform.position = new Vector3(currentFriendlyTarget.gameObject.transform.position.x - 1.8f, this.transform.position.y, currentFriendlyTarget.transform.position.z);
            }
        }



    }

    void OnCollisionEnter(Collision other) {

        if(other.gameObject.GetComponent<FriendlyEncounterActor>() != null) {

            // Only the current pass's target counts; touching any other friendly actor does
            // nothing.
            if (other.gameObject.GetComponent<FriendlyEncounterActor>() == currentFriendlyTarget) {

                if (hit)
                    return;

                hit = true;

                GetComponent<Animator>().ResetTrigger("dunch_supremesmack_descend");

                // A perfect block turns the charge around, but the damage below is still dealt.
                if (other.gameObject.GetComponent<FriendlyEncounterActor>().perfectBlocking) {
                    ChangeDirection();
                }

                PlaySound(impactSound);

                PerformDamage(false);

            }

        }

    }

    /// <summary>
    /// Flips the facing through localScale.x and the movingLeft flag together, and clears any
    /// pending descend trigger so it cannot fire after the turn.
    /// </summary>
    void ChangeDirection() {

        GetComponent<Animator>().ResetTrigger("dunch_supremesmack_descend");

        if (movingLeft) {
            transform.localScale = new Vector3(-1, 1, 1);
            movingLeft = false;
        }
        else {
            transform.localScale = new Vector3(1, 1, 1);
            movingLeft = true;
        }
    }

    /// <summary>
    /// This is the only place moving becomes true; it also forces the leftward direction.
    /// </summary>
    void StartMoving() {
        moving = true;
        movingLeft = true;
    }

    void PlaySurfaceSound() {
        PlaySound(surfaceSound);
    }

}
