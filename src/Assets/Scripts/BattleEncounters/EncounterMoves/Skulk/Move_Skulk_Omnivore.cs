/*
 * Runs an enemy move in which each performer under the first child launches a hat through its
 * SkulkOmnivore component. ReturnHat counts hats as they come back, and once every performer's hat
 * is in, the move ends with a chance of a self-buff. With a single performer the move instead
 * hands off to the Hark move on the same object. The public sound methods wrap PlaySound, and the
 * assemble clip plays at most once per move.
 */
using UnityEngine;

public class Move_Skulk_Omnivore : EnemyEncounterMove
{
    // state
    private int totalHats;
    private bool playedAssembleSound;

    [Header("Omnivore Sounds")]
    [SerializeField] private AudioSource hatAmbienceSrc;
    [SerializeField] private AudioClip swallowSound;
    [SerializeField] private AudioClip assembleSound;
    [SerializeField] private AudioClip[] launchSounds;
    [SerializeField] private AudioClip impactSound;

    public override void BeginMove()
    {
        playedAssembleSound = false;
        // A lone performer runs Hark instead; that path ends through Hark's own end, so the
        // modifier roll in EndMove does not happen.
        if (this.transform.GetChild(0).childCount == 1)
        {
            GetComponent<Move_Skulk_Hark>().BeginMove();
        }
        else
        {
            // Reset before the performers start, so ReturnHat counts only this move's hats.
            totalHats = 0;
            for (int i = 0; i < this.transform.GetChild(0).childCount; i++)
            {
                // Each performer is started with its own child index.
                this.transform.GetChild(0).GetChild(i).GetComponent<SkulkOmnivore>().BeginOmnivore(this, i);
            }
        }
    }

    public void ReturnHat()
    {
        totalHats++;
        // The move ends once returns reach the performer count, e.g. with three performers it ends
        // on the third call.
        if (totalHats >= this.transform.GetChild(0).childCount)
        {
            hatAmbienceSrc.Stop();
            EndMove();
        }
    }

    public override void EndMove()
    {
        if(RollChance(30))
        {
            // Random.Range with ints excludes the upper bound, so rand is 0 to 3 and exactly one
            // of the four modifiers is applied.
            int rand = Random.Range(0, 4);
            if (rand == 0)
            {
                GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Good_Vibes, 0, false);
            }
            else if (rand == 1)
            {
                GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Muscle_Memory, 0, false);
            }
            else if (rand == 2)
            {
                GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Emotional_Barrier, 0, false);
            }
            else if (rand == 3)
            {
                GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Positive_Attitude, 0, false);
            }
        }
        base.EndMove();
    }

    public void PlaySwallowSound()
    {
        PlaySound(swallowSound);
    }

    public void PlayAssembleSound()
    {
        // The flag is reset in BeginMove, so several calls within one move produce a single
        // assemble sound.
        if (!playedAssembleSound)
        {
            PlaySound(assembleSound);
        }
        playedAssembleSound = true;
    }

    public void PlayLaunchHatSound()
    {
        // The index stays inside the array because the int upper bound is exclusive; an empty
        // array would throw.
        PlaySound(launchSounds[Random.Range(0, launchSounds.Length)]);
    }

    public void PlayImpactSound()
    {
        PlaySound(impactSound);
    }

    public void BeginAmbience()
    {
        hatAmbienceSrc.Play();
    }
}
