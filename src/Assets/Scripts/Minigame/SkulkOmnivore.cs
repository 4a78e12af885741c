/*
 * Handles one Skulk's part in the omnivore move and relays sounds, the hat's return and damage to
 * the initiating move, so BeginOmnivore must run first. BeginLevitating swaps the visible fake hat
 * for the real one at the same spot and starts its particles. ReturnHat undoes that swap and calls
 * back the initiator.
 */
using UnityEngine;

public class SkulkOmnivore : MonoBehaviour
{
    private Move_Skulk_Omnivore initiator;
    private bool levitating;
    [SerializeField]
    private SkulkHat myHat;
    [SerializeField]
    public GameObject fakeHat;
    private int hatIndex;
    private bool stopped;
    public void BeginOmnivore(Move_Skulk_Omnivore src, int index)
    {
        initiator = src;
        GetComponent<Animator>().ResetTrigger("skulk_idlel");
        GetComponent<Animator>().SetTrigger("move_omnivore_eat");
        // Stored one-based and passed to the hat's Setup as 1f * hatIndex, so index 0 gives 1 and
        // index 2 gives 3.
        hatIndex = index + 1;
        myHat.gameObject.SetActive(true);
        myHat.GetComponent<SpriteRenderer>().enabled = false;
        stopped = false;
    }

    private void BeginLevitating()
    {
        // stopped is set by ReturnHat and cleared only by BeginOmnivore, which keeps levitation
        // from restarting after the hat has returned.
        if (levitating || stopped)
            return;
        initiator.BeginAmbience();
        initiator.PlayAssembleSound();
        levitating = true;
        fakeHat.gameObject.SetActive(false);
        myHat.transform.position = fakeHat.transform.position;
        myHat.Setup(this, 1f * hatIndex);
        myHat.gameObject.SetActive(true);
        myHat.GetComponent<SpriteRenderer>().enabled = true;
        myHat.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
    }

    public void PlayTossSound()
    {
        initiator.PlayLaunchHatSound();
    }
    private void PlaySwallowFood()
    {
        initiator.PlaySwallowSound();
    }

    public void ReturnHat()
    {
        stopped = true;
        levitating = false;
        myHat.GetComponent<SpriteRenderer>().enabled = false;
        myHat.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
        fakeHat.SetActive(true);
        GetComponent<Animator>().SetTrigger("skulk_idlel");
        initiator.ReturnHat();
    }
    public void AttemptDamage(FriendlyEncounterActor target)
    {
        initiator.PlayImpactSound();
        initiator.PerformDamage(false, target);
    }
}
