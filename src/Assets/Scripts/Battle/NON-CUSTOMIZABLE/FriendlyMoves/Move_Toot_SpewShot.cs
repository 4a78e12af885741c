/*
 * A friendly battle move that launches one spew at each enemy in turn. BeginMove records the enemy
 * count. Each launch or failed tap advances launchCount toward that total, and CheckEnd fires the
 * end animation once the total is reached, after which EndSpewShot finishes the move. Each spawned
 * SpewGeyserEnd calls back into PerformDamage with its own target. PerformDamage applies equipment
 * bonuses and modifier effects, then either damages the target or, when the target is a lover,
 * heals it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Move_Toot_SpewShot : FriendlyEncounterMove
{
    /// <summary>
    /// Index of the next enemy to launch at. Fail also advances it, and CheckEnd compares it with
    /// totalCount.
    /// </summary>
    int launchCount;
    int totalCount;

    [SerializeField]
    GameObject spewPrefab;

    
    [Header("Spew Shot Sounds")]
    [SerializeField]
    AudioClip readySound;
    [SerializeField]
    AudioClip fireSound;

    override public void BeginMove()
    {
        launchCount = 0;

        // Snapshot taken at the start; LaunchAtNext indexes the live enemy list by launchCount, so
        // that list must keep this length and order during the move.
        totalCount = EncounterController.currentEncounter.GetAllEnemyActors().Count;

        base.BeginMove();
    }

    void PerformSpewEvent()
    {
        PlaySound(readySound);

        // Random.Range with ints excludes the upper bound, so this picks KeyCode values 97 to 122,
        // the letter keys A to Z.
        InitiateButtonTap((KeyCode)Random.Range(97, 123), DefaultTapTime);
    }

    void LaunchAtNext()
    {
        // Shake screen
        Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.1f, false);
        GameObject g = Instantiate(spewPrefab);
        g.GetComponent<SpewGeyserEnd>().
            Setup(this, EncounterController.currentEncounter.GetAllEnemyActors()[launchCount]);

        // Advancing after Setup aims the next launch at the following enemy.
        launchCount++;
    }

    override protected void Succeed()
    {
        PlaySound(fireSound);

        GetComponent<Animator>().SetTrigger(succeedAnimationTrigger);

        base.Succeed();
    }

    override protected void Critical()
    {
        // Critical plays the same sound and animation as Succeed.
        Succeed();
    }

    public override void PerformDamage(bool canEndMove = true, EnemyEncounterActor targetActor = null,
        float enemyShakeAmount = 0.015f, int uniqueDamage = -1, bool ignoreCritical = false)
    {
        // If we aren't passed an actor, use the current enemy target.
        
        if (targetActor == null)
        {
            targetActor = currentEnemyTarget;
        }
        // Random.Range(1, 101) yields 1 to 100, so this passes 50 times in 100. When it passes and
        // this actor has Dumb_And_Dizzy, the target receives a miss and nothing below runs.
        if ( Random.Range(1, 101) <=50) { if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Dumb_And_Dizzy)) { targetActor.ReceiveMiss(); return; } }
        if (RollChance(20)){ targetActor.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Dumb_And_Dizzy, 0, false);  }
        // app is a flat bonus added after scaling, and mult scales base or critical damage. For
        // example, baseDamage 10 with TheDodecahedron and two applied modifiers gives 10 * 1 + 10
        // = 20, or 10 * 2 * 1 + 10 = 30 under Kudos.
        int app = 0;
        float mult = 1;
        if(GetComponent<FriendlyEncounterActor>().basicAttack==this && GetComponent<FriendlyEncounterActor>().currentEquipment== EquipmentManager.EquipmentList.Sa)
        {
            app = 5;
        }
        // The Sa and Coin bonuses count only when this move is the actor's basic attack.
        if (GetComponent<FriendlyEncounterActor>().basicAttack == this & GetComponent<FriendlyEncounterActor>().currentEquipment == EquipmentManager.EquipmentList.Coin)
        {
            app = 2;
        }
        // TheDodecahedron adds 5 for each modifier currently applied to this actor, on top of any
        // earlier bonus.
        if (GetComponent<FriendlyEncounterActor>().currentEquipment == EquipmentManager.EquipmentList.TheDodecahedron)
        {
            foreach (Modifier m in GetComponent<ModifierController>().appliedModifiers)
            {
                app += 5;
            }
        }
        if (GetComponent<FriendlyEncounterActor>().currentEquipment == EquipmentManager.EquipmentList.PearCake)
        {
            mult = .5f;
        }
        // When the target is this actor's lover under Unconditional_Love, the same amounts heal it
        // instead. The early return then skips the Positive_Attitude recoil and the Sa splash
        // below.
        if (GetComponent<ModifierController>().GetLover() != null && GetComponent<ModifierController>().GetLover() == targetActor && GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Unconditional_Love))
        {
            if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Kudos))
            {
                // Heal the target for double the critical damage on a critical hit, or double the base damage if not.
                if (critical)
                {
                    targetActor.Heal(criticalDamage * 2 * mult + app);
                }
                else
                {
                    targetActor.Heal(baseDamage *2 * mult + app);
                }
            }
            else
            {
                if (critical)
                {
                    targetActor.Heal(criticalDamage*mult + app);
                }
                else
                {
                    targetActor.Heal(baseDamage * mult+ app);
                }
            }

          

            return;
        }


        // KUDOS Changes damage calculations:
        //-------------------------------------------------
        if (GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Kudos))
        {
            // Damage the target for double the critical damage on a critical hit, or double the base damage if not.
            if (critical)
            {
                GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetStrongHitSound());
                targetActor.TakeDamage(criticalDamage * 2 * mult + app, 0.4f);
            }
            else
            {
                GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetWeakHitSound());
                targetActor.TakeDamage(baseDamage * 2 * mult + app, 0.3f);
            }
        }
        // No Kudos is default:
        //------------------------------------------------- 
        else
        {
            if (critical)
            {
                GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetStrongHitSound());
                targetActor.TakeDamage(criticalDamage*mult + app, enemyShakeAmount);
            }
            else
            {
                GetComponent<AudioSource>().PlayOneShot(EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetWeakHitSound());
                targetActor.TakeDamage(baseDamage*mult + app, enemyShakeAmount);
            }
        }

        // Recoil is half the non-critical amount even after a critical hit. For example,
        // baseDamage 10, mult 0.5 and app 0 give 2.5.
        if(targetActor.GetComponent<ModifierController>().CheckModifier(Modifier.MODIFIER.Positive_Attitude))
        {
            GetComponent<FriendlyEncounterActor>().TakeDamage(((baseDamage * mult + app)/ 2), 0.15f);
        }

        // With Sa on the basic attack, one other non-null teammate chosen at random takes 1
        // damage. With no teammates, nothing happens; Random.Range(0, Count) never returns Count.
        if (GetComponent<FriendlyEncounterActor>().basicAttack == this && GetComponent<FriendlyEncounterActor>().currentEquipment == EquipmentManager.EquipmentList.Sa)
        {
            List<FriendlyEncounterActor> actors = new List<FriendlyEncounterActor>();
            foreach(FriendlyEncounterActor a in EncounterController.currentEncounter.friendlyTeam)
            {
                if (a != null && a != GetComponent<FriendlyEncounterActor>())
                {                   
                    actors.Add(a);
                }
            }

            if (actors.Count > 0)
            {              
                actors[Random.Range(0,actors.Count)].TakeDamage(1, 0.15f);
            }
        }

    }


    // ******* Call this at EVERY ACTOR SPEW EVENT; triggers the end animation once all Actors have been dealt with.
    void CheckEnd()
    {
        // Both LaunchAtNext and Fail raise launchCount, so the end trigger fires once every enemy
        // has been launched at or had its tap fail.
        if(launchCount >= totalCount)
        {
            // Before ending, play the spew shot end animation.
            GetComponent<Animator>().SetTrigger("move_spew shot_end");
        }
    }


    // This is EndMove; but it's also going to be called at the END of the move animation.
    void EndSpewShot()
    {
        base.EndMove();
    }



    protected override void Fail()
    {

        // A failed tap counts as a finished launch so CheckEnd can still reach totalCount; the
        // next LaunchAtNext then targets the following enemy.
        launchCount += 1;

        base.Fail();
    }
}
