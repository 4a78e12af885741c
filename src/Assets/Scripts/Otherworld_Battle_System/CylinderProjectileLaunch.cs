/*
 * Runs the cylinder attack in two phases. While loading, Update flies the cone, then the sphere,
 * then the cube to a point above the launcher. Each arrival hides that shape, shows its slot under
 * the first child with particles and a sound, and puts the shape back where Begin found it. A 1.5
 * s pause then triggers the animator's begin_firing, and each FireNextShape call empties a slot
 * and launches the same-index CylinderProjectile under the second child at a random friendly
 * actor. Projectiles report hits and returns here, and the third return ends the move.
 */
using UnityEngine;

public class CylinderProjectileLaunch : MonoBehaviour
{
    // references
    [SerializeField] private Transform coneTransform;
    [SerializeField] private Transform sphereTransform;
    [SerializeField] private Transform cubeTransform;
    /// <summary>
    /// Serialized, but Begin sets it true and Update clears it once the pre-fire pause ends.
    /// </summary>
    [SerializeField] private bool loading;
    /// <summary>
    /// 0 cone, 1 sphere, 2 cube, 3 pause before firing.
    /// </summary>
    private int loadState = 0;
    [SerializeField] private float loadSpeed;
    [SerializeField] private float centerHeight = 0.5f;
    [SerializeField] private GameObject coneParticles;
    [SerializeField] private GameObject sphereParticles;
    [SerializeField] private GameObject cubeParticles;
    private Move_ShapeGang_CylinderFire initiator;
    /// <summary>
    /// World positions captured in Begin; each shape is put back here after it merges, while it is
    /// still hidden.
    /// </summary>
    private Vector3 originalConePosition;
    private Vector3 originalSpherePosition;
    private Vector3 originalCubePosition;
    [SerializeField] private Transform shapeFirePosition;

    // pre-fire variables
    private float prepareTimer = 1.5f;

    // firing variables
    private int fireCount = 0;
    /// <summary>
    /// Counts projectiles that have come home; the third return ends the move.
    /// </summary>
    private int returnedCount = 0;

    [Header("Cylinder Launch Sounds")]
    [SerializeField] private AudioClip cubeAssemble;
    [SerializeField] private AudioClip sphereAssemble;
    [SerializeField] private AudioClip coneAssemble;
    [SerializeField] private AudioClip fireSound;

    public void Begin(Move_ShapeGang_CylinderFire src)
    {
        fireCount = 0;
        loading = true;
        initiator = src;
        returnedCount = 0;

        // Positions must be recorded before loading moves the shapes, so each can be reset to
        // where it started.
        originalCubePosition = cubeTransform.position;
        originalConePosition = coneTransform.position;
        originalSpherePosition = sphereTransform.position;
        loadState = 0;
        prepareTimer = 1.5f;
    }

    private void Update()
    {
        if (loading)
        {
            if (loadState == 0)
            {
                // The target is centerHeight along the launcher's up; being within 0.1 units
                // counts as arrival.
                coneTransform.position = Vector3.MoveTowards(coneTransform.position, transform.position + transform.up * centerHeight, Time.deltaTime * loadSpeed);
                if (Vector3.Distance(coneTransform.position, transform.position + transform.up * centerHeight) <= 0.1f)
                {
                    coneTransform.gameObject.SetActive(false);
                    // The cone fills slot 2, the sphere slot 1 and the cube slot 0, each placed
                    // one unit up locally.
                    transform.GetChild(0).GetChild(2).localPosition = new Vector3(0, 1, 0);
                    transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
                    GameObject particles = GameObject.Instantiate(coneParticles);
                    particles.transform.position = transform.GetChild(0).GetChild(2).transform.position;
                    Destroy(particles, 0.5f);
                    initiator.PlaySound(coneAssemble);
                    loadState += 1;
                    // The shape is moved back only after it has been deactivated, so the jump is
                    // never seen.
                    coneTransform.position = originalConePosition;
                }
            }
            else if (loadState == 1)
            {
                sphereTransform.position = Vector3.MoveTowards(sphereTransform.position, transform.position + transform.up * centerHeight, Time.deltaTime * loadSpeed);
                if (Vector3.Distance(sphereTransform.position, transform.position + transform.up * centerHeight) <= 0.1f)
                {
                    sphereTransform.gameObject.SetActive(false);
                    transform.GetChild(0).GetChild(1).localPosition = new Vector3(0, 1, 0);
                    transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                    GameObject particles = GameObject.Instantiate(sphereParticles);
                    particles.transform.position = transform.GetChild(0).GetChild(1).transform.position;
                    Destroy(particles, 0.5f);
                    initiator.PlaySound(sphereAssemble);
                    loadState += 1;
                    sphereTransform.position = originalSpherePosition;
                }
            }
            else if (loadState == 2)
            {
                cubeTransform.position = Vector3.MoveTowards(cubeTransform.position, transform.position + transform.up * centerHeight, Time.deltaTime * loadSpeed);
                if (Vector3.Distance(cubeTransform.position, transform.position + transform.up * centerHeight) <= 0.1f)
                {
                    cubeTransform.gameObject.SetActive(false);
                    transform.GetChild(0).GetChild(0).localPosition = new Vector3(0, 1, 0);
                    transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    GameObject particles = GameObject.Instantiate(cubeParticles);
                    particles.transform.position = transform.GetChild(0).GetChild(0).transform.position;
                    Destroy(particles, 0.5f);
                    initiator.PlaySound(cubeAssemble);
                    loadState += 1;
                    cubeTransform.position = originalCubePosition;
                }
            }
            else if (loadState == 3)
            {
                // 1.5 s after the cube merges, the begin_firing trigger fires and loading stops.
                prepareTimer -= Time.deltaTime;
                if (prepareTimer <= 0)
                {
                    GetComponent<Animator>().SetTrigger("begin_firing");
                    loading = false;
                }
            }
        }
    }

    private void FireNextShape()
    {
        if (fireCount == 0)
        {
            GameObject particles = GameObject.Instantiate(coneParticles);
            particles.transform.position = shapeFirePosition.position;
            Destroy(particles, 0.5f);
        }
        else if (fireCount == 1)
        {
            GameObject particles = GameObject.Instantiate(sphereParticles);
            particles.transform.position = shapeFirePosition.position;
            Destroy(particles, 0.5f);
        }
        else if (fireCount == 2)
        {
            GameObject particles = GameObject.Instantiate(cubeParticles);
            particles.transform.position = shapeFirePosition.position;
            Destroy(particles, 0.5f);
        }

        // Hides the loaded slot and arms the projectile with the same index; Setup runs before
        // activation, so its first Update already has the new target.
        transform.GetChild(0).GetChild(fireCount).gameObject.SetActive(false);
        transform.GetChild(1).GetChild(fireCount).GetComponent<CylinderProjectile>().Setup(this, EncounterController.currentEncounter.friendlyTeam[Random.Range(0, EncounterController.currentEncounter.friendlyTeam.Count)]);

        transform.GetChild(1).GetChild(fireCount).gameObject.SetActive(true);
        fireCount++;

        // After the third shape the animator switches to idle_spin.
        if (fireCount > 2)
        {
            GetComponent<Animator>().SetTrigger("idle_spin");
        }
    }

    public void PerformDamage(FriendlyEncounterActor target)
    {
        // The false flag is passed unchanged to the move's PerformDamage.
        initiator.PerformDamage(false, target);
    }

    public void AddReturned()
    {
        returnedCount += 1;
        // With three projectiles, the third return calls the CylinderFire move's EndMove, which
        // also stops the camera pan.
        if (returnedCount >= 3)
        {
            initiator.EndMove();
        }
    }

    private void PlayFireSound()
    {
        initiator.PlaySound(fireSound);
    }
}
