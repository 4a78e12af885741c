using UnityEngine;

/// <summary>
/// Controls the behavior of the Baby Bean Projectiles.
/// </summary>
public class BabyBeanProjectile : MonoBehaviour
{
    //Component references.
    /// <summary>
    /// Reference to the EnemyActor (generally the primary target).
    /// </summary>
    private EnemyEncounterActor targetEnemy;
    /// <summary>
    /// Reference to the FriendlyActor that created the projectile.
    /// </summary>
    private FriendlyEncounterMove initiator;

    //Component references.
    /// <summary>
    /// The projectile's rigidbody component.
    /// </summary>
    private Rigidbody myBody;

    /// <summary>
    /// Determines if the object has hit an enemy already.
    /// </summary>
    private bool hitEnemy;

    private float throwSpeed;
    private float smashIntensity;

    private int damage = 1;

    private AudioClip impactSound;

    //Handles initial variable assignment.
    private void Start()
    {
        // Fetched here for normal flight. Ragdoll fetches it again because Fail calls it in the
        // same frame as Instantiate, before Start has run.
        myBody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Initializes all variables needed. NOTE*** Must be called in order for obj to retain it's refrences and logic.
    /// </summary>
    public void Launch(FriendlyEncounterMove src, EnemyEncounterActor targetEnemy = null, float throwSpeed = 40.0f, float smashIntensity = 300, 
                        AudioClip impactSound = null)
    {
        this.impactSound = impactSound;

        this.initiator = src;
        this.throwSpeed = throwSpeed;
        this.targetEnemy = targetEnemy;
        this.smashIntensity = smashIntensity;

        //Interpolate sprite.
        GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1.0f);
        // Copies the launcher's current interpolation so the projectile's sprite matches the actor
        // that threw it.
        GetComponent<CharacterSpriteInterpolater>().SetInterpolation(src.GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
        GetComponent<CharacterSpriteInterpolater>().UpdateSprite();


    }

    //Handles object movement.
    private void Update()
    {
        // With no target the projectile isn't steered, which leaves it to physics after Ragdoll.
        if (targetEnemy != null)
        {
            // MoveTowards never overshoots and re-reads the target each frame. At throwSpeed 40
            // and 60 fps it moves about 0.67 units per frame.
            transform.position = Vector3.MoveTowards(transform.position, targetEnemy.CenterPosition(), Time.deltaTime * throwSpeed);
        }
    }

    public void SetDamage(int newDamage)
    {
        damage = newDamage;
    }


    /// <summary>
    /// Spazzes the obj out and makes sure it doesnt leave the players view.
    /// </summary>
    public void Ragdoll()
    {
        //Get obj rigib body and lock some of its axis in place.
        myBody = GetComponent<Rigidbody>();
        myBody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationX;
        myBody.useGravity = true;

        //Disable obj collider.
        GetComponent<BoxCollider>().enabled = false;

        //Apply smash force.
        myBody.AddForce(new Vector3(1.0f, 1.0f, 0.0f) * smashIntensity);
        //Spin object.
        myBody.AddTorque(Vector3.forward * -80.0f);
    }

    private void HitEnemy()
    {
        initiator.PlaySound(impactSound);
        initiator.PerformDamage(false, targetEnemy, 0.0075f, -1);
        Ragdoll();
        // Clearing the target stops Update from pulling the ragdoll back, and hitEnemy blocks a
        // second hit from later contacts.
        targetEnemy = null;
        hitEnemy = true;
        // The 2.5 s delay lets the smash and spin play before removal.
        Destroy(gameObject, 2.5f);
    }

    //Used to handle projectiles hitting the target.
    private void OnCollisionEnter(Collision other)
    {
        if(other.gameObject == targetEnemy.gameObject && hitEnemy == false)
        {
            HitEnemy();
        }
    }
}
