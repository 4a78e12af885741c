/*
 * Runs a chase in which a monster advances on the player, ramping up camera glitch and a dark
 * dissolve overlay as it closes in. When it reaches the player, it freezes them, fills the
 * overlay, waits, moves the player and two party members to set positions, fades out, then resets
 * and deactivates itself. The caught flag splits Update into the chase phase and this capture
 * sequence, and dissolvingIn chooses between fading in and fading out.
 */
using UnityEngine;

public class UndergroundMonster : MonoBehaviour
{
    [SerializeField] private float catchDistance = 1f;

    private bool chasing = false;

    private float chaseSpeed = 8.5f;

    private int stage = 0;

    [SerializeField] private SpriteRenderer ChaseBlack;

    [SerializeField] private Vector3 playerRespawnPos;

    [SerializeField] private Vector3 memberARespawnPos;
    [SerializeField] private Vector3 memberBRespawnPos;

    private bool saidIntro = false;
    private Vector3 startPos;

    private bool caught;
    private float caughtDelay;
    private bool dissolvingIn = true;
    private float dissolveAmount;
    private float volume;

    // Start is called before the first frame update
    void Start()
    {
        // Starting at 1 means the first capture skips the fade-in; later captures begin from 0,
        // where the fade-out left it.
        dissolveAmount = 1;
        Material dissolveMat = ChaseBlack.material;
        dissolveMat.SetFloat("_DissolveValue", 0);

        startPos = transform.position;
        volume = GetComponent<AudioSource>().volume;
    }
    private void OnEnable()
    {
        PauseController_2D.canPause = false;
        // Places the monster 20 units past the player on z each time it is enabled.
        transform.position = new Vector3(transform.position.x, transform.position.y, Player2_5D.player.transform.position.z + 20);
    }
    // Update is called once per frame
    void Update()
    {
        if (!caught)
        {
            Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.075f, true);

            GetComponent<AudioSource>().volume = 1;

            saidIntro = true;
            if (Mathf.Abs(transform.position.z - Player2_5D.player.transform.position.z) <= 15)
            {
                // At 7.5 units apart the factor is 0.5, giving colorDrift 0.19 and horizontalShake
                // 0.0175; both peak when the gap reaches 0.
                float distanceFactor = Mathf.Abs(transform.position.z - Player2_5D.player.transform.position.z) / 15;

                Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = Mathf.Lerp(0.38f, 0, distanceFactor);
                Camera.main.GetComponent<Kino.AnalogGlitch>().horizontalShake = Mathf.Lerp(0.035f, 0, distanceFactor);

                // The monster slows to 2.75 once within 15 units and moves at 7.75 farther out.
                chaseSpeed = 2.75f;
            }
            else
            {
                chaseSpeed = 7.75f;
            }
            // A monster at or behind the player's z also counts as a catch, so overshooting the
            // player in one frame still triggers it.
            if (Mathf.Abs(transform.position.z - Player2_5D.player.transform.position.z) <= catchDistance || transform.position.z <= Player2_5D.player.transform.position.z)
            {
                caught = true;
                caughtDelay = 2.5f;
                Player2_5D.player.FreezePlayer();
                dissolvingIn = true;
            }
            else if (Mathf.Abs(transform.position.z - Player2_5D.player.transform.position.z) < 5)
            {
                // This uses full 3D distance, unlike the z-only checks, so at 2.5 units apart the
                // overlay dissolve is 0.5.
                float dissolveFactor = Vector3.Distance(transform.position, Player2_5D.player.transform.position) / 5;

                Material dissolveMat = ChaseBlack.material;
                dissolveMat.SetFloat("_DissolveValue", 1 - dissolveFactor);
            }
        }
        // Movement continues during the capture sequence as well.
        transform.Translate(-Vector3.right * Time.deltaTime * chaseSpeed);

        if (caught)
        {
            if (dissolvingIn)
            {
                if (dissolveAmount < 1)
                {
                    dissolveAmount += Time.deltaTime * 1.25f;
                }
                else
                {
                    dissolveAmount = 1;
                    // After full cover the player waits 2.5 seconds before being moved; children 1
                    // and 2 of the party manager are the members that get repositioned.
                    caughtDelay -= Time.deltaTime;
                    if (caughtDelay <= 0)
                    {
                        Player2_5D.player.transform.localPosition = playerRespawnPos;
                        Player2_5D.player.SetDirection(Player2_5D.direction.DOWN);
                        PartyManager.manager.transform.GetChild(1).transform.localPosition = memberARespawnPos;
                        PartyManager.manager.transform.GetChild(2).transform.localPosition = memberBRespawnPos;

                        dissolvingIn = false;
                    }
                }
            }
            if (!dissolvingIn)
            {
                // Volume is held at 1 during the chase, so from full cover both values reach 0
                // after about 0.8 seconds at 1.25 per second.
                if (dissolveAmount > 0 && GetComponent<AudioSource>().volume > 0)
                {
                    GetComponent<AudioSource>().volume -= Time.deltaTime * 1.25f;
                    dissolveAmount -= Time.deltaTime * 1.25f;

                    Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = 0;
                    Camera.main.GetComponent<Kino.AnalogGlitch>().horizontalShake = 0;

                    transform.GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    dissolveAmount = 0;
                    caught = false;
                    Player2_5D.player.UnfreezePlayer();

                    Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = 0;
                    Camera.main.GetComponent<Kino.AnalogGlitch>().horizontalShake = 0;

                    Material resetMat = ChaseBlack.material;
                    resetMat.SetFloat("_DissolveValue", dissolveAmount);

                    // DeSpawn restores the original volume, child 0 and the start position before
                    // deactivating, leaving it ready for the next OnEnable.
                    DeSpawn();
                } 
            }
            Material dissolveMat = ChaseBlack.material;
            dissolveMat.SetFloat("_DissolveValue", dissolveAmount);
        }
    }
    void DeSpawn()
    {
        GetComponent<AudioSource>().volume = volume;

        transform.GetChild(0).gameObject.SetActive(true);
        caught = false;
        transform.position = startPos;
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Performs the same respawn as the capture sequence, but at once, without fades and without
    /// turning the player to face down.
    /// </summary>
    void ResetPlayer()
    {
        Player2_5D.player.UnfreezePlayer();
        Player2_5D.player.transform.localPosition = playerRespawnPos;

        PartyManager.manager.transform.GetChild(1).localPosition = memberARespawnPos;
        PartyManager.manager.transform.GetChild(2).localPosition = memberBRespawnPos;

        DeSpawn();
    }
}
