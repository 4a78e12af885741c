/*
 * Shuffles the party into a target order and turns on the wind overlay. Each LaunchWind call then
 * spawns one wind projectile aimed at the next target in turn, capped at six launches. Projectiles
 * report hits through IncreaseHitCount. After the sixth hit, Update counts down 1.5 seconds, then
 * turns the wind off and ends the move.
 */
using System.Collections.Generic;
using UnityEngine;

public class Move_Pupath_SuperGust : EnemyEncounterMove
{

    [SerializeField]
    private GameObject windPrefab;

    [SerializeField]
    private GameObject windOverlay;

    private int currentTargetIndex;
    private List<FriendlyEncounterActor> targets;
    private int launchCount;
    private int hitCount;

    private float stopTimer = 1.5f;
    private bool isEndingMove;



    public override void BeginMove()
    {
        isEndingMove = false;
        launchCount = 0;
        hitCount = 0;
        // The timer must be reset here because Update subtracts from it during the previous use.
        stopTimer = 1.5f;
        currentTargetIndex = 0;
        SetTargets();
        windOverlay.GetComponent<Pupath_WindSpawner>().EnableWind();

        base.BeginMove();
    }

    private void SetTargets()
    {
        targets = new List<FriendlyEncounterActor>();

        List<FriendlyEncounterActor> validTargets = new List<FriendlyEncounterActor>();
        foreach (FriendlyEncounterActor t in EncounterController.currentEncounter.friendlyTeam)
        {
            validTargets.Add(t);
        }

        // Drawing and removing one random entry at a time yields a random ordering with each
        // member exactly once.
        while (validTargets.Count > 0)
        {
            int index = Random.Range(0, validTargets.Count);
            FriendlyEncounterActor newTargetA = validTargets[index];
            targets.Add(newTargetA);
            validTargets.RemoveAt(index);
        }
    }

    private void Update()
    {
        if (isEndingMove)
        {
            stopTimer -= Time.deltaTime;
            if (stopTimer <= 0)
            {
                isEndingMove = false;
                EndSuperGust();
            }
        }

        UpdateMove();
    }
    private void LaunchWind()
    {
        if (launchCount >= 6)
            return;

        GameObject wind = Instantiate(windPrefab, transform);
        wind.transform.localPosition = new Vector3(0, 0.5f, 0);
        wind.GetComponent<PupathProjectile>().Initiate(targets[currentTargetIndex], this);

        // The index wraps round-robin. With two targets, the six launches go 0, 1, 0, 1, 0, 1, so
        // each member gets three.
        if (currentTargetIndex == targets.Count - 1)
        {
            currentTargetIndex = 0;
        }
        else
        {
            currentTargetIndex++;
        }

        launchCount++;
    }

    public void IncreaseHitCount()
    {
        hitCount++;
        // Only after six counted hits does the ending countdown start.
        if (hitCount >= 6)
        {
            isEndingMove = true;
        }
    }
    void EndSuperGust()
    {
        windOverlay.GetComponent<Pupath_WindSpawner>().DisableWind();
        EndMove();
    }
}
