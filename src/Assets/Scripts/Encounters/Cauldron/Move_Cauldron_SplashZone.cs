using System.Collections.Generic;
using UnityEngine;

public class Move_Cauldron_SplashZone : FriendlyEncounterMove
{
    //Component && Object References.
    [SerializeField]
    private GameObject splashProjectile;

    [Header("Splash Zone Sounds")]
    [SerializeField]
    private AudioClip bubbleSpawnSound;
    [SerializeField]
    private AudioClip burstSound;
    [SerializeField]
    private AudioClip impactSound;

    /// <summary>
    /// Starts the move chosen by the player.
    /// </summary>
    public override void BeginMove()
    {
        PlaySound(bubbleSpawnSound);
        base.BeginMove();
    }

    /// <summary>
    /// Sets object in motion.
    /// </summary>
    private void InitiateSplashZone()
    {
        //Keeps bubble in idle until the player can input.
        GetComponent<Animator>().SetTrigger("move_splash zone_wait");
        // Z + 1 because the int overload of Random.Range excludes its max.
        InitiateButtonTap((KeyCode)Random.Range((int)KeyCode.A, (int)KeyCode.Z + 1), DefaultTapTime);
        GetComponent<Animator>().speed = 1.0f;
    }

    private void LaunchProjectiles()
    {
        //Setup targets.
        List<EnemyEncounterActor> targets = new List<EnemyEncounterActor>();
        foreach (EnemyEncounterActor target in EncounterController.currentEncounter.GetAllEnemyActors())
        {
            // The main target gets its own bubble, so it's kept out of the pool for the others.
            if (target != currentEnemyTarget)
            {
                targets.Add(target);
            }
        }

        //Spawn projectiles that curve to target location.
        GameObject projA = Instantiate(splashProjectile, transform);
        projA.GetComponent<SplashZoneProjectile>().Setup(this, currentEnemyTarget);
        projA.transform.position = buttonBox.transform.position;

        // Up to two extra bubbles, each at a different enemy, since RemoveAt stops a repeat. With
        // one enemy, only projA flies.
        if (targets.Count > 0)
        {
            int randIndex = Random.Range(0, targets.Count);

            GameObject projB = Instantiate(splashProjectile, transform);
            projB.GetComponent<SplashZoneProjectile>().Setup(this, targets[randIndex]);
            targets.RemoveAt(randIndex);
            projB.transform.position = buttonBox.transform.position;
        }
        if (targets.Count > 0)
        {
            int randIndex = Random.Range(0, targets.Count);

            GameObject projC = Instantiate(splashProjectile, transform);
            projC.GetComponent<SplashZoneProjectile>().Setup(this, targets[randIndex]);
            targets.RemoveAt(randIndex);
            projC.transform.position = buttonBox.transform.position;
        }
    }

    //Move results. Called from base.
    protected override void Succeed()
    {
        PlaySound(burstSound);
        // Fail isn't overridden here, so a missed tap throws no bubbles.
        LaunchProjectiles();
        base.Succeed();
    }
    protected override void Critical()
    {
        PlaySound(burstSound);
        LaunchProjectiles();
        base.Critical();
    }

    /// <summary>
    /// Ends the object's animation.
    /// </summary>
    private void EndSplashZone()
    {
        base.EndMove();
    }

    public void AttemptAttack(EnemyEncounterActor target)
    {
        PlaySound(impactSound);

        //If it's not the default target, we perform standard bubble damage.
        if (target != currentEnemyTarget)
        {
            // Splash hits on other enemies deal half of baseDamage and never apply Butterflies.
            PerformDamage(false, target, 0.075f, baseDamage / 2, true);
        }
        //We perform attack damage on the target.
        else
        {
            if(RollChance(15))
            {
                // Applied before the damage, and only to the main target.
                currentEnemyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Butterflies);
            }

            PerformDamage(true, null);
        }
    }

}
