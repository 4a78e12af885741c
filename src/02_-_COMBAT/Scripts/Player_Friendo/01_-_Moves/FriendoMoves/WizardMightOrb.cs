/*
 * One orb of the wizard volley. Until launched, it hovers between random local points while
 * cycling letters; Launch detaches it, gives it a key and sends it at the target. The first key
 * press after a 0.1 s delay decides its fate: the right key bursts it, and any other key dissolves
 * it. Both outcomes call back LaunchNext so the next orb flies. A burst orb that reaches the
 * target deals damage and is destroyed, while an unburst orb that reaches it dissolves.
 */
using UnityEngine;

public class WizardMightOrb : MonoBehaviour
{
    [SerializeField] private float letterTimer;

    [SerializeField] private float launchSpeed;
    [SerializeField] private float idleSpeed;
    private Vector3 targetPos;
    private float curTime;
    private Vector3 startPos;

    public Move_Friendo_WizardsMight initiator;
    private EnemyEncounterActor myTarget;
    private bool launching;
    private KeyCode targetKey;
    private bool bursted;
    [SerializeField] private SpriteRenderer burstedLayer;

    [SerializeField] private GameObject burstParticle;
    [SerializeField] private GameObject dissolveParticle;
    [SerializeField] private GameObject explodeParticle;
    private bool dissolving;
    private bool canHit;

    [Header("Orb Sounds")]
    [SerializeField] private AudioClip spawnSound;
    [SerializeField] private AudioClip burstSound;
    [SerializeField] private AudioClip impactSound;

    void Start()
    {
        GetNextPosition();
    }

    public void Launch(Move_Friendo_WizardsMight src, EnemyEncounterActor target)
    {
        initiator = src;
        src.PlaySound(spawnSound);
        transform.parent = null;
        myTarget = target;
        launching = true;
        startPos = transform.position;
        SetKey();
        // The delay stops the key press that burst the previous orb from also counting for this
        // orb. That press is still down this frame when the previous orb calls LaunchNext.
        Invoke("Delay", 0.1f);
    }

    private void Delay()
    {
        canHit = true;
    }
    
    private void GetNextPosition()
    {
        startPos = transform.localPosition;
        curTime = 0f;

        // Only x is random, in -0.75 to 0.75; y falls in 1.15 to 2 and z is fixed at 0.05, all in
        // the parent's local space.
        float xz = UnityEngine.Random.Range(-0.75f, 0.75f);
        float y = UnityEngine.Random.Range(1.15f, 2f);
        float z = 0.05f;

        targetPos = new Vector3(xz, y, z);
    }

    private void Update()
    {
        if (!launching)
        {
            letterTimer -= Time.deltaTime;
            if(letterTimer <= 0f)
            {
                // Letters change every 0.075 s while idle; the key set in Launch is not
                // overwritten, because this branch stops once launching.
                letterTimer = 0.075f;
                transform.GetChild(0).GetComponent<TextMesh>().text = GetRandomLetter().ToString().ToUpper();
            }
            
            GoToPosition();
        }
        else if (!dissolving)
        {
            // Only the first key press counts: after a burst, bursted blocks further input, and
            // after a dissolve this branch no longer runs.
            if (!bursted && Input.anyKeyDown && canHit)
            {
                if (Input.GetKeyDown(targetKey))
                {
                    Burst();
                }
                else
                {
                    Dissolve();
                }
            }

            // Heads for a point centerHeight up the target's up axis, moving launchSpeed units per
            // second; a burst doubles this speed.
            transform.position = Vector3.MoveTowards(transform.position, myTarget.transform.position + myTarget.transform.up * myTarget.centerHeight, Time.deltaTime * launchSpeed);
        }

        if (bursted)
        {
            burstedLayer.color += new Color(0, 0, 0, Time.deltaTime * 4.75f);

            transform.Rotate(Vector3.forward * Time.deltaTime * 1500f);
        }

        if (dissolving)
        {
            burstedLayer.color += new Color(0, 0, 0, Time.deltaTime * 4.75f);

            // Shrinks by 2.5 units of scale per second, so an orb at 1.25 is gone in 0.5 s.
            transform.localScale -= new Vector3(1,1,1) * Time.deltaTime * 2.5f;

            if(transform.localScale.x <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }
    private void SetKey()
    {
        targetKey = (KeyCode)UnityEngine.Random.Range(97, 123);
        transform.GetChild(0).GetComponent<TextMesh>().text = ((char)targetKey).ToString().ToUpper();
    }
    
    private void Burst()
    {
        initiator.PlaySound(burstSound);
        initiator.LaunchNext();
        transform.GetChild(0).gameObject.SetActive(false);
        bursted = true;
        launchSpeed *= 2f;
        transform.GetChild(3).gameObject.SetActive(true);
        Explode();

        initiator.ChangeWhite();
    }

    private void Explode()
    {
        GameObject ten = Instantiate(burstParticle);
        ten.transform.position = transform.position;
        Destroy(ten, 0.5f);
    }

    private void Dissolve()
    {
        initiator.LaunchNext();

        GameObject ten = Instantiate(dissolveParticle);
        ten.transform.position = transform.position;
        Destroy(ten, 1f);

        dissolving = true;
    }

    private void GoToPosition()
    {
        // Scale eases toward 1.25 at 4.75 per second, so a freshly spawned orb at 0.5 reaches it
        // in about 0.16 s.
        transform.localScale = Vector3.MoveTowards(transform.localScale, new Vector3(1.25f, 1.25f, 1.25f), Time.deltaTime * 4.75f);

        transform.localPosition = Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0f, 1f, curTime));
        curTime += Time.deltaTime * idleSpeed;

        if (curTime >= 1f)
        {
            GetNextPosition();
        }
    }

    private char GetRandomLetter()
    {
        // Int Random.Range excludes 91, so codes run from 65 to 90.
        return (char)UnityEngine.Random.Range(65, 91);
    }

    private void OnCollisionEnter(Collision other)
    {
        // A dissolving orb can't hit or re-trigger Dissolve.
        if (dissolving)
            return;

        //Hit target
        if (other.gameObject.GetComponent<EnemyEncounterActor>() != null)
        {
            // Collisions with other enemies are ignored.
            if (other.gameObject.GetComponent<EnemyEncounterActor>() == myTarget)
            {
                if (bursted)
                {
                    initiator.PlaySound(impactSound);
                    Explode();
                    initiator.PerformDamage(false, myTarget, 0.075f);
                    Destroy(gameObject);
                }
                else
                    Dissolve();
            }
        }
    }
}
