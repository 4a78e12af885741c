/*
 * Every frame, disables player interaction and locks the pause menu.
 */
using UnityEngine;

public class ForceInteractDisable : MonoBehaviour
{
    private void Update()
    {
        Player2D.player.interactEnabled = false;
        PauseController_2D.LockPause();
    }
}
