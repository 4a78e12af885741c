/*
 * Lloyd throws a spinning projectile that hovers beside him while time slows and a letter button
 * appears over each enemy; pressing a letter marks that enemy and queues it as a target. The
 * attack starts when every enemy is marked or the projectile reaches its hover point. Time then
 * speeds back up, and the projectile flies through the queued enemies in the order they were
 * picked, damaging each on collision, before flying back and calling Return. The move and the
 * projectile share one target list, so the projectile removing targets as it passes also empties
 * the move's list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeadGwandmaProjectile : MonoBehaviour
{
    private int moveState = 0;
    private Move_Lloyd_DeadGwandma src;

    /// <summary>
    /// The same list instance the move fills; the front entry is the enemy currently being flown
    /// at.
    /// </summary>
    private List<EnemyEncounterActor> targets;
    private bool attacking;
    private Vector3 startPos, nextTarget;
    /// <summary>
    /// Set on the first collision with the current target so it is damaged once; cleared when
    /// aiming at the next target.
    /// </summary>
    private bool hit;

    // Sounds
    [Header("Dead Gwandma Sounds")]
    [SerializeField] private AudioClip firstPassbySnd;
    [SerializeField] private AudioClip sendonPassbySnd;
    [SerializeField] private AudioClip thirdPassbySnd;
    [SerializeField] private AudioClip impactSnd;

    [SerializeField] private float launchSpeed = 7.5f;

    public void Setup(Move_Lloyd_DeadGwandma src)
    {
        this.src = src;
        // Remembered so the projectile can fly back here once the targets are done.
        startPos = transform.position;
    }

    void Update()
    {
        // Spins clockwise about z, twice as fast while attacking.
        if (!attacking)
            transform.Rotate(Vector3.forward * -750 * Time.deltaTime);
        else
            transform.Rotate(Vector3.forward * -1500 * Time.deltaTime);

        if (attacking)
        {
            if(targets.Count == 0)
            {
                // Runs every frame of the return leg and removes any button that was not pressed.
                src.DisableAllKeys();
                // Attack legs move at 3.25 times launchSpeed, about 24.4 units per second with the
                // default 7.5.
                transform.position = Vector3.MoveTowards(transform.position, startPos, launchSpeed * 3.25f * Time.deltaTime);

                // Return destroys this projectile, which ends the return leg.
                if(Vector3.Distance(transform.position, startPos) <= 0.1f)
                {
                    src.Return();
                }
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, nextTarget, launchSpeed * 3.25f * Time.deltaTime);
                // Within 0.25 of the overshoot point the leg is done and the next enemy in the
                // list becomes the target.
                if (Vector3.Distance(transform.position, nextTarget) <= 0.25f)
                {
                    targets.RemoveAt(0);

                    if (targets.Count > 0)
                    {
                        src.PlaySound(sendonPassbySnd);
                        CalculateNext();
                    }
                    else
                        src.PlaySound(thirdPassbySnd);
                }
            }
        }
        else
        {
            if (src == null)
                return;

            if (moveState == 0)
            {
                // The hover point is 2.5 units to the move owner's right and 2.75 up.
                Vector3 target = src.transform.position + src.transform.right * 2.5f + src.transform.up * 2.75f;
                transform.position = Vector3.MoveTowards(transform.position, target, launchSpeed * Time.deltaTime);
                if (Vector3.Distance(transform.position, target) <= 0.75f)
                {
                    // AttemptAttack calls BeginAttack, which sets attacking, so this branch is
                    // left after one call.
                    src.AttemptAttack();
                }
            }
        }
    }

    public void BeginAttack(List<EnemyEncounterActor> targets)
    {
        this.targets = targets;
        attacking = true;
        // With an empty list the projectile skips aiming and goes straight to the return leg.
        if (targets.Count != 0)
            CalculateNext();
    }

    private void OnCollisionEnter(Collision other)
    {
        if(targets != null)
        {
            // Only contact with the current front target counts; touching another enemy on the way
            // does nothing.
            if (targets.Count > 0 && other.gameObject == targets[0].gameObject)
            {
                if (hit)
                    return;

                src.PlaySound(impactSnd);

                // 15 is passed to RollChance as the chance of an extra Insecure modifier.
                if (src.RollChance(15))
                    targets[0].GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Insecure);
                src.PerformDamage(false, targets[0]);

                hit = true;
            }
        }
    }

    private void CalculateNext()
    {
        hit = false;
        
        // Aims at the enemy's centre, raised from its position by centerHeight along its up axis.
        Vector3 targetPos = targets[0].transform.position + targets[0].transform.up * targets[0].centerHeight;
        Vector3 direction = (targetPos - transform.position).normalized;
        // The destination overshoots by 11.5 units along the same line so the projectile passes
        // through the enemy: at distance 4 it heads for a point 15.5 units away.
        nextTarget = transform.position + direction * (Vector3.Distance(transform.position, targetPos) + 11.5f);
    }
}

public class Move_Lloyd_DeadGwandma : FriendlyEncounterMove
{
    [SerializeField] private Transform gwandmaSpawnParent;
    [SerializeField] private GameObject gwandmaProjectile;
    private GameObject currentGrandma;

    private bool grandmaLaunching;
    private bool launching;

    /// <summary>
    /// Maps each spawned button to its enemy; entries stay after a button is destroyed, so the
    /// buttons are checked against null.
    /// </summary>
    private Dictionary<GameObject, EnemyEncounterActor> buttonTargets;
    [SerializeField] private GameObject buttonPrefab;
    private List<EnemyEncounterActor> targets;
    private bool buttonsReady;

    /// <summary>
    /// Dark backdrop, faded in to half alpha while the move runs and out again afterwards.
    /// </summary>
    [SerializeField] private SpriteRenderer blackBack;

    private bool moveRunning;

    private bool attacking;

    // Sounds
    [Header("Dead Gwandma Sounds")]
    [SerializeField] private AudioClip takeOutGrandmaSnd;
    [SerializeField] private AudioClip putAwayGrandmaSnd;
    [SerializeField] private AudioClip firstPassBy;
    [SerializeField] private AudioClip throwSnd;
    [SerializeField] private AudioClip catchSnd;

    public override void BeginMove()
    {
        buttonsReady = false;

        targets = new List<EnemyEncounterActor>();
        launching = true;

        attacking = false;

        moveRunning = true;

        base.BeginMove();
    }

    private void LaunchGrandma()
    {
        // Spawned under the spawn parent at its local origin, then told which move owns it.
        GameObject grandma = (GameObject)Instantiate(gwandmaProjectile, gwandmaSpawnParent);
        grandma.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1);
        grandma.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(GetComponent<FriendlyEncounterActor>().GetFPRatio());
        grandma.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
        grandma.transform.localPosition = Vector3.zero;
        grandma.GetComponent<DeadGwandmaProjectile>().Setup(this);
        // Slows time to 0.1 over 0.2 s; the buttons are built once the scale reaches 0.25 or
        // lower.
        StartCoroutine(LerpTime(0.1f, 0.2f));

        currentGrandma = grandma;
    }

    void SetupButtons()
    {
        buttonTargets = new Dictionary<GameObject, EnemyEncounterActor>();

        List<EnemyEncounterActor> enemies = EncounterController.currentEncounter.GetAllEnemyActors();
        foreach (EnemyEncounterActor enemy in enemies)
        {
            GameObject button = (GameObject)Instantiate(buttonPrefab, this.transform);
            button.transform.position = enemy.GetComponent<ModifierController>().iconViewer.transform.position;
            // Each label is an independent random letter, so two enemies can share one, and a
            // single press then picks both.
            button.transform.GetChild(0).GetComponent<TextMesh>().text = ((char)Random.Range(97, 123)).ToString().ToUpper();
            buttonTargets.Add(button, enemy);

        }

        buttonsReady = true;
    }

    public void AttemptAttack()
    {
        // Enemies were faded when picked; fading is cleared for every enemy before the throw.
        foreach (KeyValuePair<GameObject, EnemyEncounterActor> kv in buttonTargets)
        {
            kv.Value.fading = false;
        }

        buttonsReady = false;
        // Time returns to normal over 0.15 s for the attack.
        StartCoroutine(LerpTime(1, 0.15f));

        PlaySound(firstPassBy);

        currentGrandma.GetComponent<DeadGwandmaProjectile>().BeginAttack(targets);
        attacking = true;
    }

    void Update()
    {
        if (moveRunning)
        {
            // Alpha rises by 1.5 per second, reaching 0.5 in about a third of a second.
            if (blackBack.color.a < 0.5f)
                blackBack.color += new Color(0, 0, 0, 1.5f * Time.deltaTime);
        }
        else
        {
            if (blackBack.color.a > 0)
                blackBack.color -= new Color(0, 0, 0, 1.5f * Time.deltaTime);
        }

        if (moveRunning)
        {
            // Buttons are built only once slow motion is mostly in, and only once per throw, since
            // attacking or buttonsReady blocks a repeat.
            if (!attacking && !buttonsReady && Time.timeScale <= 0.25f)
                SetupButtons();

            // Marking every enemy starts the attack at once, without waiting for the projectile to
            // reach its hover point.
            if(!attacking && targets != null && targets.Count >= EncounterController.currentEncounter.GetAllEnemyActors().Count)
            {
                AttemptAttack();
            }

            if (!attacking && buttonsReady)
            {
                foreach (KeyValuePair<GameObject, EnemyEncounterActor> kv in buttonTargets)
                {
                    if(kv.Key != null)
                    {
                        // The key is read back from the label: the lowercased letter's char code
                        // equals its KeyCode.
                        if (Input.GetKeyDown((KeyCode)(int)(kv.Key.transform.GetChild(0).GetComponent<TextMesh>().text.ToLower()[0])))
                        {
                            kv.Value.fading = true;
                            kv.Value.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
                            Destroy(kv.Key);
                            // Press order becomes the order the projectile flies through the
                            // enemies.
                            targets.Add(kv.Value);
                        }
                    }
                }
            }

            
        }

        UpdateMove();
    }

    IEnumerator LerpTime(float _lerpTimeTo, float _timeToTake)
    {
        // The end time and the progress step both use scaled time, so as the scale drops the ramp
        // stretches in real seconds.
        float endTime = Time.time + _timeToTake;
        float startTimeScale = Time.timeScale;
        float i = 0;
        while (Time.time < endTime)
        {
            // i advances by the elapsed fraction of _timeToTake; Lerp clamps it at 1.
            i += 1 / _timeToTake * Time.deltaTime;
            Time.timeScale = Mathf.Lerp(startTimeScale, _lerpTimeTo, i);
            print(Time.timeScale);
            yield return null;
        }

        // Snaps to the exact target, since the loop stops on time rather than on i reaching 1.
        Time.timeScale = _lerpTimeTo;
    }

    public void Return()
    {
        moveRunning = false;
        attacking = false;
        // Destroying the projectile also stops its Update from calling Return again.
        Destroy(currentGrandma.gameObject);

        PlaySound(catchSnd);
        GetComponent<Animator>().SetTrigger("move_dead gwandma_end");
    }

    public void DisableAllKeys()
    {
        foreach (KeyValuePair<GameObject, EnemyEncounterActor> kv in buttonTargets)
        {
            if (kv.Key != null)
                Destroy(kv.Key);
        }
    }

    private void EndDeadGwandma()
    {
        EndMove();
    }

    private void PlayThrowSound()
    {
        PlaySound(throwSnd);
    }

    private void PlayTakeOutSound()
    {
        PlaySound(takeOutGrandmaSnd);
    }

    private void PlayPutAwaySound()
    {
        PlaySound(putAwayGrandmaSnd);
    }
}
