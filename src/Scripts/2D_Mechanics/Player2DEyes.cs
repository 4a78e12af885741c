/*
 * Drives the player's eye sprites: front, side and blank eye objects plus two darkness overlays
 * that follow the player's facing, a random blink timer and the parent sprite's alpha. Start and
 * ResetEyes set each eye's CharacterSpriteInterpolater to start at 1 and move to the player's
 * current-to-max health ratio, and Update keeps feeding that ratio while targetInterpolater is
 * assigned. Blink fires the animators' blink trigger and sets the swapped flag from the parent's
 * alpha. Update reads that flag to choose between alpha-driven eye tints and fixed dark ones. The
 * is2_5D flag picks whether facing comes from Player2D or Player2_5D, but health is always read
 * from Player2_5D.player.
 */
using UnityEngine;

public class Player2DEyes : MonoBehaviour
{
    /// <summary>
    /// Each of the three eye objects needs a SpriteRenderer. Front and side also need an Animator
    /// with a "blink" trigger, which Blink fires.
    /// </summary>
    [SerializeField] private GameObject frontEyes;
    [SerializeField] private GameObject sideEyes;
    [SerializeField] private GameObject blankEyes;

    /// <summary>
    /// The overlays copy the front and side eye sprites every frame. They get non-zero alpha only
    /// in the alpha-driven tint mode.
    /// </summary>
    [SerializeField] private GameObject frontEyesDarkness;
    [SerializeField] private GameObject sideEyesDarkness;

    [SerializeField] private Sprite frontEyeSprite;
    [SerializeField] private Sprite sideEyeSprite;

    /// <summary>
    /// Start and every Blink replace this with Random.Range(6, 10), which with int arguments gives
    /// 6 to 9 whole seconds, so the Inspector value has no effect.
    /// </summary>
    [SerializeField] private float blinkTime;
    /// <summary>
    /// This is the grey level for the front and side eye tint in 2.5D when the alpha-driven colours
    /// are not applied; 2D mode uses a fixed 0.098 instead.
    /// </summary>
    [SerializeField] private float eyeDarkness = 0.24f;

    /// <summary>
    /// Blink sets this when the parent sprite's alpha is above 0.75 and clears it at 0.75 or below.
    /// Update applies the alpha-driven colours only while it is true.
    /// </summary>
    bool swapped = false;

    /// <summary>
    /// Start assigns this static handle; with several instances, the one whose Start ran last wins.
    /// </summary>
    public static Player2DEyes eyes;

    [SerializeField]
    bool is2_5D = false;

    [SerializeField]
    private CharacterSpriteInterpolater targetInterpolater;

    /// <summary>
    /// Once Blink sets this, it stays true in this class. So in 2.5D the first low-alpha blink only
    /// arms it, and every later one calls ResetEyes.
    /// </summary>
    bool readyForReset = false;

    // Start is called before the first frame update
    void Start()
    {
        blinkTime = Random.Range(6, 10);
        swapped = false;

        // This is assigned before the interpolater setup, so the static handle is available even
        // if the health lookups below fail.
        eyes = this;

        // Each eye that has an interpolater starts at value 1, is moved to the current-to-max
        // health ratio, and is then redrawn by UpdateSprite.
        if (frontEyes.GetComponent<CharacterSpriteInterpolater>() != null)
        {
            frontEyes.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1);
            frontEyes.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(Player2_5D.player.GetComponent<PartyMember>().GetCurrentHealth() / Player2_5D.player.GetComponent<PartyMember>().GetMaxHealth());
            frontEyes.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
        }

        if (sideEyes.GetComponent<CharacterSpriteInterpolater>() != null)
        {
            sideEyes.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1);
            sideEyes.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(Player2_5D.player.GetComponent<PartyMember>().GetCurrentHealth() / Player2_5D.player.GetComponent<PartyMember>().GetMaxHealth());
            sideEyes.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
        }

        if (blankEyes.GetComponent<CharacterSpriteInterpolater>() != null)
        {
            blankEyes.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1);
            blankEyes.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(Player2_5D.player.GetComponent<PartyMember>().GetCurrentHealth() / Player2_5D.player.GetComponent<PartyMember>().GetMaxHealth());
            blankEyes.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
        }

        // These are two blinks right after start. If the parent alpha is 0.75 or less, the one at
        // 0.1 s arms readyForReset and the one at 0.25 s runs ResetEyes; if it is above 0.75, both
        // only set swapped.
        if (is2_5D)
        {
            Invoke("Blink", 0.1f);
            Invoke("Blink", 0.25f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While targetInterpolater is assigned, health changes reach the eye sprites every frame.
        // None of these three interpolaters is null-checked, so each eye object must carry one.
        if (targetInterpolater != null)
        {
            frontEyes.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(Player2_5D.player.GetComponent<PartyMember>().GetCurrentHealth() / Player2_5D.player.GetComponent<PartyMember>().GetMaxHealth());
            blankEyes.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(Player2_5D.player.GetComponent<PartyMember>().GetCurrentHealth() / Player2_5D.player.GetComponent<PartyMember>().GetMaxHealth());
            sideEyes.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(Player2_5D.player.GetComponent<PartyMember>().GetCurrentHealth() / Player2_5D.player.GetComponent<PartyMember>().GetMaxHealth());
        }

        // This counts down to the next automatic blink, and Blink resets it, so a blink fires
        // every 6 to 9 seconds.
        blinkTime -= Time.deltaTime;

        if(blinkTime <= 0)
        {
            Blink();
        }

        // In 2D the eyes take the player sprite's sorting order every frame, so they stay layered
        // with the body as that order changes.
        if (!is2_5D)
        {
            frontEyes.GetComponent<SpriteRenderer>().sortingOrder = Player2D.player.GetComponent<SpriteRenderer>().sortingOrder;
            sideEyes.GetComponent<SpriteRenderer>().sortingOrder = Player2D.player.GetComponent<SpriteRenderer>().sortingOrder;
            blankEyes.GetComponent<SpriteRenderer>().sortingOrder = Player2D.player.GetComponent<SpriteRenderer>().sortingOrder;
        }

        // The overlays mirror whatever sprite the eye animators or interpolaters currently show,
        // keeping the darkness shapes in step with blinks.
        frontEyesDarkness.GetComponent<SpriteRenderer>().sprite = frontEyes.GetComponent<SpriteRenderer>().sprite;
        sideEyesDarkness.GetComponent<SpriteRenderer>().sprite = sideEyes.GetComponent<SpriteRenderer>().sprite;

        // The alpha-driven tint applies only when the parent's first child is inactive and the
        // last blink saw alpha above 0.75. With parent alpha 0.8, front and side eyes get grey
        // 0.8, blank eyes get 0.2, and the overlays are white at alpha 0.8.
        if (!transform.parent.GetChild(0).gameObject.activeSelf && swapped)
        {
            // Only frontEyes' interpolater is checked, yet sideEyes' is disabled too, so whenever
            // frontEyes has one, sideEyes must have one as well.
            if (frontEyes.GetComponent<CharacterSpriteInterpolater>() != null)
            {
                sideEyes.GetComponent<CharacterSpriteInterpolater>().enabled = false;
                frontEyes.GetComponent<CharacterSpriteInterpolater>().enabled = false;
            }

            frontEyes.GetComponent<SpriteRenderer>().color = new Color(transform.parent.GetComponent<SpriteRenderer>().color.a, transform.parent.GetComponent<SpriteRenderer>().color.a, transform.parent.GetComponent<SpriteRenderer>().color.a, 1f);
            sideEyes.GetComponent<SpriteRenderer>().color = new Color(transform.parent.GetComponent<SpriteRenderer>().color.a, transform.parent.GetComponent<SpriteRenderer>().color.a, transform.parent.GetComponent<SpriteRenderer>().color.a, 1f);
            blankEyes.GetComponent<SpriteRenderer>().color = new Color(1f - transform.parent.GetComponent<SpriteRenderer>().color.a, 1f - transform.parent.GetComponent<SpriteRenderer>().color.a, 1f - transform.parent.GetComponent<SpriteRenderer>().color.a, 1f);
            frontEyesDarkness.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, transform.parent.GetComponent<SpriteRenderer>().color.a);
            sideEyesDarkness.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, transform.parent.GetComponent<SpriteRenderer>().color.a);

        }
        else
        {
            // Otherwise the front and side eyes use a fixed dark grey, the blank eyes are white,
            // and the overlays are hidden by zero alpha.
            if (!is2_5D)
            {
                frontEyes.GetComponent<SpriteRenderer>().color = new Color(0.098f, 0.098f, 0.098f, 1f);
                sideEyes.GetComponent<SpriteRenderer>().color = new Color(0.098f, 0.098f, 0.098f, 1f);
            }
            else
            {
                frontEyes.GetComponent<SpriteRenderer>().color = new Color(eyeDarkness, eyeDarkness, eyeDarkness, 1f);
                sideEyes.GetComponent<SpriteRenderer>().color = new Color(eyeDarkness, eyeDarkness, eyeDarkness, 1f);
            }

            blankEyes.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
            frontEyesDarkness.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
            sideEyesDarkness.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        }

        // Facing decides which eye set shows. RIGHT and LEFT use the side eyes, with LEFT mirrored
        // by flipX; DOWN uses the front eyes; UP hides both sets and overlays and deactivates
        // blankEyes.
        if (!is2_5D)
        {
            switch (Player2D.player.currentDir)
            {
                case Player2D.direction.RIGHT:
                    frontEyes.GetComponent<SpriteRenderer>().enabled = false;
                    sideEyes.GetComponent<SpriteRenderer>().enabled = true;
                    sideEyes.GetComponent<SpriteRenderer>().flipX = false;
                    // The blank eyes take the sprite and mirroring of the visible set, so the
                    // blank layer matches its shape.
                    blankEyes.GetComponent<SpriteRenderer>().sprite = sideEyeSprite;
                    blankEyes.GetComponent<SpriteRenderer>().flipX = false;
                    blankEyes.SetActive(true);

                    frontEyesDarkness.GetComponent<SpriteRenderer>().enabled = false;
                    sideEyesDarkness.GetComponent<SpriteRenderer>().enabled = true;
                    sideEyesDarkness.GetComponent<SpriteRenderer>().flipX = false;
                    break;
                case Player2D.direction.LEFT:
                    frontEyes.GetComponent<SpriteRenderer>().enabled = false;
                    sideEyes.GetComponent<SpriteRenderer>().enabled = true;
                    sideEyes.GetComponent<SpriteRenderer>().flipX = true;
                    blankEyes.GetComponent<SpriteRenderer>().sprite = sideEyeSprite;
                    blankEyes.GetComponent<SpriteRenderer>().flipX = true;
                    blankEyes.SetActive(true);

                    frontEyesDarkness.GetComponent<SpriteRenderer>().enabled = false;
                    sideEyesDarkness.GetComponent<SpriteRenderer>().enabled = true;
                    sideEyesDarkness.GetComponent<SpriteRenderer>().flipX = true;
                    break;
                case Player2D.direction.DOWN:
                    frontEyes.GetComponent<SpriteRenderer>().enabled = true;
                    sideEyes.GetComponent<SpriteRenderer>().enabled = false;
                    blankEyes.GetComponent<SpriteRenderer>().sprite = frontEyeSprite;
                    blankEyes.SetActive(true);

                    frontEyesDarkness.GetComponent<SpriteRenderer>().enabled = true;
                    sideEyesDarkness.GetComponent<SpriteRenderer>().enabled = false;
                    break;
                case Player2D.direction.UP:
                    frontEyes.GetComponent<SpriteRenderer>().enabled = false;
                    sideEyes.GetComponent<SpriteRenderer>().enabled = false;

                    frontEyesDarkness.GetComponent<SpriteRenderer>().enabled = false;
                    sideEyesDarkness.GetComponent<SpriteRenderer>().enabled = false;
                    blankEyes.SetActive(false);
                    break;
            }
        }
        else
        {
            // This branch uses the same mapping as the 2D one, but reads the facing from
            // Player2_5D's direction.
            switch (Player2_5D.player.currentDir)
            {
                case Player2_5D.direction.RIGHT:
                    frontEyes.GetComponent<SpriteRenderer>().enabled = false;
                    sideEyes.GetComponent<SpriteRenderer>().enabled = true;
                    sideEyes.GetComponent<SpriteRenderer>().flipX = false;
                    blankEyes.GetComponent<SpriteRenderer>().sprite = sideEyeSprite;
                    blankEyes.GetComponent<SpriteRenderer>().flipX = false;
                    blankEyes.SetActive(true);

                    frontEyesDarkness.GetComponent<SpriteRenderer>().enabled = false;
                    sideEyesDarkness.GetComponent<SpriteRenderer>().enabled = true;
                    sideEyesDarkness.GetComponent<SpriteRenderer>().flipX = false;
                    break;
                case Player2_5D.direction.LEFT:
                    frontEyes.GetComponent<SpriteRenderer>().enabled = false;
                    sideEyes.GetComponent<SpriteRenderer>().enabled = true;
                    sideEyes.GetComponent<SpriteRenderer>().flipX = true;
                    blankEyes.GetComponent<SpriteRenderer>().sprite = sideEyeSprite;
                    blankEyes.GetComponent<SpriteRenderer>().flipX = true;
                    blankEyes.SetActive(true);

                    frontEyesDarkness.GetComponent<SpriteRenderer>().enabled = false;
                    sideEyesDarkness.GetComponent<SpriteRenderer>().enabled = true;
                    sideEyesDarkness.GetComponent<SpriteRenderer>().flipX = true;
                    break;
                case Player2_5D.direction.DOWN:
                    frontEyes.GetComponent<SpriteRenderer>().enabled = true;
                    sideEyes.GetComponent<SpriteRenderer>().enabled = false;
                    blankEyes.GetComponent<SpriteRenderer>().sprite = frontEyeSprite;
                    blankEyes.SetActive(true);

                    frontEyesDarkness.GetComponent<SpriteRenderer>().enabled = true;
                    sideEyesDarkness.GetComponent<SpriteRenderer>().enabled = false;
                    break;
                case Player2_5D.direction.UP:
                    frontEyes.GetComponent<SpriteRenderer>().enabled = false;
                    sideEyes.GetComponent<SpriteRenderer>().enabled = false;

                    frontEyesDarkness.GetComponent<SpriteRenderer>().enabled = false;
                    sideEyesDarkness.GetComponent<SpriteRenderer>().enabled = false;
                    blankEyes.SetActive(false);
                    break;
            }
        }
    }

    /// <summary>
    /// Blink is public, and it is also called by Update's timer and by the Invokes in Start; each
    /// call restarts the 6 to 9 second countdown.
    /// </summary>
    public void Blink()
    {
        frontEyes.GetComponent<Animator>().SetTrigger("blink");

        sideEyes.GetComponent<Animator>().SetTrigger("blink");

        blinkTime = Random.Range(6, 10);

        // Alpha above 0.75, for example 0.9, sets swapped. At 0.75 or below, the eyes leave the
        // alpha-tinted mode and, in 2.5D, go through the interpolater reset path.
        if (transform.parent.GetComponent<SpriteRenderer>().color.a > 0.75f)
        {
            swapped = true;
        }
        else
        {
            if (is2_5D)
            {
                if (sideEyes.GetComponent<CharacterSpriteInterpolater>() != null)
                {
                   sideEyes.GetComponent<CharacterSpriteInterpolater>().enabled = false;
                }
                if (frontEyes.GetComponent<CharacterSpriteInterpolater>() != null)
                {
                    frontEyes.GetComponent<CharacterSpriteInterpolater>().enabled = false;
                }
                // The first low-alpha blink only arms readyForReset. Every later one calls
                // ResetEyes, which re-enables the interpolaters that were just disabled above.
                if (readyForReset)
                {
                    ResetEyes();
                }
                else
                {
                    readyForReset = true;
                }
            }
            swapped = false;
        }
    }

    /// <summary>
    /// This re-enables the front and side interpolaters and rebuilds each eye's interpolater the
    /// way Start does. It clears setup and calls Setup() first, then starts at 1 and moves to the
    /// current health ratio.
    /// </summary>
    void ResetEyes()
    {
        // Only frontEyes' interpolater is checked here; sideEyes' is enabled without its own
        // check.
        if (frontEyes.GetComponent<CharacterSpriteInterpolater>() != null)
        {
            sideEyes.GetComponent<CharacterSpriteInterpolater>().enabled = true;
            frontEyes.GetComponent<CharacterSpriteInterpolater>().enabled = true;
        }

        if (frontEyes.GetComponent<CharacterSpriteInterpolater>() != null)
        {
            frontEyes.GetComponent<CharacterSpriteInterpolater>().setup = false;
            frontEyes.GetComponent<CharacterSpriteInterpolater>().Setup();
            frontEyes.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1);
            frontEyes.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(Player2_5D.player.GetComponent<PartyMember>().GetCurrentHealth() / Player2_5D.player.GetComponent<PartyMember>().GetMaxHealth());
            frontEyes.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
        }

        if (sideEyes.GetComponent<CharacterSpriteInterpolater>() != null)
        {
            sideEyes.GetComponent<CharacterSpriteInterpolater>().setup = false;
            sideEyes.GetComponent<CharacterSpriteInterpolater>().Setup();
            sideEyes.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1);
            sideEyes.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(Player2_5D.player.GetComponent<PartyMember>().GetCurrentHealth() / Player2_5D.player.GetComponent<PartyMember>().GetMaxHealth());
            sideEyes.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
        }

        if (blankEyes.GetComponent<CharacterSpriteInterpolater>() != null)
        {
            blankEyes.GetComponent<CharacterSpriteInterpolater>().setup = false;
            blankEyes.GetComponent<CharacterSpriteInterpolater>().Setup();
            blankEyes.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1);
            blankEyes.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(Player2_5D.player.GetComponent<PartyMember>().GetCurrentHealth() / Player2_5D.player.GetComponent<PartyMember>().GetMaxHealth());
            blankEyes.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
        }
    }
}
