/*
 * Makes the actor run at its current target and kick. When canTease is set and the target is named
 * "friendo", half the time it first stops in front of the target, backs off, and only then comes
 * in for the kick. BeginMove sets targetPos and decides whether to tease. Update moves toward
 * targetPos and fires introAnimationTrigger on arrival, ImSorryAttack stops the run and calls
 * AttemptAttack, Succeed deals damage and plays the success trigger, and ImSorryEnd calls EndMove.
 */
using UnityEngine;
using System.Collections.Generic;

public class Move_Groncho_ImSoSorry : EnemyEncounterMove {
    
    bool running;
    
    bool succeeeded;

    Vector3 targetPos;
    
    [SerializeField]float moveSpeed = 4f;

    [SerializeField]
    bool canTease;
    bool teasing;
    int teaseState;

    [SerializeField]
    List<NPCMessage> sorryMessage;

    [SerializeField]
    AudioClip hitSound;

    /// <summary>
    /// Rounds to one decimal place, for example 2.46 → 24.6 → 25 → 2.5.
    /// </summary>
    float rounded(float num) {
        return Mathf.Round(num * 10) / 10;
    }

    //Begin the move
    public override void BeginMove() {

        moveDelayTime = 0;
        moveDelay = 0;
        
        running = true;

        moveDelay = 0;

        // The trigger name comes from the object's lowercased name, so renaming the object changes
        // which trigger is reset.
        GetComponent<Animator>().ResetTrigger(this.gameObject.name.ToLower() + "_idlel");

        // The default stop point is 0.75 units right of the target, level with the actor and in
        // the target's z row.
        targetPos = new Vector3(currentFriendlyTarget.transform.position.x + 0.75f, this.transform.position.y, currentFriendlyTarget.transform.position.z);

        teaseState = 0;

        if (canTease && currentFriendlyTarget.gameObject.name.ToLower() == "friendo") {

            teasing = false;
            // The integer Range excludes its upper bound, so the result is 0 or 1 and teasing
            // happens half the time.
            if(Random.Range(0, 2) == 0) {
                teasing = true;
                // When teasing, the first stop is 2.75–4 units right of the target instead.
                targetPos = new Vector3(currentFriendlyTarget.transform.position.x + Random.Range(2.75f, 4f), this.transform.position.y, currentFriendlyTarget.transform.position.z);
            }
        }
        

    }

	//Constantly update this for Groncho because he runs right at the target
	protected override Vector3 GetCustomPosition()
	{
		return this.transform.position;
	}

    void ImSorryAttack() {

        running = false;

        teasing = false;

        PlaySound(hitSound);

        AttemptAttack();

    }

    void ImSorryEnd() {
        EndMove();
    }

    public override void Succeed() {

        PerformDamage(true);

        GetComponent<Animator>().SetTrigger(succeedAnimationTrigger);

    }

    void Update() {

        // Cleared every frame as well as in BeginMove, so the move never waits on a delay.
        moveDelayTime = 0;
        moveDelay = 0;

        //Behind them
        if(!teasing) {
            if (running) {

                print("RUNNING");

                print("Current position x: " + this.transform.position.x + " | Target position x: " + targetPos.x);

                //Reach our target position
                if (this.transform.position.x <= targetPos.x) {

                    print("READY TO KICK!");

                    //Reset idle
                    GetComponent<Animator>().ResetTrigger("groncho_idlel");
                    GetComponent<Animator>().ResetTrigger("groncho_walkr");
                    GetComponent<Animator>().ResetTrigger("groncho_walkl");

                    print("ATTEMPTING TO RUN KICK ANIMATION!");

                    //Trigger it
                    GetComponent<Animator>().SetTrigger(introAnimationTrigger);

                }

                //Move forward
                else {

                    GetComponent<Animator>().SetTrigger("groncho_walkl");

                    transform.position = Vector3.MoveTowards(this.transform.position, targetPos - (transform.right * 1.75f), moveSpeed * Time.deltaTime);

                }

            }
        }

        //In Front of them
        else {
            
            if (running) {
                print("RUNNING");
                if (teaseState == 0 || teaseState == 2) {

                    if (this.transform.position.x <= targetPos.x) {

                        // Tease sequence with the target at 0 and a tease point of 3: state 0
                        // stops at 3 and moves the goal to 4; state 1 backs up to 4 and resets the
                        // goal to 0.75; state 2 approaches and kicks; state 3 matches no branch,
                        // so the actor stops moving.
                        if (teaseState == 0)
                            targetPos = targetPos + (Vector3.right * 1f);
                        else {
                            //Reset idle
                            GetComponent<Animator>().ResetTrigger("groncho_idlel");
                            GetComponent<Animator>().ResetTrigger("groncho_walkr");
                            GetComponent<Animator>().ResetTrigger("groncho_walkl");

                            //Trigger it
                            GetComponent<Animator>().SetTrigger(introAnimationTrigger);
                        }

                        teaseState++;

                    }

                    //Move forward
                    else {

                        GetComponent<Animator>().SetTrigger("groncho_walkl");

                        transform.position = Vector3.MoveTowards(this.transform.position, targetPos, moveSpeed * Time.deltaTime);

                    }
                }
                else if(teaseState == 1) {

                    // In state 1 the actor moves right, so arrival means x at or past the goal.
                    if (this.transform.position.x >= targetPos.x) {

                        targetPos = new Vector3(currentFriendlyTarget.transform.position.x + 0.75f, this.transform.position.y, currentFriendlyTarget.transform.position.z);

                        teaseState++;

                    }

                    //Move back
                    else {

                        GetComponent<Animator>().ResetTrigger("groncho_walkl");
                        GetComponent<Animator>().SetTrigger("groncho_walkr");

                        transform.position = Vector3.MoveTowards(this.transform.position, targetPos, moveSpeed * Time.deltaTime);

                    }

                }

            }

        }

        if(succeeeded && !GetComponent<NPC>().initiated) {
            succeeeded = false;
            EndMove();
        }

        UpdateMove();
    }
    
}
