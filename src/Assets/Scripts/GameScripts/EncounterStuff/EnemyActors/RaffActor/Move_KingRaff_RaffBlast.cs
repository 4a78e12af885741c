/*
 * Runs the King Raff's blast attack in three phases, all driven from Update. First, every other
 * enemy actor walks into the King and is absorbed as ammo. Then one laser shot per absorbed raff
 * is charged and fired at a freshly chosen friendly target. Finally the darkness fades, and the
 * move ends once each fired raff has walked back. Each raff's starting position is recorded in
 * loadingRaffs and carried with it into ammoRaffs and then firedRaffs, so it can be returned home.
 * ammoCount tracks absorbed, unfired raffs and picks the animator tier trigger.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Move_KingRaff_RaffBlast : EnemyEncounterMove
{
    /// <summary>
    /// True from BeginMove until the last loading raff collides with the King. While it is set,
    /// Update keeps steering loading raffs toward the King and OnCollisionEnter accepts them.
    /// </summary>
    private bool loadingAmmo;

    /// <summary>
    /// Each of the three dictionaries maps a raff to the position it held when the move began. A
    /// raff passes from loadingRaffs to ammoRaffs when absorbed, and to firedRaffs when shot out.
    /// </summary>
    private Dictionary<EnemyEncounterActor, Vector3> loadingRaffs;
    private Dictionary<EnemyEncounterActor, Vector3> firedRaffs;
    private Dictionary<EnemyEncounterActor, Vector3> ammoRaffs;

    private bool indicated;
    [SerializeField]
    private GameObject lazer;
    /// <summary>
    /// Raised by IncreaseTier and lowered by UnloadRaff. Firing stops when it is zero after a
    /// shot's laser turns off.
    /// </summary>
    private int ammoCount;

    private bool firing;
    /// <summary>
    /// Set just before FireLazer and cleared inside it, so each call deals damage at most once.
    /// </summary>
    private bool canHit;
    /// <summary>
    /// Countdown before each shot: 2 seconds for the first and 1 second for each later one. The
    /// ready indicator appears when 0.5 seconds are left.
    /// </summary>
    private float chargeTimer;
    private bool endingMove;
    private float endTimer;
    private float reloadTimer;
    private float lazerTimer;
    [SerializeField]
    private SpriteRenderer lazerDarkness;

    private bool needsNewTarget;

    [SerializeField]
    private Transform indicatorSrc;

    [SerializeField]
    private Transform lazerParticlesSrc;
    [SerializeField]
    private GameObject indicatorPrefab;
    [SerializeField]
    private GameObject lazerParticles;

    [Header("Raff Blast Sounds")]
    [SerializeField]
    private AudioClip[] raffEnterSounds;
    [SerializeField]
    private AudioClip readySound;
    [SerializeField]
    private AudioClip fireSound;
    [SerializeField]
    private AudioClip impactSound;

    public override void BeginMove()
    {
        firedRaffs = new Dictionary<EnemyEncounterActor, Vector3>();
        loadingRaffs = new Dictionary<EnemyEncounterActor, Vector3>();
        ammoRaffs = new Dictionary<EnemyEncounterActor, Vector3>();
        needsNewTarget = true;

        List<EnemyEncounterActor> enemies = EncounterController.currentEncounter.GetAllEnemyActors();
        // Removes this actor so the King does not try to absorb itself.
        enemies.Remove(GetComponent<EnemyEncounterActor>());
        foreach(EnemyEncounterActor enemy in enemies)
        {
            loadingRaffs.Add(enemy, enemy.transform.position);
        }
        chargeTimer = 2f;
        endTimer = 1.5f;

        canBlock = true;

        indicated = false;
        loadingAmmo = true;
        canHit = true;
        endingMove = false;
        ammoCount = 0;
        base.BeginMove();
    }

    private void Update()
    {
        // Checked every frame, even while the move is not running, so with one or fewer enemy
        // actors the cooldown is held high.
        if(EncounterController.currentEncounter.GetAllEnemyActors() != null
            && EncounterController.currentEncounter.GetAllEnemyActors().Count <= 1)
        {
            curCoolDown = 50; //don't use this move again
        }

        // GoTo is repeated every frame until the last raff is absorbed and loadingAmmo clears.
        if(loadingAmmo)
        {
            foreach(var loadingRaff in loadingRaffs)
            {
                loadingRaff.Key.GoTo(transform.position, 2.75f);
            }
        }

        if(firing)
        {
            UpdateLeavingRaffs();
            // The darkness fades in at 2.75 alpha per second and reaches 0.75 in about 0.27
            // seconds. The early return skips targeting and UpdateMove until then.
            if(lazerDarkness.color.a < 0.75f)
            {
                GetComponent<SpriteRenderer>().sortingOrder = 2;
                lazerDarkness.color += new Color(0f, 0f, 0f, 2.75f * Time.deltaTime);
                return;
            }
            else
            {
                // needsNewTarget is true at the start and again after each laser turns off, so
                // every shot picks its own target.
                if(needsNewTarget)
                {
                    GetNewTarget();
                }

                // Aims every frame at the target's center, which is its position raised by
                // centerHeight along its up axis.
                lazer.transform.LookAt(currentFriendlyTarget.transform.position
                    + (currentFriendlyTarget.transform.up * currentFriendlyTarget.centerHeight));

                if (!indicated && chargeTimer <= 0.5f)
                {
                    PlaySound(readySound);
                    indicated = true;
                    GameObject indicator = Instantiate(indicatorPrefab, indicatorSrc.transform);
                    indicator.transform.localPosition = Vector3.zero;
                    indicator.GetComponent<SpriteRenderer>().sortingOrder = 3;
                }

                // Worked timing with three absorbed raffs: shot one fires 2 s after the darkness
                // is full and its laser shows for 0.25 s. A 1 s charge then gives shot two at 3.25
                // s and shot three at 4.5 s, and the move starts ending at 4.75 s.
                if(chargeTimer > 0f)
                {
                    chargeTimer -= Time.deltaTime;
                    if(chargeTimer <= 0f)
                    {
                        // A shot fires only while an absorbed raff remains. UnloadRaff then
                        // releases one raff to walk home.
                        if(ammoRaffs.Count > 0)
                        {
                            canHit = true;
                            FireLazer();
                            UnloadRaff();
                        }
                    }
                }

                if(lazerTimer > 0f)
                {
                    lazerTimer -= Time.deltaTime;
                    if(lazerTimer <= 0f)
                    {
                        lazer.SetActive(false);

                        if(ammoCount <= 0)
                        {
                            firing = false;
                            endingMove = true;
                            return;
                        }
                        else
                        {
                            // Clearing indicated lets the ready sound and indicator repeat for the
                            // next charge.
                            needsNewTarget = true;
                            chargeTimer = 1f;
                            indicated = false;
                        }
                    }
                }
            }
        }

        // Runs on the frames after firing clears, while the fired raffs keep walking home.
        if(endingMove)
        {
            UpdateLeavingRaffs();
            // Uses the same early return as the fade-in: nothing else in the ending runs until
            // alpha reaches zero.
            if(lazerDarkness.color.a > 0f)
            {
                lazerDarkness.color -= new Color(0f, 0f, 0f, 2.75f * Time.deltaTime);
                return;
            }
            else
            {
                // endTimer gives a 1.5 second pause, and the intro trigger is set again on every
                // frame of it. The move ends only once every fired raff has arrived, which can
                // take longer than the timer.
                endTimer -= Time.deltaTime;
                ResetTiers();
                if(endTimer <= 0f)
                {
                    if(firedRaffs.Count <= 0)
                    {
                        // Puts the King, the last target, its block button and the button's first
                        // child back to sorting order 0.
                        GetComponent<SpriteRenderer>().sortingOrder = 0;
                        currentFriendlyTarget.GetComponent<SpriteRenderer>().sortingOrder = 0;
                        currentFriendlyTarget.GetBlockButton().GetComponent<SpriteRenderer>().sortingOrder = 0;
                        currentFriendlyTarget.GetBlockButton().transform.GetChild(0).GetComponent<Renderer>().sortingOrder = 0;
                        endingMove = false;
                        EndMove();
                    }
                }
            }
        }
        UpdateMove();
    }

    /// <summary>
    /// Drops the previous target, its block button and the button's first child back to sorting
    /// order 0, then lifts the newly selected ones to 2, the order the King gets while firing.
    /// Relies on currentFriendlyTarget already holding an actor on the first call.
    /// </summary>
    private void GetNewTarget()
    {
        currentFriendlyTarget.GetComponent<SpriteRenderer>().sortingOrder = 0;
        currentFriendlyTarget.GetBlockButton().GetComponent<SpriteRenderer>().sortingOrder = 0;
        currentFriendlyTarget.GetBlockButton().transform.GetChild(0).GetComponent<Renderer>().sortingOrder = 0;
        SelectTarget();
        currentFriendlyTarget.GetComponent<SpriteRenderer>().sortingOrder = 2;
        currentFriendlyTarget.GetBlockButton().GetComponent<SpriteRenderer>().sortingOrder = 2;
        currentFriendlyTarget.GetBlockButton().transform.GetChild(0).GetComponent<Renderer>().sortingOrder = 2;
        needsNewTarget = false;
    }

    /// <summary>
    /// Spawns a muzzle particle that is destroyed after half a second and shows the laser. When
    /// canHit allows, it plays the impact sound and applies damage with baseDamage set to 10.
    /// lazerTimer then keeps the laser visible for 0.25 s.
    /// </summary>
    private void FireLazer()
    {
        GameObject lazerParticle = Instantiate(lazerParticles, lazerParticlesSrc);
        lazerParticle.transform.localPosition = Vector3.zero;
        lazerParticle.transform.localEulerAngles = Vector3.zero;
        Destroy(lazerParticle.gameObject, .5f);
        PlaySound(fireSound);
        lazer.gameObject.SetActive(true);
        baseDamage = 10;
        if(canHit)
        {
            PlaySound(impactSound);
            PerformDamage();
        }
        canHit = false;
        lazerTimer = .25f;
        reloadTimer = 1.5f;
    }

    /// <summary>
    /// Reactivates each fired raff and walks it back to its recorded position at speed 2.75. A raff
    /// within 0.1 units is snapped into place and given the idle trigger. Only one arrived raff is
    /// removed per call, because removal waits until after the foreach; the rest are removed on
    /// later frames.
    /// </summary>
    private void UpdateLeavingRaffs()
    {
        EnemyEncounterActor removeRaff = null;
        foreach(var firedRaff in firedRaffs)
        {
            firedRaff.Key.gameObject.SetActive(true);
            if(Vector3.Distance(firedRaff.Key.transform.position, firedRaff.Value) <= 0.1f)
            {
                firedRaff.Key.GetComponent<Animator>().ResetTrigger("raff_walkb");
                firedRaff.Key.GetComponent<Animator>().ResetTrigger("raff_walkf");
                firedRaff.Key.GetComponent<Animator>().ResetTrigger("raff_walkr");
                firedRaff.Key.GetComponent<Animator>().ResetTrigger("raff_walkl");
                firedRaff.Key.GetComponent<Animator>().SetTrigger("raff_idlel");
                firedRaff.Key.gameObject.transform.position = firedRaff.Value;
                removeRaff = firedRaff.Key;
            }
            else
            {
                firedRaff.Key.GoTo(firedRaff.Value, 2.75f);
            }
        }

        if(removeRaff != null)
        {
            firedRaffs.Remove(removeRaff);
        }
    }

    /// <summary>
    /// Called once per absorbed raff. It plays the enter sound indexed by the count before
    /// incrementing, clears tier triggers 1 to 4 and the intro trigger, and sets the new tier.
    /// Example: the third raff plays raffEnterSounds[2] and sets "move_raffblast_tier3".
    /// </summary>
    private void IncreaseTier()
    {
        PlaySound(raffEnterSounds[ammoCount]);
        ammoCount++;
        for(int i = 1; i <= 4; i++)
        {
            GetComponent<Animator>().ResetTrigger("move_raffblast_tier" + i.ToString());
        }
        GetComponent<Animator>().ResetTrigger("move_raffblast_intro");
        GetComponent<Animator>().SetTrigger("move_raffblast_tier" + ammoCount.ToString());
    }

    /// <summary>
    /// Lowers the tier, so from 3 the trigger becomes "move_raffblast_tier2". It then moves
    /// whichever entry ammoRaffs enumerates first into firedRaffs, together with its home position,
    /// so UpdateLeavingRaffs walks it back.
    /// </summary>
    private void UnloadRaff()
    {
        ammoCount--;
        GetComponent<Animator>().SetTrigger("move_raffblast_tier" + ammoCount.ToString());
        EnemyEncounterActor keyToRemove = null;
        Vector3 raffPos = Vector3.zero;
        foreach(var ammoRaff in ammoRaffs)
        {
            keyToRemove = ammoRaff.Key;
            raffPos = ammoRaff.Value;
            break;
        }
        if(keyToRemove != null)
        {
            ammoRaffs.Remove(keyToRemove);
            firedRaffs.Add(keyToRemove, raffPos);
        }
    }

    private void ResetTiers()
    {
        GetComponent<Animator>().SetTrigger("move_raffblast_intro");
    }

    /// <summary>
    /// Accepts only raffs still in loadingRaffs, so a repeat collision from an already absorbed
    /// raff is ignored. The raff is hidden and keeps its home position in ammoRaffs. When the last
    /// one arrives, loading stops and firing begins.
    /// </summary>
    private void OnCollisionEnter(Collision other)
    {
        if(loadingAmmo && other.gameObject.GetComponent<EnemyEncounterActor>() != null)
        {
            if(loadingRaffs.Keys.Contains(other.gameObject.GetComponent<EnemyEncounterActor>()))
            {
                IncreaseTier();
                EnemyEncounterActor raff = other.gameObject.GetComponent<EnemyEncounterActor>();
                raff.gameObject.SetActive(false);
                ammoRaffs.Add(raff, loadingRaffs[raff]);
                loadingRaffs.Remove(raff);
                if(loadingRaffs.Count <= 0)
                {
                    loadingAmmo = false;
                    firing = true;
                }
            }
        }
    }
}
