using UnityEngine;

public class LockPauseWhileEnabled : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // Re-locked every frame, so pause stays locked for as long as this component is enabled.
        PauseController_2D.LockPause();
	}
}
