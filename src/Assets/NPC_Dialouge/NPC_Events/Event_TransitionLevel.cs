/*
 * Starts a fade to another scene. It keeps the player frozen after the dialogue, locks pausing,
 * optionally saves the arrival positions of the player and companion, and records the target
 * SceneID. It then hands off to LevelFade.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Event_TransitionLevel : NPC_Event {

    [SerializeField]
    private int sceneId;
    [SerializeField]
    private bool setNewPlayerPos;
    [SerializeField]
    private Vector3 newPlayerPos;
    [SerializeField]
    private Vector3 newDogPos;

    /// <summary>
    /// Lets other code change the target scene before DoEvent runs.
    /// </summary>
    public void SetTargetScene(int id)
    {
        sceneId = id;
    }

    public override void DoEvent()
    {
        GetComponent<NPC>().keepPlayerFrozen = true;
        PauseController_2D.LockPause();

        if (setNewPlayerPos)
        {
            if(Player2D.player != null)
            {
                // The 2D branch saves through static calls on Player2D and DogFollow, with no
                // DogDisabled check.
                Player2D.SavePlayerPosition
                    (newPlayerPos.x, newPlayerPos.y, newPlayerPos.z);
                DogFollow.SaveDogPosition
                    (newDogPos.x, newDogPos.y, newDogPos.z);
            }else 
            if(Player2_5D.player != null)
            {
                Player2_5D.player.SavePlayerPosition(newPlayerPos.x, newPlayerPos.y, newPlayerPos.z);
                // The companion position is saved unless DogDisabled is 1.
                if (ZPlayerPrefs.GetInt("DogDisabled") != 1)
                {
                    CompanionFollower.SaveCompanionPosition(newDogPos);
                }
            }

        }
        ZPlayerPrefs.SetInt("SceneID", sceneId);
        ZPlayerPrefs.DeleteKey("RoomID_2");

        LevelFade.fade.StartSceneChange(sceneId, newPlayerPos, setNewPlayerPos);

        // EndEvent runs as soon as the fade is requested, not after the new scene loads.
        EndEvent();

    }
}
