/*
 * Makes a sprite enemy run straight at the player across the XZ plane at 12 units per second,
 * fading in as it gets closer. While it is within 2.25 units, it damages the player every half
 * second. Kill spawns hit particles and a blood puddle, lays the body flat and stops its
 * behaviour. A static kill count advances the forest dialogue on the 1st, 3rd and 6th kill.
 */
using UnityEngine;

public class EnemyChase3D : MonoBehaviour
{
    [SerializeField]
    private string animatorName;

    private float sprintSpeed = 12f;

    private float minDistance = 2.25f;
    private bool isDead;

    private float attackDelay;

    [SerializeField]
    private GameObject bloodSpillPrefab;

    [SerializeField]
    private GameObject hitParticles;

    [SerializeField]
    private AudioClip deathSound;

    [SerializeField]
    private SpriteRenderer myPuddle;

    /// <summary>
    /// The count is static, so it is shared by every enemy and the dialogue thresholds count kills
    /// across all of them.
    /// </summary>
    private static int killCount = 0;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Animator>().SetTrigger(animatorName + "_walkf");
        GetComponent<Animator>().speed = 2.5f;
    }

    // Update is called once per frame
    void Update()
    {

        // The puddle copies the enemy's colour, so it fades along with the body.
        if (myPuddle != null)
        {
            myPuddle.color = GetComponent<SpriteRenderer>().color;
        }
        float dist = Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(Player3D.player.transform.position.x, 0, Player3D.player.transform.position.z));
        if(dist < 30)
        {
            // Alpha falls linearly from 1 at distance 0 to 0 at 30 units. For example, at 15 units
            // the sprite is half transparent, and beyond 30 it is fully clear.
            GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), dist / 30f);
        }
        else
            GetComponent<SpriteRenderer>().color = Color.clear;
        if (!isDead)
        {
            GetComponent<Animator>().SetTrigger(animatorName + "_walkf");
            if (dist > minDistance)
            {
                ApproachPlayer();
            }
            else if(attackDelay <= 0)
            {
                Player3D.player.GetComponent<PlayerHealth3D>().TakeDamage();
                attackDelay = 0.5f;
            }
            else
            {
                attackDelay -= Time.deltaTime;
            }
        }
    }

    private void ApproachPlayer()
    {
        // The target keeps the enemy's own height, so it moves only horizontally.
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(Player3D.player.transform.position.x, transform.position.y, Player3D.player.transform.position.z), Time.deltaTime * sprintSpeed);
    }

    public void Kill()
    {
        // The particles are spawned as a child so they take the enemy's position. They are then
        // detached so they stay put, and they are destroyed after 0.75 seconds.
        GameObject hitEffect = Instantiate(hitParticles, this.transform);
        hitEffect.transform.localPosition = new Vector3(0, 0.5f, 0);
        hitEffect.transform.parent = null;
        Destroy(hitEffect.gameObject, 0.75f);
        Player3D.player.enemyTarget = null;
        GameObject prefab = Instantiate(bloodSpillPrefab, this.transform);
        prefab.transform.localPosition = new Vector3(0, 0.5f, 0);
        prefab.transform.localEulerAngles = Vector3.zero;
        myPuddle = prefab.GetComponent<SpriteRenderer>();
        GetComponent<Animator>().ResetTrigger(animatorName + "_walkf");
        GetComponent<BoxCollider>().enabled = false;
        // The steps above run on every call, even for an enemy that is already dead. Only the
        // steps below are guarded by isDead.
        if (isDead)
        {
            return;
        }
        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().PlayOneShot(deathSound);
        GetComponent<Animator>().SetTrigger(animatorName + "_idlef");
        GetComponent<Animator>().speed = 0;
        isDead = true;
        this.GetComponent<LookAtCam3D>().enabled = false;
        // Pitching -90 degrees on X lays the sprite flat while keeping its current yaw.
        this.transform.eulerAngles = new Vector3(-90, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z);
        killCount += 1;
        if (killCount == 1 || killCount == 3 || killCount == 6)
        {
            ForestEventManager.manager.SayNextDialouge();
        }
    }
}
