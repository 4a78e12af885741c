/*
 * Runs the mage's heal move. BeginMove collects the living friendly actors, pans the battle camera
 * up and plays the arm-raise sound. Once firing starts, Update launches one MageHealOrb per target
 * at random 0.5 to 1 second intervals. Each orb reports back through PerformHeal and
 * IncreaseOrbCount. When every orb has landed the end animation trigger is set, and
 * EndHerbalMedicine returns the camera and ends the move.
 */
using System.Collections.Generic;
using UnityEngine;

public class Move_MMage_Heal : EnemyEncounterMove
{
    [SerializeField]
    private int healAmount;
    [SerializeField]
    private GameObject healOrb;
    [SerializeField]
    private Transform healOrbSpawnParent;

    private bool firingOrbs;
    /// <summary>
    /// fireCount counts orbs launched and indexes friendlyTargets, while orbsUsed counts orbs that
    /// have landed.
    /// </summary>
    private int fireCount;
    private int orbsUsed;
    private float orbTimer;
    private List<FriendlyEncounterActor> friendlyTargets;

    [SerializeField]
    private GameObject orbParticlePrefab;

    [Header("Atillery Leech Sounds")]
    [SerializeField]
    private AudioClip armRaiseSound;
    [SerializeField]
    private AudioClip armLowerSound;
    [SerializeField]
    private AudioClip launchSound;

    public override void BeginMove()
    {
        firingOrbs = false;
        fireCount = 0;
        orbsUsed = 0;
        // Starting at zero makes the first orb launch on the first frame that firing is on.
        orbTimer = 0f;
        friendlyTargets = new List<FriendlyEncounterActor>();
        foreach(FriendlyEncounterActor friendly in EncounterController.currentEncounter.friendlyTeam)
        {
            if(friendly != null)
                friendlyTargets.Add(friendly);
        }
        EncounterController.currentEncounter.battleCam.panningUp = true;
        PlaySound(armRaiseSound);
        base.BeginMove();
    }

    private void BeginFiringOrbs()
    {
        firingOrbs = true;
    }

    private void Update()
    {
        if(firingOrbs)
        {
            orbTimer -= Time.deltaTime;
            if(orbTimer <= 0f)
            {
                orbTimer = Random.Range(0.5f, 1f);
                GameObject healOrbGO = Instantiate(healOrb, healOrbSpawnParent);
                healOrbGO.transform.localPosition = Vector3.zero;
                // Targets are taken in list order, one orb each.
                healOrbGO.GetComponent<MageHealOrb>().Initiate(this, friendlyTargets[fireCount]);
                PlaySound(launchSound);
                GameObject orbParticle = Instantiate(orbParticlePrefab, healOrbSpawnParent);
                orbParticle.transform.localPosition = Vector3.zero;
                orbParticle.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
                Destroy(orbParticle.gameObject, .75f);
                fireCount++;
                if(fireCount >= friendlyTargets.Count)
                {
                    firingOrbs = false;
                }
            }
        }
        UpdateMove();
    }

    /// <summary>
    /// Heals the caster by baseDamage, or by half of it when the target blocked normally.
    /// </summary>
    public void PerformHeal(bool normalBlocking = false)
    {
        if(!normalBlocking)
        {
            GetComponent<EnemyEncounterActor>().Heal(baseDamage);
        }
        else
        {
            GetComponent<EnemyEncounterActor>().Heal(baseDamage / 2);
        }
    }

    public void IncreaseOrbCount()
    {
        orbsUsed++;
        // Compared against the number of targets, so the end trigger fires when the last orb
        // lands, whatever order they land in.
        if(orbsUsed >= friendlyTargets.Count)
        {
            PlaySound(armLowerSound);
            GetComponent<Animator>().SetTrigger("move_herbal medicine_end");
        }
    }

    private void EndHerbalMedicine()
    {
        EncounterController.currentEncounter.battleCam.panningUp = false;
        EndMove();
    }
}
