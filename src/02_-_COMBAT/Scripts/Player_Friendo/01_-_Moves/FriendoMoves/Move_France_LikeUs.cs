/*
 * Drives a stare attack: BeginMove plays a ready sound, PerformLikeUsEvent starts a timed key tap,
 * and PerformLikeUsDamage damages the chosen enemy, then may hit one enemy standing next to it in
 * the battle layout. Each hit draws a line from a prefab. Update fades every live line and
 * destroys it once it is transparent, and EndLikeUs removes any that remain before ending the
 * move. The stareLines list is shared by these methods and is only created in PerformLikeUsEvent,
 * so that call must come before any damage call.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class Move_France_LikeUs : FriendlyEncounterMove
{
    [SerializeField] private Transform stareOrigin;
    /// <summary>
    /// Lines spawned during the current use. The list is recreated empty on each
    /// PerformLikeUsEvent, and destroyed entries stay in it as Unity-null references.
    /// </summary>
    private List<GameObject> stareLines;
    [SerializeField] private GameObject stareLinePrefab;

    [Header("Eye See You Sounds")]
    [SerializeField] private AudioClip readySound;
    [SerializeField] private AudioClip impactSound;
    
    public override void BeginMove()
    {
        PlaySound(readySound);

        base.BeginMove();
    }

    public void PerformLikeUsEvent()
    {
        stareLines = new List<GameObject>();
        // Random.Range with ints excludes the upper bound, so the key code is drawn from 97 to
        // 122.
        InitiateButtonTap((KeyCode)UnityEngine.Random.Range(97, 123), DefaultTapTime);
    }

    private void Update()
    {
        if (stareLines != null && stareLines.Count > 0)
        {
            foreach (GameObject line in stareLines)
            {
                // Lines destroyed in an earlier frame remain in the list, so this Unity null check
                // skips them.
                if (line != null)
                {
                    // Alpha drops by 2.5 per second on both ends, so a line that starts fully
                    // opaque is gone after 0.4 s.
                    line.GetComponent<LineRenderer>().startColor -= new Color(0, 0, 0, 2.5f * Time.deltaTime);
                    line.GetComponent<LineRenderer>().endColor -= new Color(0, 0, 0, 2.5f * Time.deltaTime);

                    // Only the start alpha is tested; both ends fall at the same rate, so they
                    // reach zero together when they start equal.
                    if (line.GetComponent<LineRenderer>().startColor.a <= 0f)
                    {
                        Destroy(line);
                    }
                }
            }
        }

        UpdateMove();
    }

    public void PerformLikeUsDamage()
    {
        // The line runs from stareOrigin to a point centerHeight up along the target's up axis.
        SetupLine(stareOrigin.position, currentEnemyTarget.transform.position + currentEnemyTarget.transform.up * currentEnemyTarget.centerHeight);

        PerformDamage(true, null, 0.075f);
        PlaySound(impactSound);

        List<EnemyEncounterActor> possibleTargets = new List<EnemyEncounterActor>();

        // Builds the splash candidates from an adjacency table keyed by the main target's
        // position. For example, a target at Front_Middle makes enemies at Front_Front,
        // Front_Back, Back_Front and Back_Back eligible, while a target at Front_Front admits only
        // Front_Middle and Back_Front. Positions not listed in a case, and any target position
        // without a case, add no one.
        foreach (EnemyEncounterActor enemy in EncounterController.currentEncounter.GetAllEnemyActors())
        {
            if (enemy == currentEnemyTarget)
                continue;

            switch (currentEnemyTarget.currentPosition)
            {
                case EnemyActorSetting.BATTLE_POSITION.Front_Front:
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Front_Middle)
                        possibleTargets.Add(enemy);
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Back_Front)
                        possibleTargets.Add(enemy);
                    break;

                case EnemyActorSetting.BATTLE_POSITION.Front_Middle:
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Front_Front)
                        possibleTargets.Add(enemy);
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Front_Back)
                        possibleTargets.Add(enemy);
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Back_Front)
                        possibleTargets.Add(enemy);
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Back_Back)
                        possibleTargets.Add(enemy);
                    break;

                case EnemyActorSetting.BATTLE_POSITION.Front_Back:
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Front_Middle)
                        possibleTargets.Add(enemy);
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Back_Back)
                        possibleTargets.Add(enemy);
                    break;

                case EnemyActorSetting.BATTLE_POSITION.Back_Front:
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Front_Middle)
                        possibleTargets.Add(enemy);
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Back_Back)
                        possibleTargets.Add(enemy);
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Front_Front)
                        possibleTargets.Add(enemy);
                    break;

                case EnemyActorSetting.BATTLE_POSITION.Back_Back:
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Front_Middle)
                        possibleTargets.Add(enemy);
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Back_Front)
                        possibleTargets.Add(enemy);
                    if (enemy.currentPosition == EnemyActorSetting.BATTLE_POSITION.Front_Back)
                        possibleTargets.Add(enemy);
                    break;
            }
        }

        // With no neighbour found, only the main hit and its line happen.
        if(possibleTargets.Count > 0)
        {
            // Int Random.Range excludes Count, so every candidate index from 0 to Count-1 is
            // possible.
            EnemyEncounterActor target = possibleTargets[UnityEngine.Random.Range(0, possibleTargets.Count)];

            PerformDamage(false, target, 0.075f, 4);
            // The second line starts at the first target's centre, so the stare appears to bounce
            // on to the neighbour.
            SetupLine(currentEnemyTarget.transform.position + currentEnemyTarget.transform.up * currentEnemyTarget.centerHeight, 
                target.transform.position + target.transform.up * target.centerHeight);
        }
    }

    private void SetupLine(Vector3 startPos, Vector3 targetPos)
    {
        // The line is parented to this move's transform.
        GameObject newLine = Instantiate(stareLinePrefab, transform);
        newLine.GetComponent<LineRenderer>().SetPosition(0, startPos);
        newLine.GetComponent<LineRenderer>().SetPosition(1, targetPos);

        // Appends to stareLines, which must already exist.
        stareLines.Add(newLine);
    }

    private void EndLikeUs()
    {
        // Entries that are already destroyed are skipped by the null check.
        foreach (GameObject line in stareLines)
        {
            if (line != null)
                Destroy(line.gameObject);
        }

        EndMove();
    }
}
