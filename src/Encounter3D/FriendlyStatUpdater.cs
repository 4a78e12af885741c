/*
 * Drives one party member's on-screen panel: a portrait with a name label and a highlight, a
 * health bar with an "FP" readout, and an optional shield bar. The panel reads its parts by child
 * index in Start, so the other methods need Start to have run first. SetHealth and UpdateHealth
 * store the current and maximum health and set the bar colour. Update then scales the bar to the
 * health ratio every frame, redraws the shield bar while it is enabled, and makes the bar blink
 * below a quarter of full health.
 */
using UnityEngine;

public class FriendlyStatUpdater : MonoBehaviour {
    SpriteRenderer portraitRenderer;
    GameObject highlight;

    GameObject healthBar;
	GameObject shieldBar;
    [SerializeField]
    Sprite healthySprite;
    [SerializeField]
    Sprite hurtSprite;
    [SerializeField]
    Sprite dyingSprite;

    TextMesh charNameText;
    TextMesh fpText;

    /// <summary>
    /// Start sets both to 1, so the ratio is 1 until a health update arrives.
    /// </summary>
    float curHealth;
    float maxHealth;

	bool shieldEnabled;
	float curShield;

	/// <summary>
	/// Once set by ForceWhite, Start and UpdateHealth use white instead of the colour from
	/// EnvironmentSpriteFactory.
	/// </summary>
	bool forcingWhite;

    [SerializeField]
    Color healthyColor;
    [SerializeField]
    Color badColor;

    int characterID;

    /// <summary>
    /// Uses healthBar and highlight, which Start assigns, so it has to be called after Start.
    /// </summary>
    public void ForceWhite()
    {
        forcingWhite = true;
        healthyColor = Color.white;
        badColor = Color.gray;
        healthBar.GetComponent<SpriteRenderer>().color = Color.Lerp(badColor, healthyColor, curHealth / maxHealth);

        highlight.SetActive(false);
        highlight.GetComponent<SpriteRenderer>().enabled = false;
    }

    void Start () {
        // Expects child 0 to be the portrait, with the name label and highlight under it, and
        // child 1 to be the bar group holding the FP text, health bar and shield bar in that
        // order.
        portraitRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
        charNameText = transform.GetChild(0).GetChild(0).GetComponent<TextMesh>();
        highlight = transform.GetChild(0).GetChild(1).gameObject;

        healthBar = transform.GetChild(1).GetChild(1).gameObject;
        fpText = transform.GetChild(1).GetChild(0).GetComponent<TextMesh>();
        fpText.GetComponent<Renderer>().sortingLayerName = "Overlay";
        fpText.GetComponent<Renderer>().sortingOrder = 101;

        charNameText.GetComponent<Renderer>().sortingLayerName = "Overlay";
        charNameText.GetComponent<Renderer>().sortingOrder = 101;

        shieldBar = transform.GetChild(1).GetChild(2).gameObject;

        curHealth = 1f;
        maxHealth = 1f;

        if (!forcingWhite)
        {
            healthyColor = EnvironmentSpriteFactory.GetFavoriteColor();
        }
        else
        {
            healthyColor = Color.white;
        }
        badColor = Color.gray;

        // Setting parent keeps world transforms, so the label and highlight are detached while the
        // portrait is shrunk to 0.75, then reattached. This keeps their on-screen size instead of
        // shrinking them with the portrait.
        charNameText.transform.parent = null;
        highlight.transform.parent = null;
        portraitRenderer.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        charNameText.transform.parent = portraitRenderer.transform;
        highlight.transform.parent = portraitRenderer.transform;

        // Passes 1, the same ratio as the starting health of 1 out of 1.
        portraitRenderer.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1f);
    }

	void Update () {
		// Each frame the shield bar is rescaled against maxHealth, not against the max last passed
		// to UpdateBarrier.
		if (shieldEnabled) {
			UpdateBarrierBar (maxHealth);
		}
        UpdateHealthBar ();

        // For example, 20 of 100 FP gives 0.2, so the bar blinks; 25 of 100 gives exactly 0.25, so
        // it does not.
        if ((curHealth / maxHealth) < 0.25f)
        {
            Blink();
        }
	}

    bool blinkingOn;

    /// <summary>
    /// Fades the bar's alpha down and up at 4.75 per second, so one full swing between 0 and 1
    /// takes about 0.21 seconds. The direction flips on the frame the limit is reached, and that
    /// frame's step still applies.
    /// </summary>
    void Blink()
    {
        if (blinkingOn)
        {
            if (healthBar.GetComponent<SpriteRenderer>().color.a >= 1f)
            {
                blinkingOn = false;
            }

            healthBar.GetComponent<SpriteRenderer>().color += new Color(0f, 0f, 0f, Time.deltaTime * 4.75f);
        }
        else
        {
            if (healthBar.GetComponent<SpriteRenderer>().color.a <= 0f)
            {
                blinkingOn = true;
            }

            healthBar.GetComponent<SpriteRenderer>().color -= new Color(0f, 0f, 0f, Time.deltaTime * 4.75f);
        }
    }

    void UpdateHealthBar()
    {
        // The bar's x scale equals the ratio, so 30 of 60 FP draws the bar at half width.
        float percent = (curHealth / maxHealth);
        healthBar.transform.localScale = new Vector3(percent, 1f, 1f);
    }

    /// <summary>
    /// Also sets the bar scale at once, but unlike UpdateHealth it leaves the portrait sprite and
    /// healthyColor as they are.
    /// </summary>
    public void SetHealth(PartyMember member)
    {
        fpText.text = member.GetCurrentHealth().ToString() + " FP";
        maxHealth = member.GetMaxHealth();
        curHealth = member.GetCurrentHealth();

        // Color.Lerp clamps its ratio to 0..1, so 30 of 60 FP gives a colour halfway between gray
        // and healthyColor.
        healthBar.GetComponent<SpriteRenderer>().color = Color.Lerp(badColor, healthyColor, curHealth / maxHealth);

        UpdateHealthBar();
    }

	/// <summary>
	/// Shows the shield bar and sizes it against the given max. Update keeps it visible until the
	/// shield reaches zero.
	/// </summary>
	public void UpdateBarrier(float health, float max){
		shieldBar.gameObject.SetActive (true);
		shieldEnabled = true;
		curShield = health;
		UpdateBarrierBar (max);
	}

	void UpdateBarrierBar(float max){
		// A shield of zero or less hides the bar and turns off the per-frame shield update.
		if (curShield <= 0) {
			DisableBarrier ();
			return;
		}
		float percent = (curShield / max);
		shieldBar.transform.localScale = new Vector3 (percent, 1f, 1f);
	}

	public void DisableBarrier(){
		curShield = 0;
		shieldEnabled = false;
		shieldBar.gameObject.SetActive (false);
	}

    public void UpdateHealth(float curHealth, float maxHealth)
    {
        // The cast drops the fraction, so 12.9 health reads "12 FP".
        fpText.text = ((int)curHealth).ToString() + " FP";
        this.curHealth = curHealth;
        this.maxHealth = maxHealth;

        // Reads the colour again on every update, so a change in the favourite colour shows up on
        // the next health change.
        if (!forcingWhite)
        {
            healthyColor = EnvironmentSpriteFactory.GetFavoriteColor();
        }
        else
        {
            healthyColor = Color.white;
        }
        badColor = Color.gray;
        healthBar.GetComponent<SpriteRenderer>().color = Color.Lerp(badColor, healthyColor, curHealth / maxHealth);

        // Gives the portrait's CharacterSpriteInterpolater the health ratio and asks it to redraw,
        // so the portrait follows the damage taken.
        portraitRenderer.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(curHealth / maxHealth);
        portraitRenderer.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
    }

    public void UpdateProfilePicture(Sprite profilePic)
    {
        portraitRenderer.sprite = profilePic;
        portraitRenderer.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(curHealth / maxHealth);
        portraitRenderer.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
    }

    public void SetName(string name)
    {
        // The name "friendo", in any letter case, is replaced by the name saved under
        // "Player_Name".
        if (name.ToLower().Equals("friendo"))
        {
            charNameText.text = ZPlayerPrefs.GetString("Player_Name").ToUpper();
        }
        else
        {
            charNameText.text = name.ToUpper();
        }
    }

    public void Highlight()
    {
        highlight.SetActive(true);
    }

    public void DisableHighlight()
    {
        highlight.SetActive(false);
    }

    void UpdateHealthBar(int current, int max)
    {
        float percent = ((float)current) / ((float)max);

        if (healthBar.transform.localScale.x > percent)
        {
            healthBar.transform.localScale -= new Vector3(Time.deltaTime * 10f, 0f, 0f);
        }
        else
        {
            healthBar.transform.localScale = new Vector3(percent, 1f, 1f);
        }
    }
}
