/*
 * Previews the boomerang route. ShowPath shuffles the living friendly targets, and Update moves
 * this marker through each target's center and back to its own starting position, pausing and
 * playing a sound at each stop. When the path is done it hands the shuffled list to the parent
 * Move_MMage_BoomToss, starts the toss and hides itself, so the boomerang follows the order just
 * shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagePathViewer : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed = 20f;
    [SerializeField]
    private float waitTimer = .2f;
    private List<Vector3> pathPoints;
    private bool showingPath;
    private List<FriendlyEncounterActor> targets;

    [SerializeField]
    private AudioClip[] pathSounds;
    [SerializeField]
    private AudioClip returnSound;
    private int pathSoundIndex;

    public void ShowPath(List<FriendlyEncounterActor> targets)
    {
        // Null entries are dropped, so empty team slots are not visited.
        List<FriendlyEncounterActor> tempTargets = new List<FriendlyEncounterActor>();
        foreach (FriendlyEncounterActor a in targets)
        {
            if(a != null)
            {
                tempTargets.Add(a);
            }
        }
        pathSoundIndex = 0;
        pathPoints = new List<Vector3>();
        // Fisher–Yates shuffle: each slot swaps with a random slot at or after it, which makes
        // every order equally likely.
        for (int i = 0; i < tempTargets.Count; i++)
        {
            FriendlyEncounterActor temp = tempTargets[i];
            int randomIndex = Random.Range(i, tempTargets.Count);
            tempTargets[i] = tempTargets[randomIndex];
            tempTargets[randomIndex] = temp;
        }

        // A separate list is kept for the toss, because pathPoints is consumed as the marker
        // moves.
        this.targets = new List<FriendlyEncounterActor>();
        foreach (FriendlyEncounterActor a in tempTargets)
        {
            this.targets.Add(a);
        }

        foreach (FriendlyEncounterActor a in tempTargets)
        {
            pathPoints.Add(a.transform.position + (a.transform.up * a.centerHeight));
        }

        // The final point is the marker's position at the time of the call, so the marker returns
        // there.
        pathPoints.Add(transform.position);

        showingPath = true;
    }

    private void Update()
    {
        if(showingPath)
        {
            // waitTimer is the pause between stops: 0.2 s between points and 0.5 s after the last
            // one before the toss begins.
            if(waitTimer <= 0f)
            {
                if(pathPoints.Count > 0)
                {
                    transform.position = Vector3.MoveTowards(transform.position, pathPoints[0],
                        Time.deltaTime * moveSpeed);
                    if (Vector3.Distance(transform.position, pathPoints[0]) <= 0.1f)
                    {
                        if(!ThemBattleController.isFinalFight)
                        {
                            // Reaching the last point plays the return sound, and earlier points
                            // play pathSounds in order, one per target. In the final fight no
                            // sounds play.
                            if(pathPoints.Count == 1)
                            {
                                transform.parent.GetComponent<Move_MMage_BoomToss>().PlaySound(returnSound);
                            }
                            else
                            {
                                transform.parent.GetComponent<Move_MMage_BoomToss>().PlaySound(pathSounds[pathSoundIndex]);
                                pathSoundIndex++;
                            }
                        }
                        waitTimer = .2f;
                        pathPoints.RemoveAt(0);
                        if (pathPoints.Count == 0)
                        {
                            waitTimer = 0.5f;
                        }
                    }
                }
            }
            // Counts down every frame, so while moving it only grows more negative; only an
            // arrival sets it back to a positive pause.
            waitTimer -= Time.deltaTime;
            if (pathPoints.Count == 0 && waitTimer <= 0f)
            {
                showingPath = false;
                transform.parent.GetComponent<Move_MMage_BoomToss>().SetTargets(targets);
                transform.parent.GetComponent<Move_MMage_BoomToss>().BeginToss();
                gameObject.SetActive(false);
            }
        }
    }
}
