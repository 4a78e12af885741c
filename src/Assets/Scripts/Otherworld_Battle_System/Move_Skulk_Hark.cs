/*
 * Fires one laser per performer under the first child, each at a randomly chosen friendly actor.
 * BeginMove triggers the intro and prepare-fire animations, builds a pattern holding a target
 * index and a delay for each performer, and turns on firing. Update then holds for one second,
 * counts down each entry's delay and fires from the performer with the same index. After the last
 * shot it waits 1.75 s and ends the move.
 */
using System.Collections.Generic;
using UnityEngine;

public class Move_Skulk_Hark : EnemyEncounterMove
{
    // time to wait after the last shot before ending the move
    private float waitTimer = 1.75f;

    [SerializeField] private GameObject lazerPrefab;
    [SerializeField] private Transform lazerFireSrc;
    private bool waitingForEnd = false;

    // firing
    private int totalFireCount = 5;
    /// <summary>
    /// Shots fired so far; reaching totalFireCount stops firing and starts the end wait.
    /// </summary>
    private int fireCount = 0;

    // drum sounds
    [SerializeField] private AudioClip[] drumSounds;

    //preview
    private bool playingSounds;
    private List<HarkFireData> firePattern;
    /// <summary>
    /// Seconds left before the shot at curFireIndex; each delay counts from the previous shot.
    /// </summary>
    private float curFireDelay;
    private int curFireIndex;
    private bool firing;
    
    // fire
    private float preFireDelay;

    public override void BeginMove()
    {
        waitTimer = 1.75f;
        fireCount = 0;
        // One shot per performer: the pattern length and shot count follow the child count, which
        // must be at least one because firePattern[0] is read below.
        totalFireCount = this.transform.GetChild(0).childCount;

        foreach (Transform child in this.transform.GetChild(0))
        {
            child.GetComponent<Animator>().SetTrigger("move_hark_intro");
        }

        // Firing starts one second after BeginMove; ProcessFiring holds off until this runs out.
        preFireDelay = 1f;

        GeneratePattern();
        curFireIndex = 0;
        curFireDelay = firePattern[0].preDelay;
        foreach (Transform child in this.transform.GetChild(0))
        {
            child.GetComponent<Animator>().SetTrigger("move_hark_preparefire");
        }

        firing = true;
        base.BeginMove();
    }

    private void GeneratePattern()
    {
        firePattern = new List<HarkFireData>();
        for (int i = 0; i < totalFireCount; i++)
        {
            HarkFireData newData = new HarkFireData();
            // Random.Range with ints excludes the count, so targetID is always a valid
            // friendlyTeam index.
            newData.targetID = Random.Range(0, EncounterController.currentEncounter.friendlyTeam.Count);
            // The first shot waits 0.5 s; each later one waits 0.25 to 1 s after the one before
            // it.
            if (i == 0)
            {
                newData.preDelay = 0.5f;
            }
            else
            {
                newData.preDelay = Random.Range(0.25f, 1f);
            }
            firePattern.Add(newData);
        }
    }

    // Update is called once per frame
    new void Update ()
    {
        if (firing)
        {
            ProcessFiring();
        }
		
        // waitTimer counts down the 1.75 s after the last shot, then base.EndMove ends the move.
        if (waitingForEnd)
        {
            waitTimer -= Time.deltaTime;
            if (waitTimer <= 0)
            {
                waitingForEnd = false;
                base.EndMove();
            }
        }

        // Runs the base per-frame move logic every frame, whether or not firing is on.
        base.UpdateMove();
	}

    private void PreviewPattern()
    {
        curFireDelay -= Time.deltaTime;
        if (curFireDelay <= 0)
        {
            transform.GetChild(0).GetChild(curFireIndex).GetComponent<Animator>().SetTrigger("move_hark_hatjump");
            GetComponent<AudioSource>().PlayOneShot(drumSounds[firePattern[curFireIndex].targetID]);
            curFireIndex++;
            if (curFireIndex < firePattern.Count)
            {
                curFireDelay = firePattern[curFireIndex].preDelay;
            }
        }
        if (curFireIndex >= firePattern.Count)
        {
            foreach (Transform child in this.transform.GetChild(0))
            {
                child.GetComponent<Animator>().SetTrigger("move_hark_preparefire");
            }
            curFireIndex = 0;
            curFireDelay = firePattern[0].preDelay;
            playingSounds = false;
            firing = true;
        }
    }

    private void ProcessFiring()
    {
        // Example with delays 0.5, 0.8 and 0.3: after the one-second hold, shots go out about 1.5,
        // 2.3 and 2.6 s after BeginMove, and the move ends near 4.35 s.
        if (preFireDelay > 0)
        {
            preFireDelay -= Time.deltaTime;
            return;
        }
        // Stops reading past the pattern once every shot is out.
        if (curFireIndex >= firePattern.Count)
        {
            return;
        }
        curFireDelay -= Time.deltaTime;
        if (curFireDelay <= 0)
        {
            FireHarkLazer(firePattern[curFireIndex].targetID);
            curFireIndex++;
            if (curFireIndex < firePattern.Count)
            {
                curFireDelay = firePattern[curFireIndex].preDelay;
            }
        }
    }

    private void FireHarkLazer(int target)
    {
        // curFireIndex still names the shooting performer here; ProcessFiring increments it after
        // this returns.
        transform.GetChild(0).GetChild(curFireIndex).GetComponent<Animator>().SetTrigger("move_hark_fire");
        fireCount++;
        // The laser is parented under the performer's third child, placed at its origin, then
        // pointed at the pattern's target.
        GameObject lazer = Instantiate(lazerPrefab, transform.GetChild(0).GetChild(curFireIndex).GetChild(2));
        lazer.transform.localPosition = Vector3.zero;
        lazer.GetComponent<SkulkLazer>().Initiate(EncounterController.currentEncounter.friendlyTeam[target], this);
        if (fireCount >= totalFireCount)
        {
            firing = false;
            waitingForEnd = true;
        }
    }
}

/// <summary>
/// One shot: targetID indexes friendlyTeam, and preDelay is the seconds to wait after the previous
/// shot.
/// </summary>
class HarkFireData
{
    public int targetID;
    public float preDelay;
}
