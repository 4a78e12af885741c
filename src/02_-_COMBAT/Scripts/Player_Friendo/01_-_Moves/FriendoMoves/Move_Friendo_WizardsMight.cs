/*
 * Runs an orb volley: BeginMove starts a float-up after a 0.5 s delay, and Update spawns orbCount
 * orbs under orbParent after 1.5 s. launchTimer fires the first launch once launchDelayTime plus
 * that spawn delay has passed. Each orb detaches from orbParent when launched and calls LaunchNext
 * on burst or dissolve, so the chain walks through the children until none remain; then the actor
 * drifts down and the move ends. While floating, the actor bobs and a shuffle sound repeats every
 * 0.25 s. Each burst orb flashes a white overlay and counts a hit.
 */
using UnityEngine;

public class Move_Friendo_WizardsMight : FriendlyEncounterMove
{
    private float levitationDelay = 1f;
    [Header("Levitation Settings")]
    [SerializeField] private float levitationSpeed;
    [SerializeField] private float levitationHeight;
    private Vector3 startPos;
    private Vector3 prevPos;
    private bool beginningLevitation;
    private float levitateTime;
    private bool levitating;
    private bool deLevitating;

    [SerializeField] private ParticleSystem levitationParticles;

    [Header("Orb Settings")]
    [SerializeField] private GameObject orbPrefab;
    [SerializeField] private Transform orbParent;
    [SerializeField] private int orbCount = 6;
    [SerializeField] private float launchDelayTime = 1.25f;
    private float launchTimer;
    private float spawnOrbDelay = 1.5f;
    private float shuffleTimer = 0.25f;

    [SerializeField] private SpriteRenderer whiteOverlay;
    private bool whiteChanging;
    /// <summary>
    /// Counts burst orbs in this use; reset in BeginMove.
    /// </summary>
    private int hitCount;

    [Header("Friendship Flurry Sounds")]
    [SerializeField] private AudioClip floatUpSound;
    [SerializeField] private AudioClip floatDownSound;
    [SerializeField] private AudioSource shuffleSrc;
    [SerializeField] private AudioClip shuffleSnd;

    public void ChangeWhite()
    {
        whiteChanging = true;
        hitCount++;

        // Reached only when the number of hits equals orbCount, for example all six orbs with the
        // default setting.
        if(hitCount >= orbCount)
        {
            currentEnemyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Existential_Crisis, 0, false);
        }
    }

    public override void BeginMove()
    {
        levitating = true;
        beginningLevitation = true;
        levitateTime = 0f;
        startPos = transform.localPosition;

        GetComponent<Animator>().SetTrigger("move_wizards might_intro");

        levitationDelay = 0.5f;

        levitationParticles.Play();

        spawnOrbDelay = 1.5f;
        // With the defaults, 1.25 + 1.5 puts the first automatic launch 2.75 s after the move
        // starts, which is 1.25 s after the orbs appear.
        launchTimer = launchDelayTime + spawnOrbDelay;
        // This is the absolute local height of the ascent target, not an offset from startPos.
        levitationHeight = 0.5f;

        hitCount = 0;

        PlaySound(floatUpSound);
    }

    private void Update()
    {
        if (whiteChanging)
        {
            whiteOverlay.color += new Color(0, 0, 0, Time.deltaTime * 2.5f);
            // Rising at 2.5 per second, the flash reaches 0.25 alpha in 0.1 s, then fades at the
            // same rate.
            if (whiteOverlay.color.a >= 0.25f)
            {
                whiteChanging = false;
            }

        }
        else
        {
            if (whiteOverlay.color.a > 0f)
            {
                whiteOverlay.color -= new Color(0, 0, 0, Time.deltaTime * 2.5f);
            }
        }

        if (levitating)
        {
            if (levitationDelay <= 0f)
                Levitate();
            else
                levitationDelay -= Time.deltaTime;

            if (spawnOrbDelay > 0f)
            {
                spawnOrbDelay -= Time.deltaTime;

                if (spawnOrbDelay <= 0f)
                    SpawnOrbs();
            }

            if(orbParent.childCount > 0)
            {
                shuffleTimer -= Time.deltaTime;

                if(shuffleTimer <= 0f)
                {
                    shuffleTimer = 0.25f;
                    PlaySound(shuffleSnd);
                }
            }

            launchTimer -= Time.deltaTime;
            if(launchTimer <= 0f)
            {
                // 999 parks the timer, so later launches come only from orbs calling LaunchNext or
                // from SendNext.
                launchTimer = 999f;
                LaunchNext();
            }
        }

        if (deLevitating)
        {
            DeLevitate();
        }

        UpdateMove();
    }
    
    public void SendNext()
    {
        launchTimer = 999f;
        LaunchNext();
    }

    public void LaunchNext()
    {
        if (orbParent.childCount > 0)
        {
            // Launch unparents the orb, so the next call's GetChild(0) finds the following one.
            orbParent.transform.GetChild(0).GetComponent<WizardMightOrb>().Launch(this, currentEnemyTarget);
        }
        else
        {
            PlaySound(floatDownSound);

            // With no orbs left, the actor stops bobbing and descends to local y 0.
            levitating = false;
            deLevitating = true;
            levitateTime = 0f;
            levitationHeight = 0f;
        }
    }

    private void SpawnOrbs()
    {
        PlaySound(shuffleSnd);

        for (int i = 0; i < orbCount; i++)
        {
            GameObject orb = Instantiate(orbPrefab, orbParent);
            orb.transform.localPosition = new Vector3(-0.08f, 0.47f, 0.04f);
            orb.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            orb.GetComponent<WizardMightOrb>().initiator = this;
        }
    }

    private void DeLevitate()
    {
        // startPos holds the peak once the ascent has finished, so the descent runs from there; x
        // and z follow the current position.
        Vector3 targetPos = new Vector3(transform.localPosition.x, levitationHeight, transform.localPosition.z);
        transform.localPosition = Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0f, 1f, levitateTime));
        // levitateTime advances at levitationSpeed per second, so each leg takes 1 /
        // levitationSpeed seconds.
        levitateTime += Time.deltaTime * levitationSpeed;

        if (levitateTime >= 1f)
        {
            deLevitating = false;
            EndWizardsMight();
        }
    }

    private void Levitate()
    {
        if (beginningLevitation)
        {
            Vector3 targetPos = new Vector3(transform.localPosition.x, levitationHeight, transform.localPosition.z);
            transform.localPosition = Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0f, 1f, levitateTime));
            levitateTime += Time.deltaTime * levitationSpeed;

            if (levitateTime >= 1f)
            {
                prevPos = transform.localPosition;
                startPos = transform.localPosition;
                levitateTime = 0f;
                // Bob pattern: from a peak at y 0.5, the first leg drops to 0.25, then targets
                // alternate 0.15 above and below the peak (0.65, 0.35, 0.65 and so on).
                levitationHeight = startPos.y - 0.25f;
                beginningLevitation = false;
            }
        }
        else
        {
            Vector3 targetPos = new Vector3(transform.localPosition.x, levitationHeight, transform.localPosition.z);
            transform.localPosition = Vector3.Lerp(prevPos, targetPos, Mathf.SmoothStep(0f, 1f, levitateTime));
            levitateTime += Time.deltaTime * levitationSpeed;

            if (levitateTime >= 1f)
            {
                prevPos = transform.localPosition;
                levitateTime = 0f;

                if (levitationHeight > startPos.y)
                {
                    levitationHeight = startPos.y - 0.15f;
                }
                else
                {
                    levitationHeight = startPos.y + 0.15f;
                }

            }
        }
    }

    public void PlayShuffle()
    {
        // Skips the clip while one is still playing on this source.
        if (!shuffleSrc.isPlaying)
        {
            shuffleSrc.PlayOneShot(shuffleSnd);
        }
    }

    private void EndWizardsMight()
    {
        levitationParticles.Stop();
        EndMove();
    }
}
