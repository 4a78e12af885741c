/*
 * Runs the mage's boomerang attack. BeginMove starts fading in a darkness sprite, and once it
 * reaches half alpha the path viewer is shown the friendly team. The viewer then calls SetTargets
 * and BeginToss, which is when the base move actually begins. TossBoomerang spawns a boomerang
 * with the stored targets, and EndBoomerangMove fades the darkness out and ends the move.
 */
using System.Collections.Generic;
using UnityEngine;

public class Move_MMage_BoomToss : EnemyEncounterMove
{
    [SerializeField]
    private GameObject boomerangPrefab;
    [SerializeField]
    private GameObject darknessViewer;
    [SerializeField]
    private GameObject pathViewer;
    private bool showingPath;

    private bool hidingDark;

    private List<FriendlyEncounterActor> targets;

    [Header("Mage Toss Sounds")]
    [SerializeField]
    private AudioClip throwSound;
    [SerializeField]
    private AudioClip catchSound;

    /// <summary>
    /// The base BeginMove is held back until BeginToss, so the move proper starts only after the
    /// path preview.
    /// </summary>
    public override void BeginMove()
    {
        showingPath = true;
        hidingDark = false;
    }

    private void Update()
    {
        if(showingPath)
        {
            ShowPath();
        }

        if(hidingDark)
        {
            darknessViewer.GetComponent<SpriteRenderer>().color -= new Color(0f, 0f, 0f, 2.5f * Time.deltaTime);
            if(darknessViewer.GetComponent<SpriteRenderer>().color.a <= 0f)
            {
                hidingDark = false;
            }
        }
        UpdateMove();
    }

    public void SetTargets(List<FriendlyEncounterActor> targets)
    {
        this.targets = targets;
    }

    public void BeginToss()
    {
        base.BeginMove();
    }

    private void ShowPath()
    {
        // Fades in at 2.5 alpha per second, taking about 0.2 s to reach 0.5, then pins the color
        // to white at exactly 0.5 alpha.
        if(darknessViewer.GetComponent<SpriteRenderer>().color.a < 0.5f)
        {
            darknessViewer.GetComponent<SpriteRenderer>().color += new Color(0f, 0f, 0f, 2.5f * Time.deltaTime);
        }
        else
        {
            darknessViewer.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
            pathViewer.gameObject.SetActive(true);
            pathViewer.GetComponent<MagePathViewer>().ShowPath(EncounterController.currentEncounter.friendlyTeam);
            showingPath = false;
        }
    }

    public void TossBoomerang()
    {
        PlayThrowSound();
        GameObject boomerang = Instantiate(boomerangPrefab, transform.position
            + (transform.up * 1.5f), Quaternion.identity);
        // The stored targets list is passed by reference, and the boomerang empties it as it hits.
        boomerang.GetComponent<MageBoomerang>().Initiate(this, targets, baseDamage);
        // Spawned 1.5 units above this object in world space, then parented to it.
        boomerang.transform.parent = transform;
    }

    public void EndBoomerangMove()
    {
        hidingDark = true;
        EndMove();
    }

    private void PlayThrowSound()
    {
        PlaySound(throwSound);
    }

    private void PlayCatchSound()
    {
        PlaySound(catchSound);
    }
}
