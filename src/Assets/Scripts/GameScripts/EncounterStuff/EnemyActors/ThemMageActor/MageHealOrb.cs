/*
 * Drives one heal orb. It rises along the caster's up axis, teleports 10 units above its assigned
 * friendly target and falls onto it. On contact it heals the caster, damages the target and
 * reports to the caster, which ends the move after the last orb.
 */
using UnityEngine;

public class MageHealOrb : MonoBehaviour
{
    private FriendlyEncounterActor target;
    private Move_MMage_Heal initiator;

    /// <summary>
    /// 0 while rising, 1 while falling.
    /// </summary>
    private int moveState;
    [SerializeField]
    private float ascendSpeed;
    [SerializeField]
    private float descendSpeed;

    private float teleportY;
    [SerializeField]
    private AudioClip fallSound;
    [SerializeField]
    private AudioClip impactSound;
    private bool playedFall;

    public void Initiate(Move_MMage_Heal src, FriendlyEncounterActor target)
    {
        moveState = 0;
        initiator = src;
        this.target = target;
        teleportY = 15f;
    }

    private void Update()
    {
        if(moveState == 0)
        {
            transform.Translate(initiator.transform.up * Time.deltaTime * ascendSpeed);
            // Tests local position against 15, so the switch depends on the orb's height in its
            // parent's space.
            if(transform.localPosition.y > teleportY)
            {
                moveState = 1;
                transform.position = (target.transform.position) + (target.transform.up * 10f);
            }
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position,
                Time.deltaTime * descendSpeed);
            if(!playedFall)
            {
                // Plays the falling sound once, when the vertical gap to the target drops below 5
                // units.
                if(Mathf.Abs(transform.position.y - target.transform.position.y) < 5f)
                {
                    initiator.PlaySound(fallSound);
                    playedFall = true;
                }
            }
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.GetComponent<FriendlyEncounterActor>() != null
            && other.gameObject.GetComponent<FriendlyEncounterActor>() == target)
        {
            // A perfect block denies the heal entirely, while a normal block is passed on so
            // PerformHeal gives half. Damage and the orb count happen either way.
            if(!other.gameObject.GetComponent<FriendlyEncounterActor>().perfectBlocking)
            {
                initiator.PerformHeal(other.gameObject.GetComponent<FriendlyEncounterActor>().normalBlocking);
            }
            initiator.PlaySound(impactSound);
            initiator.PerformDamage(false, target);
            initiator.IncreaseOrbCount();
            Destroy(gameObject);
        }
    }
}
