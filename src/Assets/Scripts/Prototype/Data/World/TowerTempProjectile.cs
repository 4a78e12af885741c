using UnityEngine;

public class TowerTempProjectile : MonoBehaviour
{
    Move_TheBand_TowerOfTemp src;
    EnemyEncounterActor target;

    [SerializeField] float launchSpeed = 12.75f;
    [SerializeField] GameObject musicNoteParticle;

    float spinSpeed = -850;
    bool failed;

    AudioClip impactSound;

    /// <summary>
    /// Record references, set a timer after which a failed projectile is destroyed
    /// </summary>
    public void Setup(Move_TheBand_TowerOfTemp src, EnemyEncounterActor target, bool failed = false, AudioClip impactSound = null)
    {
        this.impactSound = impactSound;

        this.src = src;
        this.target = target;
        this.failed = failed;

        // A dropped instrument never hits anything, so it is removed after 2.75 s. A thrown one is
        // removed only on impact.
        if (failed)
            Destroy(this.gameObject, 2.75f);

        // Detached from the thrower so it moves in world space.
        transform.parent = null;
    }

    // Spin, then move towards the target or fall away when failed
    void Update()
    {
        transform.Rotate(Vector3.forward * Time.deltaTime * spinSpeed);

        // Homes on the target's centre at launchSpeed. A failed or targetless projectile instead
        // falls down-right along (1, -1) times 8.75, about 12.4 units per second, since the vector
        // isn't normalized.
        if (target != null && !failed)
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position + (target.transform.up * target.centerHeight), Time.deltaTime * launchSpeed);
        else
            transform.Translate(new Vector3(1, -1, 0) * Time.deltaTime * 8.75f, Space.World);
    }

    // When the projectile hits the target, spawn some particles and apply its damage
    private void OnCollisionEnter(Collision other)
    {
        // Dropped and targetless projectiles never deal damage.
        if (target == null || failed)
            return;

        if (other.gameObject == target.gameObject)
        {
            GameObject newNote = Instantiate(musicNoteParticle);
            newNote.transform.parent = null;
            newNote.transform.position = transform.position;
            Destroy(newNote, 0.6f);

            src.PerformDamage(true, null, 0.075f, -1, false);

            src.AddInstrument();    // Used to determine how much damage
            src.PlaySound(impactSound);

            Destroy(this.gameObject);
        }
    }
}
