/*
 * Shows the tavern crank instead of the normal one while the party contains TOOT. The check runs
 * on both OnEnable and Start.
 */
using UnityEngine;

public class TavernCrankController : MonoBehaviour {
    [SerializeField]
    GameObject normalCrank, tavernCrank;

    private void OnEnable()
    {
        if (PartyManager.manager.ContainsMember(FriendlyEncounterActorInfo.CharacterID.TOOT))
        {
            normalCrank.SetActive(false);
            tavernCrank.SetActive(true);
        }
        else
        {
            normalCrank.SetActive(true);
            tavernCrank.SetActive(false);
        }
    }

    // Use this for initialization
    void Start () {
		if(PartyManager.manager.ContainsMember(FriendlyEncounterActorInfo.CharacterID.TOOT))
        {
            normalCrank.SetActive(false);
            tavernCrank.SetActive(true);
        }
        else
        {
            normalCrank.SetActive(true);
            tavernCrank.SetActive(false);
        }
	}
}
