/*
 * Runs the Taste Me move: BeginMove pans the battle camera up and focuses on the current target,
 * and LaunchTasteMeProjectile spawns a GluggyProjectile linked back to this move. The projectile
 * calls EndTasteMe on impact, which stops the pan and starts the end countdown. Update then calls
 * EndMove once endTimer has run out and the narrator flag is clear, so the move can stay open past
 * the timer.
 */
using UnityEngine;

public class Move_Gluggy_TasteMe : EnemyEncounterMove {    

    //Our target actor
    EnemyEncounterActor target;

    bool waitingForEnd;

    float endTimer = 0.75f;

    [SerializeField]
    GameObject projectilePrefab;
    [SerializeField]
    Transform projectileSpawnSrc;

    [SerializeField]
    GameObject burstPrefab;

    [Header("Taste Me Sounds")]
    [SerializeField]
    AudioClip readySound;
    [SerializeField]
    AudioClip launchSound;

    public override void BeginMove() {

        EncounterController.currentEncounter.battleCam.panningUp = true;

        Focus(currentFriendlyTarget);

        base.BeginMove();

    }

    void Update() {

        if (waitingForEnd) {
            endTimer -= Time.deltaTime;
            if(endTimer <= 0) {
                if(!EncounterController.narratorReading) {
                    waitingForEnd = false;

                    EndMove();
                }
            }
        }

        UpdateMove();
    }

    void LaunchTasteMeProjectile() {

        PlaySound(launchSound);

        // The projectile starts at the spawn transform's origin with zero local rotation, and it
        // must be initiated before its own Update reads its target.
        GameObject projectile = Instantiate(projectilePrefab, projectileSpawnSrc) as GameObject;
        projectile.transform.localPosition = Vector3.zero;
        projectile.transform.localEulerAngles = Vector3.zero;

        projectile.GetComponent<GluggyProjectile>().Initiate(currentFriendlyTarget, this);

        //Copy the comp
        if (!ThemBattleController.isFinalFight) {
            // Outside the final fight, the projectile gets an interpolater that copies from this
            // actor's own interpolater.
            CharacterSpriteInterpolater copyComp = projectile.AddComponent<CharacterSpriteInterpolater>();
            copyComp.copyFrom = GetComponent<CharacterSpriteInterpolater>();
        }


    }

    public void EndTasteMe() {
        EncounterController.currentEncounter.battleCam.panningUp = false;
        waitingForEnd = true;
    }

    void PlayReadyTasteSound() {
        PlaySound(readySound);
    }

}
