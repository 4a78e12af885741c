/*
 * Hides the companion and the party members in PartyManager children 1 and 2, and moves the player
 * to newPlayerPos. It then shows island, hides bwPort and stops the main camera's shake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Event_SendToIsland : NPC_Event
{
    [SerializeField] GameObject island;
    [SerializeField] GameObject bwPort;
    [SerializeField] Vector3 newPlayerPos;
    public override void DoEvent()
    {
        CompanionFollower.follower.gameObject.SetActive(false);
        PartyManager.manager.transform.GetChild(1).gameObject.SetActive(false);
        PartyManager.manager.transform.GetChild(2).gameObject.SetActive(false);
        Player2_5D.player.transform.position = newPlayerPos;
        island.gameObject.SetActive(true);
        bwPort.gameObject.SetActive(false);
        
        Camera.main.GetComponent<ObjectShaker>().StopShake();

        EndEvent();
    }
}
