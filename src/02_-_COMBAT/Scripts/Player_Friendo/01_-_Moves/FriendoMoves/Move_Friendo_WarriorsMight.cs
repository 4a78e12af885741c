/*
 * Runs a button-mash charge attack: BeginMove detaches the button box and starts a mash lasting
 * mashTime seconds. Each successful press (Succeed) raises damageLevel, and Update lets it decay
 * while keeping it between 5 and 30. When the timer runs out, Update restores the button box and
 * Kick fires the success animation trigger; the damage and end steps are private methods with no
 * caller here. EndMove is overridden to do nothing, so only EndMove_WarriorsMight reaches the base
 * EndMove and starts fading the darkness overlay.
 */
using UnityEngine;

public class Move_Friendo_WarriorsMight : FriendlyEncounterMove
{
    private bool mashing;
    private float mashTimer;
    [SerializeField] private float mashTime = 4f;

    [SerializeField] private float decreaseSpeed = 1.75f;
    /// <summary>
    /// Added on each successful press; from the floor of 5, about 22 presses with no decay reach
    /// the cap of 30.
    /// </summary>
    private float increaseAmount = 1.15f;
    private float damageLevel;

    private Transform buttonParent;
    [SerializeField] private Transform chargeParticlesParent;
    [SerializeField] private GameObject chargeParticles;

    [SerializeField] private Transform glowTransform;
    [SerializeField] private SpriteRenderer darkness;
    private bool moveEnded;
    private bool glowing;
    [SerializeField] private float glowSpeed = 12f;

    [Header("Love Tap Sounds")]
    [SerializeField] private AudioClip buildUpSound;
    [SerializeField] private AudioClip impactSound;

    public override void BeginMove()
    { 
        PlaySound(buildUpSound);

        mashing = true;
        mashTimer = mashTime;
        // Saved before detaching so Update can restore the parent when mashing ends.
        buttonParent = buttonBox.transform.parent;
        buttonBox.transform.parent = null;
        InitiateButtonMash((KeyCode)UnityEngine.Random.Range(97, 123), mashTime);
        glowTransform.gameObject.SetActive(true);
        moveEnded = false;

        damageLevel = 5f;

        base.BeginMove();
    }

    private void Update()
    {
        if (mashing)
        {
            if (damageLevel > 5f)
            {
                // Decays at decreaseSpeed per second; without presses, a level of 10 falls back to
                // 5 in under 3 s.
                damageLevel -= (Time.deltaTime * decreaseSpeed);
            }
            else
            {
                damageLevel = 5f;
            }

            if (damageLevel > 30f)
            {
                damageLevel = 30f;
            }

            mashTimer -= Time.deltaTime;
            if (mashTimer <= 0f)
            {
                mashing = false;
                GetComponent<ObjectShaker>().StopShake();
                buttonBox.transform.parent = buttonParent;
                buttonBox.gameObject.SetActive(false);

                Kick();
            }
        }

        if (glowing)
        {
            if (glowTransform.localScale.x < 1.2f)
            {
                // Grows by glowSpeed per second until scale x reaches 1.2, then the else branch
                // shrinks it back to 1 and hides it.
                glowTransform.localScale += new Vector3(1, 1, 1) * Time.deltaTime * glowSpeed;
            }
            else
            {
                glowing = false;
            }

        }
        else
        {
            if (glowTransform.localScale.x > 1f)
            {
                glowTransform.localScale -= new Vector3(1, 1, 1) * Time.deltaTime * glowSpeed;
            }
            else
            {
                glowTransform.gameObject.SetActive(false);
            }
        }

        if (moveEnded)
        {
            if (darkness.color.a > 0f)
            {
                darkness.color -= new Color(0, 0, 0, Time.deltaTime * 2.5f);
            }
        }

        UpdateMove();
    }

    private void Glow()
    {
        glowing = true;
        glowTransform.gameObject.SetActive(true);
    }

    private void PerformDamage_WarriorsMight()
    {
        PlaySound(impactSound);

        // The cast truncates, so a level of 18.7 deals 18.
        baseDamage = (int)damageLevel;

        // Above 15 the hit also counts as critical, using the same truncated value and a stronger
        // camera shake; for example, 18.7 gives criticalDamage 18.
        if (damageLevel > 15f)
        {
            Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.15f, false);
            criticalDamage = (int)damageLevel;
            critical = true;
        }
        else
        {
            Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.05f);
        }

        PerformDamage();
    }

    private void EndMove_WarriorsMight()
    {
        // Lets Update fade the darkness overlay at 2.5 alpha per second.
        moveEnded = true;
        base.EndMove();
    }

    public override void EndMove() 
    {
        
    }

    private void Kick()
    {
        if (damageLevel > 0f)
        {
            GetComponent<Animator>().SetTrigger(succeedAnimationTrigger);
        }
        else
        {
            EndMove_WarriorsMight();
        }
    }

    protected override void Succeed()
    {
        if (damageLevel < 30f)
        {
            damageLevel += increaseAmount;
        }
        else
        {
            damageLevel = 30f;
        }

        // The shake grows with charge, up to 0.045 at the cap of 30.
        GetComponent<ObjectShaker>().InitiateShake((damageLevel / 30f) * 0.045f);

        GameObject ten = Instantiate(chargeParticles, chargeParticlesParent);
        ten.transform.localPosition = Vector3.zero;
        Destroy(ten, 0.5f);

        Glow();
        // Overlay alpha tracks charge: 15 gives 0.375, and the cap of 30 gives 0.75.
        darkness.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 0.75f, damageLevel / 30f));
    }
}
