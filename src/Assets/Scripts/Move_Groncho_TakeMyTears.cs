/*
 * Fires three tears at random intervals. BeginMove activates the emitter, lets it emit and starts
 * a random 1.5–3 second timer; each time the timer runs out, Update sets the fire trigger and
 * rolls a new delay. LaunchTear spawns and launches one TearProjectile per call and counts them.
 * After the third, firing stops, emission is switched off and EndMove runs 1.5 seconds later.
 */
using UnityEngine;

public class Move_Groncho_TakeMyTears : EnemyEncounterMove {

    [SerializeField]
    GameObject tearEmitter;
    [SerializeField]
    GameObject tearProjectilePrefab;

    //Time until projectile launch
    float launchTimer;
    bool canLaunch;
    int launchCount;

    bool waitingToEnd;

    float endTimer = 1.5f;

    [Header("Take my Tears Sounds")]
    [SerializeField]
    AudioClip launchSound;
    [SerializeField]
    AudioClip impactSound;

    public override void BeginMove() {

        tearEmitter.SetActive(true);

        canLaunch = true;
        launchCount = 0;

        ResetLaunchTimer();

        endTimer = 1.5f;

        tearEmitter.GetComponent<TearEmitter>().CanEmit = true;

        base.BeginMove();
    }

    void Update() {

        // canLaunch stays true until LaunchTear has run three times, so fire triggers keep coming
        // at random intervals until then.
        if(canLaunch) {

            launchTimer -= Time.deltaTime;

            if(launchTimer <= 0) {

                GetComponent<Animator>().SetTrigger("move_take my tears_fire");

                ResetLaunchTimer();

            }

        }

        if(waitingToEnd) {

            tearEmitter.GetComponent<TearEmitter>().CanEmit = false;

            endTimer -= Time.deltaTime;

            if(endTimer <= 0) {
                waitingToEnd = false;
                EndMove();
            }

        }

        UpdateMove();
    }

    void LaunchTear() {
        // Tears spawn 0.2 units above the emitter with a fixed rotation, whatever the emitter's
        // orientation.
        GameObject tear = Instantiate(tearProjectilePrefab, tearEmitter.transform.position + new Vector3(0, 0.2f), Quaternion.Euler(30, 0, -90)) as GameObject;
        if (ThemBattleController.isFinalFight) {
            tear.GetComponent<CharacterSpriteInterpolater>().enabled = false;
        }

        else if(tear.GetComponent<CharacterSpriteInterpolater>() != null){
            
            // The tear starts at this actor's current interpolation and its sprite is refreshed at
            // once; in the final fight the interpolater is disabled instead.
            tear.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(0);
            tear.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
            tear.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();

        }

        PlaySound(launchSound);

        tear.GetComponent<TearProjectile>().Launch(this, 5.75f, impactSound);

        launchCount++;

        if(launchCount >= 3) {

            canLaunch = false;

            waitingToEnd = true;
        }

    }

    void ResetLaunchTimer() {
        // Both bounds are floats here, so the delay can be any value from 1.5 to 3 seconds.
        launchTimer = Random.Range(1.5f, 3);
    }

}
