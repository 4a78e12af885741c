/*
 * Flies a spinning boomerang from one friendly target to the next, dealing damage on each hit. It
 * then returns to a point above the thrower, reports success and destroys itself. The target list
 * is consumed from the front: a collision with targetActors[0] damages and removes it, and Update
 * then heads for the new first entry or, once the list is empty, for the start point.
 */
using System.Collections.Generic;
using UnityEngine;

public class MageBoomerang : MonoBehaviour
{
    [SerializeField]
    private float spinSpeed;
    [SerializeField]
    private float tossSpeed;
    [SerializeField]
    private AudioClip impactSound;

    private Vector3 currentTarget;
    private List<FriendlyEncounterActor> targetActors;
    private Vector3 startPos;
    private EnemyEncounterMove initiator;
    private float targetDamage;

    private bool initiated;

    private Vector3 returnDir;

    private bool hit;

    public void Initiate(EnemyEncounterMove initiator, List<FriendlyEncounterActor> targets, float targetDamage = 15f)
    {
        // Keeps the caller's list reference rather than a copy, so removing hit targets also
        // empties the list the thrower holds.
        targetActors = targets;
        // The return point is 1.5 units above the thrower, which is where Move_MMage_BoomToss
        // spawns the boomerang.
        startPos = initiator.transform.position + (initiator.transform.up * 1.5f);
        this.initiator = initiator;
        initiated = true;
        if (ThemBattleController.isFinalFight)
        {
            GetComponent<AudioSource>().enabled = false;
        }
    }

    private void Update()
    {
        transform.Rotate(Vector3.forward * Time.deltaTime * spinSpeed);
        if(initiated)
        {
            // Re-aims at the current target's center every frame so a moving target is still
            // reached, and the thrower focuses on it.
            if(targetActors.Count > 0)
            {
                initiator.Focus(targetActors[0]);
                transform.position = Vector3.MoveTowards(transform.position, targetActors[0].transform.position
                    + (targetActors[0].transform.up * targetActors[0].centerHeight), 
                    Time.deltaTime * tossSpeed);
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, startPos, 
                    Time.deltaTime * tossSpeed);
                // Within 0.1 units of the start point the flight ends, and clearing initiated
                // keeps Return from being called again.
                if(Vector3.Distance(transform.position, startPos) <= 0.1f)
                {
                    initiated = false;
                    Return();
                }
            }
        }
    }

    private void Return()
    {
        initiator.UnFocus();
        initiator.Succeed();
        Destroy(gameObject);
    }

    private void OnCollisionEnter(Collision other)
    {
        // Only the first remaining target counts; contact with any other actor on the way is
        // ignored.
        if(targetActors.Count > 0 && other.gameObject.GetComponent<FriendlyEncounterActor>() == targetActors[0])
        {
            initiator.PlaySound(impactSound);
            initiator.PerformDamage(false, targetActors[0]);
            targetActors.RemoveAt(0);
        }
    }
}
