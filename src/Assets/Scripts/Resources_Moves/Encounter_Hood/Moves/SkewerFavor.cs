/*
 * Drives the helper spawned by the favor move through a state machine in Update. It drops to the
 * ground, talks, applies a random gift, waits for the narrator, then tips over to about 280
 * degrees and launches at a random enemy. A collision with that enemy runs Explode, which damages
 * every enemy through the source move and briefly slows time. Once it is more than 7.5 units from
 * the target, it hides itself and calls EndFavor. Setup must run first, since the states use src
 * for sounds and the final callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkewerFavor : MonoBehaviour
{
    /// <summary>
    /// Owning favor move, used for sounds, damage and the final EndFavor call.
    /// </summary>
    private Move_Phoney_Favor src;
    /// <summary>
    /// 0 fall, 1 dialogue, 2 narrator wait, 3 tilt, 4 flight, 5 slow-motion ramp, 6 fly away;
    /// Explode moves state 4 to 5.
    /// </summary>
    private int skewerState;
    private EnemyEncounterActor targetActor;
    [SerializeField]
    private GameObject gift;
    [SerializeField]
    private float launchSpeed = 5.75f;
    private Vector3 launchDir;
    [SerializeField]
    private GameObject explosionPrefab;

    private float explodeTime = 1.5f;
    /// <summary>
    /// Seconds spent in state 5 before the time scale is ramped back to 1.
    /// </summary>
    private float slowmoTimer = 0.25f;
    /// <summary>
    /// Drop progress from 0 to 1, growing by 0.4 per second, so the fall takes 2.5 seconds.
    /// </summary>
    private float landTime;

    private Vector3 spawnVector;
    /// <summary>
    /// Makes Explode run only once, even if several collisions with the target arrive.
    /// </summary>
    private bool hit;

    [Header("Skewer Sounds")]
    [SerializeField]
    private AudioClip enterSound;
    [SerializeField]
    private AudioClip landSound;
    [SerializeField]
    private AudioClip launchSound;
    [SerializeField]
    private AudioClip explodeSound;

    public void Setup(Move_Phoney_Favor src)
    {
        this.src = src;
        // Stores the spawn position as the start of the drop lerp.
        spawnVector = transform.localPosition;
        src.PlaySound(enterSound);
    }

    private void Update()
    {
        if (skewerState == 0)
        {
            // Lerps from the spawn point to local y -0.65, keeping the current x and forcing z to
            // 0.
            transform.localPosition = Vector3.Lerp(spawnVector, new Vector3(transform.localPosition.x, -0.65f, 0), Mathf.SmoothStep(0, 1, landTime));
            landTime += (Time.deltaTime * 0.4f);

            if (landTime >= 1)
            {
                src.PlaySound(landSound);
                gift.gameObject.SetActive(true);
                skewerState++;
                GetComponent<Animator>().SetTrigger("skewer_idle");
                GetComponent<NPC>().InitiateDialouge(false, true);
                // After landing, y snaps to 0, above the lerp's end value of -0.65.
                transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
            }
        }
        else if (skewerState == 1)
        {
            // Applies the gift only after the NPC's dialogue has finished.
            if (!GetComponent<NPC>().initiated)
            {
                UseGift();
                skewerState += 1;
            }
        }
        else if (skewerState == 2)
        {
            // Waits for narratorReading to clear; UseGift sets it only when encounter dialogue was
            // queued.
            if (!EncounterController.narratorReading)
            {
                skewerState += 1;
            }
        }
        else if (skewerState == 3)
        {
            float prevZ = transform.localEulerAngles.z;
            // Rotates clockwise at 250 degrees per second, so localEulerAngles.z wraps to near 360
            // and counts down.
            transform.Rotate(Vector3.forward * Time.deltaTime * -250);

            // Fires in the first frame the angle is at or below 285 while still descending from
            // 280 or more; a step from 290 to 276 is clamped to 280.
            if(prevZ >= 280 && transform.localEulerAngles.z <= prevZ)
            {
                if (transform.localEulerAngles.z <= 285)
                {
                    transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, Mathf.Max(transform.localEulerAngles.z, 280f));
                    GetComponent<Animator>().SetTrigger("skewer_launch");
                    // Picks a random enemy and aims from the current position at its center point.
                    targetActor = EncounterController.currentEncounter.GetRandomEnemyActor();
                    Vector3 target = targetActor.transform.position + (targetActor.transform.up * targetActor.centerHeight);
                    launchDir = (target - transform.position).normalized;
                    skewerState += 1;
                    // Shifts 0.65 units back along the tilted up axis, after launchDir has been
                    // computed.
                    transform.position -= (transform.up * 0.65f);
                    src.PlaySound(launchSound);
                }
            }
        }
        else if (skewerState == 4)
        {
            // Flies in a straight line until a collision with the target runs Explode and moves to
            // state 5.
            transform.position += launchDir * Time.deltaTime * launchSpeed;
        }
        else if (skewerState == 5)
        {
            transform.position += launchDir * Time.deltaTime * launchSpeed;

            slowmoTimer -= Time.deltaTime;

            if(slowmoTimer <= 0)
            {
                // Ramps Time.timeScale back to 1 over 0.15 seconds after the slow-down started by
                // Explode.
                StartCoroutine(LerpTime(1, 0.15f));
                skewerState += 1;
            }
        }
        else if (skewerState == 6)
        {
            transform.position += launchDir * Time.deltaTime * launchSpeed;

            // Measured from the target, so the favor ends once the skewer is more than 7.5 units
            // from it.
            if(Vector3.Distance(targetActor.transform.position, transform.position) > 7.5f)
            {
                gameObject.SetActive(false);
                src.EndFavor();
            }
        }
    }

    private void UseGift()
    {
        gift.gameObject.SetActive(false);
        // Equal odds: 0 buffs a random friendly actor, 1 debuffs a random enemy.
        int roll = Random.Range(0, 2);
        if(roll == 0)
        {
            FriendlyEncounterActor f = EncounterController.currentEncounter.friendlyTeam[Random.Range(0, EncounterController.currentEncounter.friendlyTeam.Count)];
            // The chosen ally loses all debuffs and its fade, then gets one of five buffs picked
            // evenly from 0 to 4.
            f.GetComponent<ModifierController>().RemoveAllDebuffs();
            f.fading = false;
            int g = Random.Range(0, 5);
            if(g == 0)
            {
                f.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Good_Vibes);
            }
            else if(g == 1)
            {
                f.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Kudos);
            }
            else if (g == 2)
            {
                f.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Muscle_Memory);
            }
            else if (g == 3)
            {
                f.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Emotional_Barrier);
            }
            else if (g == 4)
            {
                f.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Positive_Attitude);
            }
        }
        else 
        {
            // Six even outcomes from 0 to 5; outcome 2 applies the lover modifier tied to the
            // favor move's actor.
            int roll2 = Random.Range(0, 6);
            EnemyEncounterActor g = EncounterController.currentEncounter.GetRandomEnemyActor();

            if(roll2 == 0)
            {
                g.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Existential_Crisis);
            }
            else if (roll2 == 1)
            {
                g.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Awkward_Silence);
            }
            else if (roll2 == 2)
            {
                g.GetComponent<ModifierController>().ApplyLoverMod(src.GetComponent<FriendlyEncounterActor>());
            }
            else if (roll2 == 3)
            {
                g.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Insecure);
            }
            else if (roll2 == 4)
            {
                g.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Butterflies);
            }
            else if (roll2 == 5)
            {
                g.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Dumb_And_Dizzy);
            }
        }

        // Narrator dialogue starts only if the encounter's NPC has lines queued; state 2 waits on
        // narratorReading.
        if (EncounterController.currentEncounter.GetComponent<NPC>().GetDialogue().Count > 0)
        {
            EncounterController.currentEncounter.GetComponent<NPC>().InitiateDialouge(false, true);
            EncounterController.narratorReading = true;
        }
    }

    private void Explode()
    {
        src.PlaySound(explodeSound);

        GameObject exl = Instantiate(explosionPrefab);
        exl.transform.position = transform.position;
        Destroy(exl, 0.5f);
        Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.2f, true);
        GetComponent<SpriteRenderer>().enabled = false;
        skewerState++;
        // Drops the time scale toward 0.1 over 0.1 seconds; state 5 later restores it.
        StartCoroutine(LerpTime(0.1f, 0.1f));

        // Every enemy, not just the target, takes damage from the source move.
        foreach (EnemyEncounterActor e in EncounterController.currentEncounter.GetAllEnemyActors())
        {
            src.PerformDamage(false, e, 0.1f);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // Only the chosen targetActor triggers the explosion; collisions with anything else are
        // ignored.
        if(other.gameObject == targetActor.gameObject)
        {
            if (hit) { return; }
            hit = true;
            Explode();
        }
    }

    /// <summary>
    /// Coroutine that moves Time.timeScale from its current value to _lerpTimeTo over _timeToTake
    /// seconds of Time.time.
    /// </summary>
    private IEnumerator LerpTime(float _lerpTimeTo, float _timeToTake)
    {
        float endTime = Time.time + _timeToTake;
        float startTimeScale = Time.timeScale;
        float i = 0;
        while (Time.time < endTime)
        {
            // i grows by deltaTime / _timeToTake so it nears 1 at the end time; with _timeToTake
            // 0.1, each frame adds 10 × deltaTime.
            i += (1 / _timeToTake * Time.deltaTime);
            Time.timeScale = Mathf.Lerp(startTimeScale, _lerpTimeTo, i);
            print(Time.timeScale);
            yield return null;
        }

        // Sets the exact target scale after the loop, in case i fell short of 1.
        Time.timeScale = _lerpTimeTo;
    }
}
