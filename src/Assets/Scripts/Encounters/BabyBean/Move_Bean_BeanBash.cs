using UnityEngine;

public class Move_Bean_BeanBash : FriendlyEncounterMove
{
    //Component and Objectg References.
    [SerializeField]
    private GameObject beanProjectile;
    [SerializeField]
    private Transform beanStartTransform;

    //Bash Variables.
    //Counts how many bashes have been performed this move.
    private int bashCount = 0;

    //Audio references.
    [Header("Bean Bash Sounds")]
    [SerializeField]
    private AudioSource runnerSrc;
    [SerializeField]
    private AudioClip jumpSound;
    [SerializeField]
    private AudioClip throwSound;
    [SerializeField]
    private AudioClip impactSound;

    /// <summary>
    /// Initiates the Bean Bash's code.
    /// </summary>
    public override void BeginMove()
    {
        Focus(GetComponent<FriendlyEncounterActor>());

        //Setup interpolation code for the spawned projectiles.
        beanStartTransform.gameObject.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1.0f);
        // Copies this actor's interpolation onto the spawn point so thrown beans start with a
        // matching sprite.
        beanStartTransform.gameObject.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
        beanStartTransform.gameObject.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();


        // Reset on each use so every cast allows three bashes.
        bashCount = 0;
        runnerSrc.Play();
        base.BeginMove();
    }

    /// <summary>
    /// Starts the Button Tap Process and sets the first/next tap key and tap time.
    /// </summary>
    public void InitiateBeanBashEvent()
    {
        // The int Random.Range excludes its max, hence Z + 1. A to Z are consecutive KeyCode
        // values.
        InitiateButtonTap((KeyCode)Random.Range((int)KeyCode.A, (int)KeyCode.Z + 1), DefaultTapTime);
    }

    /// <summary>
    /// Called at the end of every bash anim to determine if the player should bash again next turn,
    /// or end the move.
    /// </summary>
    public void CheckEndBash()
    {
        bashCount++;
        // The third completed bash ends the move.
        if(bashCount >= 3)
        {
            EndMove();
        }
    }

    /// <summary>
    /// Plays the jump sound action in the animation (we have to cancel the run src before it plays).
    /// </summary>
    private void PlayJumpSound()
    {
        // The running loop must stop first or it plays over the jump.
        runnerSrc.Stop();
        PlaySound(jumpSound);
    }


    //Move results. Called from base.
    protected override void Succeed()
    {
        PlaySound(throwSound);

        GameObject projectile = Instantiate(beanProjectile, transform);
        projectile.transform.position = beanStartTransform.position;
        // Slower and softer than the projectile's defaults of 40 and 300.
        projectile.GetComponent<BabyBeanProjectile>().Launch(this, currentEnemyTarget, 15, 150.0f, impactSound);

        base.Succeed();
    }
    protected override void Critical()
    {
        PlaySound(throwSound);

        GameObject projectile = Instantiate(beanProjectile, transform);
        projectile.transform.position = beanStartTransform.position;
        projectile.GetComponent<BabyBeanProjectile>().Launch(this, currentEnemyTarget, 15, 150.0f, impactSound);

        base.Critical();
    }
    protected override void Fail()
    {
        GameObject projectile = Instantiate(beanProjectile, transform);
        projectile.transform.position = beanStartTransform.position;
        // No target, so the bean never flies. Ragdolling at once just drops it with half the
        // normal smash force (75 vs 150).
        projectile.GetComponent<BabyBeanProjectile>().Launch(this, null, 15, 75.0f);
        projectile.GetComponent<BabyBeanProjectile>().Ragdoll();
        base.Fail();
    }

}
