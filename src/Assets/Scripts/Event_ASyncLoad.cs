/*
 * When the event fires, loads the scene at build index sceneToLoad in the background, replacing
 * the open scenes, and lets it switch in once loading is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class Event_ASyncLoad : NPC_Event
{
    [SerializeField]
    private int sceneToLoad;
    AsyncOperation async;

    [SerializeField]
    private GameObject glitchOverlay;

    public override void DoEvent()
    {
        StartCoroutine(LoadYourAsyncScene());
    }

    IEnumerator LoadYourAsyncScene()
    {
        yield return null;

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Single);

        // Wait until the asynchronous scene fully loads
        asyncLoad.allowSceneActivation = false;


        while (!asyncLoad.isDone)
        {
            Debug.Log("Pro :" + asyncLoad.progress);
            // With activation held back, Unity stops progress at 0.9, so reaching it means only
            // activation is left.
            if (asyncLoad.progress >= 0.9f)
            {
                asyncLoad.allowSceneActivation = true;
            }
            yield return null;
        }
    }
}
