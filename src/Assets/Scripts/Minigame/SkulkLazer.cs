/*
 * Moves a projectile toward one friendly actor's centre at lazerSpeed units per second, following
 * the actor as it moves; Initiate must run before the first Update. Only contact with that actor
 * triggers the impact sound, removes the projectile and applies damage through the source move.
 */
using UnityEngine;

public class SkulkLazer : MonoBehaviour
{
    private FriendlyEncounterActor target;
    private Move_Skulk_Hark src;
    [SerializeField]
    private float lazerSpeed;
    [SerializeField]
    private AudioClip[] fireSounds;
    [SerializeField]
    private AudioClip impactSound;
    public void Initiate(FriendlyEncounterActor t, Move_Skulk_Hark source)
    {
        target = t;
        src = source;
        src.PlaySound(fireSounds[Random.Range(0, fireSounds.Length)]);
        Vector3 dir = ((target.transform.position + target.transform.up * target.centerHeight) - transform.position).normalized;

        transform.right = -dir;

        // Keeps only the Z angle from the aim so that the projectile stays flat in its plane.
        transform.localEulerAngles = new Vector3(0f, 0f, transform.localEulerAngles.z);

    }
    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, target.transform.position + target.transform.up * target.centerHeight, Time.deltaTime * lazerSpeed);
    }
    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.GetComponent<FriendlyEncounterActor>() != null)
        {
            if (other.gameObject.GetComponent<FriendlyEncounterActor>()==target)
            {
                src.PlaySound(impactSound);
                Destroy(gameObject);
                src.PerformDamage(false, target);
            }
        }
    }
}
