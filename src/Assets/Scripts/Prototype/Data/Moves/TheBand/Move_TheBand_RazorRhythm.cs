using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rhythm minigame. The band replaces this actor's sprite, and each of four members sends one
/// letter key in random order. A final Space tap then runs through the base move's tap.
/// </summary>
public class Move_TheBand_RazorRhythm : FriendlyEncounterMove
{
    // 0 - Move Out, 1 - Move In, 2 - Popped Out
    int moveState = 0;
    Vector3 friendoPos;

    [SerializeField] Transform band;
    [SerializeField] float distanceFromFriendo;
    bool movePlaying = false;

    // Texts that show if the player press the buttons too early, late, alright, or correct
    [SerializeField] GameObject pressResponseText;

    private int notesPlayed;
    private float startDelay = 0.75f;

    List<int> playIndices;
    int lastPlayer;

    // Used to display the green text of how the player responded and to go past that time before going to the next beat (if it exists)
    private float playTime;

    // Used to make a burst of music notes at the various points of the battle (beginning, ending, and through either)
    [SerializeField] GameObject musicParticles;

    // Used to signify the move is ending and so to add text based off of player response
    bool ending = false;
    float endTime = 0.5f;
    int totalDamage;

    // Razor Rhythm Sounds
    [Header("Razor Rhythm Sounds")]
    [SerializeField] AudioSource musicSrc;
    [SerializeField] AudioClip startSound;
    [SerializeField] AudioClip perfectSound;
    [SerializeField] AudioClip succeedSound;

    // Index used to determine what stage of the music we're playing
    //  -1 = not yet played, 0 = first 8 seconds, 1 = second 8 seconds
    int musicIndex = -1;

    // How high the response text goes when it spawns above friendo's head
    [SerializeField] float textOffset = 0.75f;

    /// <summary>
    /// Hide the Band boi, make messages appear, make band appear
    /// </summary>
    public override void BeginMove()
    {
        // Set up play order

        playIndices = new List<int>();
        // Indices of the four band children. SendNextKey draws from this list without replacement,
        // so each member plays once. The band needs at least four children, each with a border at
        // child 0 and a key at child 1.
        for (int i = 0; i < 4; i++)
            playIndices.Add(i);

        Focus(GetComponent<FriendlyEncounterActor>());

        playTime = 0;
        movePlaying = true;
        // The band and the walk distance are anchored on the first friendly team member.
        friendoPos = EncounterController.currentEncounter.friendlyTeam[0].transform.position;

        // Starts at state 1 (waiting on the band), not 0.
        moveState = 1;

        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkl");

        band.transform.position = friendoPos + (transform.right * distanceFromFriendo);

        Burst(transform.position + (transform.up * 1));

        // Pause the dungeon music if it's playing
        if (MusicController.controller != null)
        {
            MusicController.controller.GetComponent<AudioSource>().Pause();
        }

        // Music sound + Play
        PlaySound(startSound);
        musicSrc.Play();
        // Alternates the track between its first 8 seconds and from 8 seconds on. The 1st, 3rd and
        // 5th uses start at 0, and the 2nd and 4th start at 8.
        if (musicIndex == -1 || musicIndex == 1)
        {
            musicSrc.time = 0;
            musicIndex = 0;
        }
        else
        {
            musicSrc.time = 8.0f;
            musicIndex = 1;
        }

        // Hide the original sprites, show the band

        GetComponent<SpriteRenderer>().enabled = false;

        foreach (Transform child in band)
        {
            Burst(child.position);
            child.gameObject.SetActive(true);
        }
        band.gameObject.SetActive(true);

        // Reset on every use, since the previous run used them up.
        startDelay = 0.75f;
        notesPlayed = 0;
        totalDamage = 0;

        base.BeginMove();
    }

    // Update is called once per frame
    void Update()
    {
        // While the move is in play,
        if (movePlaying)
        {
            // 0 moving out, 1 moving up, 2 before next note
            if (moveState == 0)
            {
                transform.Translate(Vector3.left * Time.deltaTime * 5.75f);

                // Walks left at 5.75 units per second until 4.75 units left of the first friendly.
                // It then places the band 8.75 units higher and fades the other party members.
                if (transform.position.x <= friendoPos.x - 4.75f)
                {
                    band.transform.position = friendoPos + (transform.right * distanceFromFriendo) + (transform.up * 8.75f);
                    band.gameObject.SetActive(true);

                    moveState++;

                    foreach (FriendlyEncounterActor actor in EncounterController.currentEncounter.friendlyTeam)
                    {
                        if (actor != GetComponent<FriendlyEncounterActor>())
                            actor.fading = true;
                    }
                }
            }
            else if (moveState == 1)
            {
                // Waits until the band is within 0.2 units vertically of the first friendly, then
                // for startDelay (0.75 s) before showing keys.
                if (Mathf.Abs(band.transform.position.y - friendoPos.y) <= 0.2f)
                {
                    startDelay -= Time.deltaTime;
                    if (startDelay <= 0)
                    {
                        // Set the button box's parent to the band
                        // Do local position
                        // Re-set parent
                        buttonBox.transform.parent = band;
                        buttonBox.transform.localPosition = new Vector3(3.8f, 2.86f, 0);
                        // Reparenting keeps the world position, so the box stays at that
                        // band-relative spot after it is handed back.
                        buttonBox.transform.parent = band.parent;

                        // Tap guide!
                        SendNextKey();

                        ActivateUI();
                        moveState++;
                    }
                }
            }
            else if (moveState == 2)
            {
                // Each response sets playTime to 0.15 s. After the fourth one, once that runs out,
                // the borders hide and the move hands over to a Space tap.
                if (playTime > 0)
                {
                    playTime -= Time.deltaTime;
                    if (playTime <= 0 && notesPlayed >= 4)
                    {
                        HideUI();
                        InitiateButtonTap(KeyCode.Space, DefaultTapTime);
                    }
                }
            }
        }

        // If we're ending, do some VFX and sounds
        if (ending)
        {
            // Half a second after End, this restores the actor's sprite, hides the band and
            // finishes the move.
            endTime -= Time.deltaTime;
            if (endTime <= 0)
            {
                Burst(transform.position + (transform.up * 1));

                GetComponent<SpriteRenderer>().enabled = true;
                foreach (Transform child in band)
                {
                    Burst(child.position);
                }
                band.gameObject.SetActive(false);

                ending = false;
                movePlaying = false;

                GetComponent<SpriteRenderer>().flipX = true;

                EndMove();
            }
        }

        // Update move (anims, sounds) from base
        UpdateMove();
    }

    // Spews out a handful of music notes at the given position
    private void Burst(Vector3 pos)
    {
        // Unparented so the notes don't follow a moving or hidden object. They are destroyed after
        // 0.6 s.
        GameObject particles = Instantiate(musicParticles);

        particles.transform.parent = null;
        particles.transform.position = pos;
        Destroy(particles, 0.6f);
    }

    // Unfocus and bring all friendos on screen
    void End()
    {
        // Carry on with the music
        if (MusicController.controller != null)
        {
            MusicController.controller.GetComponent<AudioSource>().UnPause();
        }

        // Resumes the dungeon music from where BeginMove paused it.
        musicSrc.Stop();

        UnFocus();

        endTime = 0.5f;
        ending = true;
    }

    protected override void Succeed()
    {
        // Apply a kudos to a random party member
        totalDamage += 2;
        baseDamage = totalDamage;

        PlaySound(succeedSound);
        foreach (EnemyEncounterActor actor in EncounterController.currentEncounter.GetAllEnemyActors())
        {
            // Every enemy takes a hit, not just one target.
            PerformDamage(false, actor, .125f, -1, false);
        }

        if (RollChance(50) || totalDamage >= 10)
        {
            List<FriendlyEncounterActor> recipients = new List<FriendlyEncounterActor>();
            foreach (FriendlyEncounterActor actor in EncounterController.currentEncounter.friendlyTeam)
            {
                // Only party members other than the band actor can receive the kudos.
                if (actor != GetComponent<FriendlyEncounterActor>())
                    recipients.Add(actor);
            }

            FriendlyEncounterActor recipient = recipients[Random.Range(0, recipients.Count)];
            recipient.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Kudos);
        }

        End();

        base.Succeed();
    }

    protected override void Critical()
    {
        // A critical gets the same reward as a success and goes through base.Succeed, not
        // base.Critical.
        Succeed();
    }

    protected override void Fail()
    {
        End();

        base.Fail();
    }

    // Randomly activatse one guy of the band and enables a sprite child (the player should be pressing the specified keycode when that thing comes to the middle)
    void SendNextKey()
    {
        // Stops after four notes. By then playIndices is empty.
        if (notesPlayed < 4)
        {
            int nextInd = playIndices[Random.Range(0, playIndices.Count)];

            // Child 1 of a band member is its key object. Enabling it starts the key.
            band.GetChild(nextInd).GetChild(1).gameObject.SetActive(true);

            playIndices.Remove(nextInd);
        }
    }

    // The keycode tapper will invoke this when they tap the correct key within the correct measure and play the appropriate text and sound
    public void Perfect(Transform zone)
    {
        // Only a perfect adds damage. Early, late, wrong and miss still count as a played note.
        totalDamage += 2;
        GameObject perfect = Instantiate(pressResponseText, zone);
        perfect.GetComponent<RecipeText>().SetText("PERFECT");     // Perfect
        perfect.GetComponent<RecipeText>().targetY = textOffset;

        lastPlayer = zone.transform.parent.GetSiblingIndex();
        notesPlayed++;
        // A short pause that lets the response show before the next step.
        playTime = 0.15f;

        SendNextKey();

        PlaySound(perfectSound);
    }

    // The keycode tapper will invoke this when they tap the correct key within the correct measure, but too early
    public void Early(Transform zone)
    {
        GameObject perfect = Instantiate(pressResponseText, zone);
        perfect.GetComponent<RecipeText>().SetText("EARLY");     // Early
        perfect.GetComponent<RecipeText>().targetY = textOffset;

        lastPlayer = zone.transform.parent.GetSiblingIndex();
        notesPlayed++;
        playTime = 0.15f;

        SendNextKey();
    }

    // The keycode tapper will invoke this when they tap the correct key within the correct measure, but too late
    public void Late(Transform zone)
    {
        GameObject perfect = Instantiate(pressResponseText, zone);
        perfect.GetComponent<RecipeText>().SetText("LATE");     // Late
        perfect.GetComponent<RecipeText>().targetY = textOffset;


        lastPlayer = zone.transform.parent.GetSiblingIndex();
        notesPlayed++;
        playTime = 0.15f;

        SendNextKey();
    }

    // The keycode tapper will invoke this when they tap any key that is not the active key
    public void WrongKey(Transform zone)
    {
        GameObject perfect = Instantiate(pressResponseText, zone);
        perfect.GetComponent<RecipeText>().SetText("WRONG");     // Wrong
        perfect.GetComponent<RecipeText>().targetY = textOffset;

        lastPlayer = zone.transform.parent.GetSiblingIndex();
        notesPlayed++;
        playTime = 0.15f;

        SendNextKey();
    }

    // The keycode tapper will invoke this when the active keycode does not display within a measure
    public void Miss(Transform zone)
    {
        GameObject perfect = Instantiate(pressResponseText, zone);
        perfect.GetComponent<RecipeText>().SetText("MISS");     // Miss
        perfect.GetComponent<RecipeText>().targetY = textOffset;

        lastPlayer = zone.transform.parent.GetSiblingIndex();
        notesPlayed++;
        playTime = 0.15f;

        SendNextKey();
    }

    // Toggles all the border sprites that appear when it's that instruments turn
    private void ActivateUI()
    {
        foreach (Transform child in band)
        {
            // Child 0 of each band member is its border.
            child.GetChild(0).gameObject.SetActive(true);
        }
    }
    private void HideUI()
    {
        foreach (Transform child in band)
        {
            child.GetChild(0).gameObject.SetActive(false);
        }
    }
}
