/*
 * Tracks damage as a value that rises toward death: it rests at 10, each TakeDamage adds
 * damageMultiplier, and after 1.5 s without damage Heal drains it back to 10. Every frame the
 * ratio to maxHealth drives the dissolve amount and alpha of the dissolver material, and the
 * analog glitch on the low-res camera decays. Reaching maxHealth calls Kill once, moving the
 * player into the end-game area; after a delay the overlay dissolves out and the component
 * disables itself.
 */
using UnityEngine;

public class PlayerHealth3D : MonoBehaviour
{
    /// <summary>
    /// Resting at 10 against a max of 40 gives a ratio of 0.25; at 2.75 per hit, 11 unhealed hits
    /// reach the max (10 + 11 × 2.75 = 40.25).
    /// </summary>
    private float currentHealth = 10;
    private float maxHealth = 40;
    /// <summary>
    /// Seconds left before healing starts again; every hit sets it to 1.5.
    /// </summary>
    private float noDamageDelay;
    private Material mat;
    [SerializeField] private SpriteRenderer dissolver;

    private bool dead = false;
    /// <summary>
    /// Seconds after death before the fade-out begins.
    /// </summary>
    private float deadTimer = 4;
    /// <summary>
    /// Falls from 1 to 0 at 1.5 per second, so the fade takes about 0.67 s.
    /// </summary>
    private float dissolveOutCount = 1;

    [SerializeField] private GameObject forest;
    [SerializeField] private Vector3 teleportPos;
    [SerializeField] private GameObject endGameScene;

    [SerializeField] private float healSpeed = 10.75f;
    [SerializeField] private float damageMultiplier = 2.75f;

    private Color hitColor;

    [SerializeField] private AudioClip hurtClip;

    [SerializeField] private GameObject sword;
    [SerializeField] private GameObject lantern;
    [SerializeField] private MiniGameController endController;

    void Start()
    {
        mat = dissolver.GetComponent<Renderer>().material;
        // The hit color is the favorite color from EnvironmentSpriteFactory at half alpha.
        hitColor = EnvironmentSpriteFactory.GetFavoriteColor();
        hitColor.a = 0.5f;
        mat.SetColor("_Color", hitColor);
    }

    private void Update()
    {
        // Once dead only the delayed fade runs; healing, glitch decay and the death check are
        // skipped, so Kill cannot fire twice.
        if (dead)
        {
            deadTimer -= Time.deltaTime;

            if (deadTimer <= 0)
            {
                dissolveOutCount -= Time.deltaTime * 1.5f;
                // Clamped so the final step writes exactly 0 before the component disables itself.
                if (dissolveOutCount < 0)
                {
                    dissolveOutCount = 0;
                }
                SetDissolve(dissolveOutCount);
                mat.SetColor("_Color", new Color(hitColor.r, hitColor.g, hitColor.b, dissolveOutCount));

                if (dissolveOutCount <= 0)
                {
                    enabled = false;
                }
            }

            return;
        }

        if (noDamageDelay > 0)
        {
            noDamageDelay -= Time.deltaTime;
        }
        else
        {
            Heal();
        }

        // A hit sets both glitch values to 0.75 and they fall by 2.75 per second, clearing in
        // about 0.27 s; at or below zero they are pinned to 0.
        if(FPSCamera.cam.lowResCam.GetComponent<Kino.AnalogGlitch>().scanLineJitter > 0)
        {
            FPSCamera.cam.lowResCam.GetComponent<Kino.AnalogGlitch>().scanLineJitter -= Time.deltaTime * 2.75f;
        }
        else
        {
            FPSCamera.cam.lowResCam.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0;
        }
        if (FPSCamera.cam.lowResCam.GetComponent<Kino.AnalogGlitch>().verticalJump > 0)
        {
            FPSCamera.cam.lowResCam.GetComponent<Kino.AnalogGlitch>().verticalJump -= Time.deltaTime * 2.75f;
        }
        else
        {
            FPSCamera.cam.lowResCam.GetComponent<Kino.AnalogGlitch>().verticalJump = 0;
        }


        // At rest 10 / 40 = 0.25; at 30 the value is 0.75.
        SetDissolve(currentHealth / maxHealth);
        mat.SetColor("_Color", new Color(hitColor.r, hitColor.g, hitColor.b, currentHealth / maxHealth));


        if (currentHealth >= maxHealth)
        {
            Kill();
        }
    }

    void Kill()
    {
        SetupEndGameArea();
        dead = true;
    }

    /// <summary>
    /// Clears glitch on both cameras, paints camera backgrounds and fog in the favorite color,
    /// swaps the sword and lantern out for the end controller, teleports to teleportPos and swaps
    /// the forest for the end scene.
    /// </summary>
    void SetupEndGameArea()
    {
        Camera.main.gameObject.GetComponent<Kino.AnalogGlitch>().verticalJump = 0;
        Camera.main.gameObject.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0;

        FPSCamera.cam.lowResCam.GetComponent<Kino.AnalogGlitch>().verticalJump = 0;
        FPSCamera.cam.lowResCam.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0;

        FPSCamera.cam.GetComponent<Camera>().backgroundColor = EnvironmentSpriteFactory.GetFavoriteColor();
        FPSCamera.cam.lowResCam.backgroundColor = EnvironmentSpriteFactory.GetFavoriteColor();
        RenderSettings.fogColor = EnvironmentSpriteFactory.GetFavoriteColor();

        sword.SetActive(false);
        endController.gameObject.SetActive(true);
        endController.enabled = true;
        lantern.SetActive(false);
        transform.position = teleportPos;
        endGameScene.gameObject.SetActive(true);
        forest.gameObject.SetActive(false);
    }

    void SetDissolve(float amount)
    {
        mat.SetFloat("_DissolveValue", amount);
    }

    void Heal()
    {
        // Drains 10.75 per second; one step can dip slightly below 10, and the next call snaps it
        // back to exactly 10.
        if (currentHealth > 10)
        {
            currentHealth -= Time.deltaTime * 10.75f;
        }
        else
        {
            currentHealth = 10;
        }
    }

    /// <summary>
    /// Each hit resets the no-heal delay, so hits landing less than 1.5 s apart keep healing off
    /// entirely.
    /// </summary>
    public void TakeDamage()
    {
        GetComponent<AudioSource>().PlayOneShot(hurtClip);
        FPSCamera.cam.lowResCam.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0.75f;
        FPSCamera.cam.lowResCam.GetComponent<Kino.AnalogGlitch>().verticalJump = 0.75f;
        currentHealth += damageMultiplier;
        noDamageDelay = 1.5f;
    }
}
