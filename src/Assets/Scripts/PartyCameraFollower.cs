/*
 * Drives the party camera. Each frame it eases the black letterbox bars back to their rest heights
 * and keeps the level fade object in front of the lens. While following and not paused, it also
 * glides the camera toward a fixed local offset and a 30° downward tilt. Reset snaps the camera
 * and bars to that rest state at once, and the camera is published through a static field.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class PartyCameraFollower : MonoBehaviour {
    private Vector3 targetPos;
    [SerializeField] Transform blackBars;
    public bool following;
    /// <summary>
    /// Static, so it holds whichever instance ran Awake last.
    /// </summary>
    public static Camera playerCam;

    private void Awake()
    {
        playerCam = GetComponent<Camera>();
        // The background color is applied unless the scene is build index 4 and Chapter4Colored is
        // not 1; Start repeats the same check.
        if (ZPlayerPrefs.GetInt("Chapter4Colored") == 1 || SceneManager.GetActiveScene().buildIndex != 4)
        {
            playerCam.backgroundColor = EnvironmentSpriteFactory.GetCameraColor();
        }
    }

    // Use this for initialization
    void Start ()
    {
        targetPos = new Vector3(0, 5.75f, -10.0f);
        following = true;

        if (ZPlayerPrefs.GetInt("Chapter4Colored") == 1 || SceneManager.GetActiveScene().buildIndex != 4)
        {
            playerCam.backgroundColor = EnvironmentSpriteFactory.GetCameraColor();
        }
    }

    // Reset to regular player follow
    public void Reset()
    {
        GetComponent<Camera>().orthographic = false;
        transform.localPosition = new Vector3(0, 5.75f, -10.0f);
        blackBars.GetChild(0).transform.localPosition = new Vector3(0, -6.35f, -0.5f);
        blackBars.GetChild(1).transform.localPosition = new Vector3(0, 6.05f, -0.5f);
        following = true;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Update black bars
        if (blackBars.GetChild(0).transform.localPosition.y > -6.35f)
        {
            blackBars.GetChild(0).transform.localPosition -= new Vector3(0, Time.deltaTime * 2, 0);
        } else
        {
            blackBars.GetChild(0).transform.localPosition = new Vector3(0, -6.35f, -0.5f);
        }

        if (blackBars.GetChild(1).transform.localPosition.y < 6.05f)
        {
            blackBars.GetChild(1).transform.localPosition += new Vector3(0, Time.deltaTime * 2, 0);
        }
        else
        {
            blackBars.GetChild(1).transform.localPosition = new Vector3(0, 6.05f, -0.5f);
        }

        // Update fade effect
        if(LevelFade.fade != null)
        {
            // This runs before the follow/pause early return, so the fade stays 20 units ahead of
            // the camera even while paused.
            LevelFade.fade.transform.position = transform.position + transform.forward * 20;
        }

        // Update camera location
        if (!following || PauseController_2D.paused)
        {
            return;
        }

        // Each frame the camera covers 1.75 × deltaTime of the remaining distance, about 2.9% at
        // 60 fps, so it slows as it nears targetPos.
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, 1.75f * Time.deltaTime);
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(30, 0, 0), Time.deltaTime * 2);
    }
}
