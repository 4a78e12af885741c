/*
 * Runs a healing move through a prompt object that lets the player press a shown key to heal the
 * team. The prompt calls Reset after each heal, which starts a one-second wait; when it expires,
 * Update re-enables the prompt with a new key. After three heals the prompt calls
 * EndPaladinsMight.
 */
using UnityEngine;

public class Move_Friendo_PaladinsMight : FriendlyEncounterMove
{
    [SerializeField] private GameObject healthTarget;
    private bool movePlaying;
    private float waitTimer = 1.5f;

    public override void BeginMove()
    {
        movePlaying = true;
        healthTarget.gameObject.SetActive(true);
        healthTarget.GetComponent<PaladinsMight_HealthTarget>().Setup(this);
        healthTarget.GetComponent<PaladinsMight_HealthTarget>().healCount = 0;
        healthTarget.GetComponent<PaladinsMight_HealthTarget>().SetHealthTarget(baseDamage);
        // Zero keeps Update's countdown idle until Reset sets it.
        waitTimer = 0f;
    }

    private void Update()
    {
        if(movePlaying && waitTimer > 0f)
        {
            waitTimer -= Time.deltaTime;

            if (waitTimer <= 0f)
            {
                healthTarget.gameObject.SetActive(true);
                healthTarget.GetComponent<PaladinsMight_HealthTarget>().Setup(this);
            }
        }
        UpdateMove();
    }

    public void Reset()
    {
        waitTimer = 1f;
    }

    public void EndPaladinsMight()
    {
        movePlaying = false;
        EndMove();
    }
}
