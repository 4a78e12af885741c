using System.Collections.Generic;
using UnityEngine;

public class Move_Bean_BeanMash : FriendlyEncounterMove

{
    //Component references.
    [SerializeField]
    private GameObject beanParticles;
    [SerializeField]
    private GameObject beanProjectilePrefab;

    //Mash variables.
    private const float mashTime = 5.0f;
    //We use this to animate the beans in and out.
    private bool moveStarting;
    private bool moveEnding;
    //We set this in begin move to initially set the particles.
    private Vector3 beanParticlesTargetPos;

    //Tracks how many projectiles have been thrown.
    //Helps us determine when the projectiles should stop.
    private int mashCount;

    //Audio references.
    [Header("Bean Mash Sounds")]
    [SerializeField]
    private AudioSource beanRumbleSrc;
    [SerializeField]
    private AudioClip[] randomThrowSounds;
    [SerializeField]
    private AudioClip impactSound;


    /// <summary>
    /// Starts the move chosen by the player.
    /// </summary>
    public override void BeginMove()
    {
        Focus(GetComponent<FriendlyEncounterActor>());


        Vector3 posOffSet = new Vector3(-5.5f, 0.3f, -1.1f);
        beanParticlesTargetPos = EncounterController.currentEncounter.transform.position + posOffSet;
        // Particles start 5 units left of their target and slide in at 7.5 units/s, taking about
        // 0.67 s.
        beanParticles.transform.position = beanParticlesTargetPos - new Vector3(5.0f, 0.0f, 0.0f);
        beanParticles.gameObject.SetActive(true);

        //Initiates idle animation for friendly.
        GetComponent<Animator>().SetTrigger(introAnimationTrigger);

        moveStarting = true;
        EncounterController.currentEncounter.battleCam.InitiateTimedShake(0.075f, 5.0f);
        mashCount = 0;

        // Rumble starts silent and fades in with the slide.
        beanRumbleSrc.volume = 0.0f;
        beanRumbleSrc.Play();
    }

    private void Update()
    {
        //Enables and moves the beans into view starting the attack.
        if (moveStarting)
        {
            if (beanParticles.transform.position.x < beanParticlesTargetPos.x)
            {

                if(beanRumbleSrc.volume < 1.0f)
                {
                    // Rises by DefaultTapTime per second, and is snapped to exactly 1 once the
                    // slide ends.
                    beanRumbleSrc.volume += Time.deltaTime * DefaultTapTime;
                }

                beanParticles.transform.Translate(Vector3.right * Time.deltaTime * 7.5f);
            }
            else
            {
                beanRumbleSrc.volume = 1.0f;
                //Initiates the mash process. Ends the attack after 5 seconds by default.
                InitiateButtonMash((KeyCode)Random.Range((int)KeyCode.A, (int)KeyCode.Z + 1), 5.0f);
                // Snap to the target, since the last Translate can overshoot it.
                beanParticles.transform.position = beanParticlesTargetPos;
                moveStarting = false;
            }
        }

        //Ends the move once enough projectiles have been thrown.
        if(mashCount > 30)
        {
            // The check is > 30, so the exit starts after the 31st throw. Resetting the count
            // makes it fire once.
            mashCount = 0;
            moveEnding = true;
            // Hides the mash prompt while the beans leave.
            buttonBox.gameObject.SetActive(false);
        }


        //Animates the stopBean's out of view.
        if (moveEnding)
        {
            if (beanParticles.transform.position.x > beanParticlesTargetPos.x - 5.0f)
            {
                beanParticles.transform.Translate(-Vector3.right * Time.deltaTime * 7.5f);

                if (beanRumbleSrc.volume > 0.0f)
                {
                    beanRumbleSrc.volume -= Time.deltaTime * DefaultTapTime;
                }
            }
            else
            {
                beanRumbleSrc.volume = 0.0f;
                beanParticles.gameObject.SetActive(false);
                moveEnding = false;
                performingMove = false;

                base.EndMove();
            }
        }

        

        UpdateMove();
    }

    /// <summary>
    /// Ends the current move...
    /// </summary>
    public override void EndMove()
    {
        // Only flags the exit. Update slides the beans out and then calls base.EndMove, so every
        // end goes through the exit animation.
        moveEnding = true;
    }

    public override void PrepareMove()
    {
        //Use core logic to target actor.
        EncounterController.currentEncounter.battleCam.TargetActor(movePosition, currentEnemyTarget);

        // Clears the intro trigger set in BeginMove so it can't fire later. base.PrepareMove isn't
        // called, so targeting and preparingMove are set here instead.
        GetComponent<Animator>().ResetTrigger(introAnimationTrigger);
        preparingMove = true;
    }



    protected override void Succeed()
    {
        // Integer Random.Range gives a whole Y offset from -3 to 2.
        GameObject proj = Instantiate(beanProjectilePrefab, beanParticles.transform.position + new Vector3(0f, Random.Range(-3, 3), 0f), Quaternion.identity);
        List<EnemyEncounterActor> targets = new List<EnemyEncounterActor>();

        // Empty (null) slots in the front and back rows are skipped.
        foreach (EnemyEncounterActor enemy in EncounterController.currentEncounter.enemyTeamFront)
        {
            if (enemy != null)
            {
                targets.Add(enemy);
            }
        }
        foreach (EnemyEncounterActor enemy in EncounterController.currentEncounter.enemyTeamBack)
        {
            if (enemy != null)
            {
                targets.Add(enemy);
            }
        }


        mashCount++;
        PlaySound(randomThrowSounds[Random.Range(0, randomThrowSounds.Length)]);
        // Each throw picks any listed enemy at random, so the same one can be hit several times.
        proj.GetComponent<BabyBeanProjectile>().Launch(this, targets[Random.Range(0, targets.Count)], 40.0f, 300.0f, impactSound);
    }
}
