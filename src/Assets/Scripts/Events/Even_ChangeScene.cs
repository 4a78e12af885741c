/*
 * Loads the scene at the inspector-set build index, then ends the event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Even_ChangeScene : NPC_Event
{
    [SerializeField] int sceneIndex;
    public override void DoEvent()
    {
        SceneManager.LoadScene(sceneIndex);
        EndEvent();
    }
}
