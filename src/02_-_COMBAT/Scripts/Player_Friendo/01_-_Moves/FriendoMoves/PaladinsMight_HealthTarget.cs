/*
 * A key prompt for the healing move: Setup picks a new key and shows it. Each press of that key
 * heals every friendly actor by the set amount, then hides the prompt and tells the move to start
 * its re-show wait.
 */
using UnityEngine;

public class PaladinsMight_HealthTarget : MonoBehaviour
{
    private KeyCode targetKey;
    public int healCount;
    private float healAmount;
    private Move_Friendo_PaladinsMight initiator;

    [SerializeField] private AudioClip healSound;

    public void Setup(Move_Friendo_PaladinsMight src)
    {
        initiator = src;
        SetKey();
    }


    private void Update()
    {
        if (Input.GetKeyDown(targetKey))
        {
            initiator.PlaySound(healSound);
            AttemptHeal();
        }
    }

    private void SetKey()
    {
        targetKey = (KeyCode)UnityEngine.Random.Range(97, 123);
        transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text = ((char)targetKey).ToString().ToUpper();
    }

    public void SetHealthTarget(int amount)
    {
        healAmount = amount;
    }

    private void AttemptHeal()
    {
        foreach (FriendlyEncounterActor friendo in EncounterController.currentEncounter.friendlyTeam)
        {
            friendo.Heal(healAmount, true);
        }

        healCount++;
        // On the third heal the move is ended first; the Reset call below then only sets a timer
        // that Update ignores, because movePlaying is already false.
        if (healCount >= 3)
        {
            gameObject.SetActive(false);
            initiator.EndPaladinsMight();
        }

        initiator.Reset();

        gameObject.SetActive(false);
    }
}
