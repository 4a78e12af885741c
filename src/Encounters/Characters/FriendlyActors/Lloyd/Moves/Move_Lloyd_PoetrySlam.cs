/*
 * Runs Lloyd's poetry slam: the other allies fade, Lloyd speaks and a PoetrySlamBox spawns. Each
 * Launch call counts a throw and, after 0.25 s, spawns the next box. Speaking ends after three
 * launches or when the move timer runs out; then the allies are restored, any box not yet launched
 * is destroyed, and EndMove follows half a second later.
 */
using UnityEngine;

public class Move_Lloyd_PoetrySlam : FriendlyEncounterMove
{
    [SerializeField] private GameObject poetryBoxPrefab;
    [SerializeField] private Transform poetryBoxParent;
    private GameObject currentBox;

    private int launchCount;

    [SerializeField] private float totalMoveTime = 8;
    private bool speaking;

    private float moveTimer;
    private float launchDelay; // for frame by frame boxes

    private bool endingMove;
    private float endTimer;

    public override void BeginMove()
    {
        endTimer = 0.5f;
        moveTimer = totalMoveTime;

        launchCount = 0;

        speaking = true;

        // The idle trigger name comes from the object's lowercased name, e.g. "Lloyd" gives
        // "lloyd_idler".
        GetComponent<Animator>().ResetTrigger(this.gameObject.name.ToLower() + "_idler");

        foreach(FriendlyEncounterActor f_enc_actor in EncounterController.currentEncounter.friendlyTeam)
        {
            if(f_enc_actor != GetComponent<FriendlyEncounterActor>())
            {
                f_enc_actor.fading = true;
            }
        }

        SetupNewBox();
    }

    void Update()
    {
        if(speaking)
        {
            // The move timer only ticks while no launch delay is pending, so the 0.25 s gaps do
            // not use up the 8 s default.
            if (launchDelay > 0)
            {
                launchDelay -= Time.deltaTime;
                // After the third launch no box spawns; the next frame takes the else branch and
                // stops the poetry.
                if (launchDelay <= 0 && launchCount < 3)
                {
                    SetupNewBox();
                }
            }
            else
            {
                moveTimer -= Time.deltaTime;
                if (launchCount >= 3 || moveTimer <= 0)
                {
                    StopPoetry();
                    speaking = false;
                    endingMove = true;
                }
            }
        }

        if(endingMove)
        {
            endTimer -= Time.deltaTime;
            if(endTimer <= 0)
            {
                endingMove = false;
                EndMove();
            }
        }

        UpdateMove();
    }

    void SetupNewBox()
    {
        GameObject newBox = (GameObject)Instantiate(poetryBoxPrefab, poetryBoxParent);
        newBox.transform.localPosition = Vector3.zero;
        // The box gets the enemy target and the number of launches that came before it.
        newBox.GetComponent<PoetrySlamBox>().Setup(this, currentEnemyTarget, launchCount);

        currentBox = newBox;

        GetComponent<Animator>().SetTrigger("lloyd_talk_explain");
    }

    void StopPoetry()
    {
        foreach (FriendlyEncounterActor f_enc_actor in EncounterController.currentEncounter.friendlyTeam)
        {
            f_enc_actor.fading = false;
        }

        if (currentBox != null)
            Destroy(currentBox.gameObject);
    }

    public void Launch()
    {
        GetComponent<Animator>().SetTrigger("lloyd_idle_explain");
        // Clearing the reference keeps StopPoetry from destroying a box that was already launched.
        currentBox = null;
        launchCount++;
        launchDelay = 0.25f;
    }
}
