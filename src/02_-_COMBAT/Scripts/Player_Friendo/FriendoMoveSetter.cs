/*
 * Picks the actor's special attack from the saved "Player_MoveType" string each time it is
 * enabled. "paladin" selects the paladin move and "mage" the wizard move; an empty value,
 * "warrior" or any other string selects the warrior move.
 */
using UnityEngine;

public class FriendoMoveSetter : MonoBehaviour
{
    [SerializeField] private Move_Friendo_WarriorsMight warriorMove;
    [SerializeField] private Move_Friendo_WizardsMight wizardMove;
    [SerializeField] private Move_Friendo_PaladinsMight paladinMove;

    private void OnEnable()
    {
        string id = ZPlayerPrefs.GetString("Player_MoveType");

        if (id == string.Empty || id == "warrior")
        {
            GetComponent<FriendlyEncounterActor>().specialAttack = warriorMove;
        }
        else if (id == "paladin")
        {
            GetComponent<FriendlyEncounterActor>().specialAttack = paladinMove;
        }
        else if (id == "mage")
        {
            GetComponent<FriendlyEncounterActor>().specialAttack = wizardMove;
        }
        else
        {
            GetComponent<FriendlyEncounterActor>().specialAttack = warriorMove;
        }
    }
}
