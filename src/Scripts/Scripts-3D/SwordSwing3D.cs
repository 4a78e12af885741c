/*
 * Plays the sword's sound and swing animation, then blocks further swings until EndSwing runs;
 * AttemptHit forwards to Player3D so the enemy currently in the player's sight is killed.
 */
using UnityEngine;

public class SwordSwing3D : MonoBehaviour
{
    private bool canSwing = true;

    public void Swing()
    {
        if (canSwing)
        {
            GetComponent<AudioSource>().Play();
            GetComponent<Animator>().SetTrigger("Swing");
            canSwing = false;
        }
    }

    /// <summary>
    /// Uses the enemy Player3D targets at the moment of this call, not when the swing began.
    /// </summary>
    public void AttemptHit()
    {
        Player3D.player.AttemptSwordHit();
    }

    public void EndSwing()
    {
        canSwing = true;
    }
}
