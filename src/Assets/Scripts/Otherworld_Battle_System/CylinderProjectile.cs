/*
 * Moves one launched shape. It rises until it is 20 units up in local space, lines up with its
 * target's depth and drops onto the target's center. The first contact with that target deals
 * damage through the launcher, swaps to a small shape and sends it back to originalTransform.
 * There it reactivates that object, reports to the launcher and disables itself. Setup resets all
 * of this so the object can be reused.
 */
using UnityEngine;

public class CylinderProjectile : MonoBehaviour
{
    // properties/configs
    [SerializeField] private float ascendSpeed;
    [SerializeField] private float descendSpeed;

    // state
    private CylinderProjectileLaunch initiator;
    private FriendlyEncounterActor targetActor;
    private int moveState = 0;

    //references
    [SerializeField] private GameObject smallShape;
    [SerializeField] private GameObject myParticles;
    [SerializeField] private Transform originalTransform;
    private bool hit;

    [Header("Shape Sounds")]
    [SerializeField] private AudioClip fallSound;
    [SerializeField] private AudioClip hitSound;
    [SerializeField] private AudioClip returnSound;

    public void Setup(CylinderProjectileLaunch src, FriendlyEncounterActor target)
    {
        initiator = src;
        targetActor = target;
        moveState = 0;
        hit = false;
        // Restores the full sprite and hides the small shape, undoing the swap made on a hit.
        GetComponent<SpriteRenderer>().enabled = true;
        smallShape.gameObject.SetActive(false);
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (moveState == 0)
        {
            transform.Translate(transform.parent.parent.up * Time.deltaTime * ascendSpeed);
            // A local y of 20 ends the climb; z is matched to the target and the shape is tilted
            // to 140 degrees on z for the fall.
            if (transform.localPosition.y >= 20)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, targetActor.transform.position.z);
                transform.localEulerAngles = new Vector3(0, 0, 140);
                moveState++;
                // Invoke looks the method up by name, so renaming PlayFallSound silently drops the
                // sound; it plays 0.5 s into the fall.
                Invoke("PlayFallSound", 0.5f);
            }
        }
        else if (moveState == 1)
        {
            // Homes on the target's center height; this state ends only through OnCollisionEnter.
            transform.position = Vector3.MoveTowards(transform.position, targetActor.transform.position + targetActor.transform.up * targetActor.centerHeight, Time.deltaTime * descendSpeed);
            
        }
        else if (moveState == 2)
        {
            transform.position = Vector3.MoveTowards(transform.position, originalTransform.position, Time.deltaTime * descendSpeed);
            if (Vector3.Distance(transform.position, originalTransform.position) <= 0.1f)
            {
                Burst();
                GetComponent<AudioSource>().PlayOneShot(returnSound);
                // Reports before disabling itself; the launcher ends the move on the third return.
                initiator.AddReturned();
                originalTransform.gameObject.SetActive(true);
                smallShape.SetActive(false);
                GetComponent<SpriteRenderer>().enabled = true;
                this.gameObject.SetActive(false);
            }
        }
    }

    private void PlayFallSound()
    {
        GetComponent<AudioSource>().PlayOneShot(fallSound);
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.GetComponent<FriendlyEncounterActor>() != null && other.gameObject.GetComponent<FriendlyEncounterActor>() == targetActor)
        {
            // hit limits each launch to one damage even if the collider touches the target again.
            if (hit == true)
            {
                return;
            }
            hit = true;
            initiator.PerformDamage(targetActor);
            Burst();
            GetComponent<AudioSource>().PlayOneShot(hitSound);
            smallShape.SetActive(true);
            GetComponent<SpriteRenderer>().enabled = false;
            moveState++;
        }
    }

    private void Burst()
    {
        // Each burst is a fresh particle instance that is removed after 0.5 s.
        GameObject particles = Object.Instantiate(myParticles);
        particles.transform.position = this.transform.position;
        Destroy(particles, 0.5f);
    }
}
