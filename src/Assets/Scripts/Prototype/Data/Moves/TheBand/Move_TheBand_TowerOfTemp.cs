using UnityEngine;

/// <summary>
/// Throws four instruments in turn, each after its own letter tap. Children of instruments,
/// buttonYIndices and impactSounds are indexed 0–3 in the order drum, trumpet, bass, tuba, so each
/// needs at least four entries.
/// </summary>
public class Move_TheBand_TowerOfTemp : FriendlyEncounterMove
{
    [SerializeField] Transform instruments;
    [SerializeField] GameObject drumProjectile;
    [SerializeField] GameObject trumpetProjectile;
    [SerializeField] GameObject bassProjectile;
    [SerializeField] GameObject tubaProjectile;

    int curInstrument = 0;

    [SerializeField] float[] buttonYIndices;

    float delay;

    int usedInstrumentCount;

    // Tower of Tempo Sounds
    [Header("Tower of Tempo Sounds")]
    [SerializeField] AudioClip throwSound;

    [SerializeField] AudioClip[] impactSounds;  // One sound for each individual band member

    // Applies timer to delay before launching instruments
    void Update()
    {
        // delay only runs while positive, so it fires once, 0.25 s after each launch or drop.
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            if (delay <= 0)
                StartNextInstrument();
        }

        UpdateMove();
    }

    // Focus on this Instance and show the instruments
    public override void BeginMove()
    {
        Focus(GetComponent<FriendlyEncounterActor>());
        usedInstrumentCount = 0;
        instruments.gameObject.SetActive(true);

        curInstrument = 0;
        // The first instrument starts at once. Later ones wait for delay.
        StartNextInstrument();

        base.BeginMove();
    }

    // End the move when reaches 4th instrument, otherwise initiate the instruments button taps
    private void StartNextInstrument()
    {
        // After the fourth instrument, thrown or dropped, the move ends.
        if (curInstrument >= 4)
        {
            UnFocus();
            EndMove();
            return;
        }

        instruments.GetChild(curInstrument).gameObject.SetActive(true);

        // The tap box moves to the height set for this instrument.
        buttonBox.gameObject.transform.localPosition = new Vector3(buttonBox.gameObject.transform.localPosition.x, buttonYIndices[curInstrument], buttonBox.gameObject.transform.localPosition.z);

        // Random letter key. int Random.Range excludes 123, and 97–122 are the lowercase ASCII
        // values Unity's KeyCode uses for A–Z.
        InitiateButtonTap((KeyCode)Random.Range(97, 123), DefaultTapTime);
    }

    protected override void Succeed()
    {
        LaunchInstrument();

        base.Succeed();
    }

    protected override void Critical()
    {
        LaunchInstrument();

        base.Critical();
    }

    protected override void Fail()
    {
        // A failed tap drops this instrument instead of throwing it, and the sequence carries on.
        DropInstrument();

        base.Fail();
    }

    // Launch the current one of four instruments, and move to the next one
    private void LaunchInstrument()
    {
        // Hides the held instrument and spawns a flying copy at the same spot. The projectile
        // detaches itself in Setup.
        instruments.GetChild(curInstrument).gameObject.SetActive(false);

        GameObject projectile = null;

        // In order of: drum, trumpet, bass, and tuba
        if (curInstrument == 0)
            projectile = Instantiate(drumProjectile, transform);
        else if (curInstrument == 1)
            projectile = Instantiate(trumpetProjectile, transform);
        else if (curInstrument == 2)
            projectile = Instantiate(bassProjectile, transform);
        else if (curInstrument == 3)
            projectile = Instantiate(tubaProjectile, transform);

        projectile.GetComponent<CharacterSpriteInterpolater>().copyFrom = (GetComponent<CharacterSpriteInterpolater>());
        PlaySound(throwSound);

        projectile.transform.position = instruments.GetChild(curInstrument).position;
        projectile.gameObject.GetComponent<TowerTempProjectile>().Setup(this, currentEnemyTarget, false, impactSounds[curInstrument]);

        delay = 0.25f;
        curInstrument++;
    }

    // Invoked by TowerTempProjectile when impacting the enemy, adds an instrument to the used count
    public void AddInstrument()
    {
        // Counts only throws that reached the enemy.
        usedInstrumentCount++;
    }

    // Drop a selected instrument
    private void DropInstrument()
    {
        instruments.GetChild(curInstrument).gameObject.SetActive(false);

        GameObject projectile = null;

        // In order of: drum, trumpet, bass, and tuba
        if (curInstrument == 0)
            projectile = Instantiate(drumProjectile, transform);
        else if (curInstrument == 1)
            projectile = Instantiate(trumpetProjectile, transform);
        else if (curInstrument == 2)
            projectile = Instantiate(bassProjectile, transform);
        else if (curInstrument == 3)
            projectile = Instantiate(tubaProjectile, transform);

        projectile.GetComponent<CharacterSpriteInterpolater>().copyFrom = (GetComponent<CharacterSpriteInterpolater>());

        projectile.transform.position = instruments.GetChild(curInstrument).position;
        projectile.gameObject.GetComponent<TowerTempProjectile>().Setup(this, currentEnemyTarget, true, impactSounds[curInstrument]);

        // Advances even on a drop, so a failed tap still moves on to the next instrument.
        curInstrument++;
        delay = 0.25f;
    }
}
