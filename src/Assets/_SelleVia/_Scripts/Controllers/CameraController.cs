/*
 * Sets up a room when its object is enabled: it records itself as the current room, starts the
 * room music, shows or hides the dog or companion follower, locks the camera if asked and sets
 * darkness. Rooms come in two kinds chosen by is2_5D. 2D rooms drive the Camera2D follow
 * component, while 2.5D rooms drive PartyCameraFollower and change darkness instantly. Start
 * repeats some of this for the first room, and UpdateCamera saves the room ID and switches the
 * camera between locked and following.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Static, so each room overwrites it on enable and the most recently enabled room wins.
    /// </summary>
    public static string CurrentRoom;
    public static GameObject currentRoomObject;

    /// <summary>
    /// When true the camera is detached and held still: at this room's x,y in 2D, or at
    /// cameraLockedPosition in 2.5D.
    /// </summary>
    public bool cameraFollowDisabled;
    public Vector3 cameraLockedPosition;
    public int roomID;
    public float targetDarkness;
    public AudioClip roomMusic;
    public float roomVolume;

    [SerializeField] bool is2_5D;
    /// <summary>
    /// Keeps UpdateCamera from saving RoomID for this room.
    /// </summary>
    [SerializeField] bool ignoreSave;

    void OnEnable()
    {
        //Update current room for teleportation and camera locking
        CurrentRoom = gameObject.name;
        currentRoomObject = gameObject;

        //Start the room music and turn off dog in the locations where the dog is not found
        if ((ZPlayerPrefs.GetInt("SnoodlewonkerFight2") != 1 && is2_5D && !GameOverController.isGameOver) ||
            (ZPlayerPrefs.GetInt("ChapterEndingReady") != 1 && is2_5D && !GameOverController.isGameOver))
        {
            // Music changes only in 2.5D rooms outside game over, and is skipped only when
            // SnoodlewonkerFight2 and ChapterEndingReady are both saved as 1.
            MusicController.ChangeMusic(roomMusic, false, roomVolume);
        }

        if (is2_5D == false)
        {
            //2D room
            if (DogFollow.dog != null)
            {
                // In 2D the dog stays visible only in rooms whose object name is exactly The_North
                // or Hub.
                if (!gameObject.name.Equals("The_North") && !gameObject.name.Equals("Hub"))
                {
                    DogFollow.dog.gameObject.SetActive(false);
                }
                else
                {
                    DogFollow.dog.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            //2.5D room
            if (CompanionFollower.follower != null)
            {
                // 2.5D rooms use their own five exact names for showing the companion.
                if (!gameObject.name.Equals("The Hub")
                && !gameObject.name.Equals("The Port")
                && !gameObject.name.Equals("Snoodlewonker Cave")
                && !gameObject.name.Equals("The Bluglands")
                && !gameObject.name.Equals("The North"))
                {
                    CompanionFollower.follower.gameObject.SetActive(false);
                }
                else
                {
                    CompanionFollower.follower.gameObject.SetActive(true);
                }
            }

        }

        //Adjust camera's behavior based on if we 0want to lock it or not
        if (cameraFollowDisabled)
        {
            if (is2_5D == false)
            {
                //2D room
                Camera.main.transform.parent = null;
                // Here a missing Camera2D is tolerated; UpdateCamera requires one.
                if (Camera.main.GetComponent<Camera2D>() != null)
                {
                    Camera.main.GetComponent<Camera2D>().enabled = false;
                }
                // Centers the camera on this room's transform at z -10.
                Camera.main.transform.localPosition = new Vector3(transform.position.x, transform.position.y, -10);
            }
            else
            {
                //2.5D room
                Camera.main.transform.parent = null;
                Camera.main.GetComponent<PartyCameraFollower>().enabled = false; ;
                Camera.main.transform.localPosition = cameraLockedPosition;
            }
        }

        if (is2_5D == true)
        {
            //We are shifting places.  Update the darkness for each transition. 
            if (DarknessController.darknessController != null)
            {
                // Entering a 2.5D room snaps darkness with no fade, and only when a
                // DarknessController has registered itself.
                DarknessController.darknessController.SetInstantDarkness(targetDarkness);
            }
        }
    }

    void Start()
    {
        //First room initalization
        if (is2_5D == false)
        {
            if (ZPlayerPrefs.GetInt("TraversalDialouge") == 3)
            {
                // In 2D, a TraversalDialouge value of 3 darkens to 0.9 through the
                // DarknessController on the player's first child.
                Player2D.player.transform.GetChild(0).GetComponent<DarknessController>().SetInstantDarkness(0.9f);
            }
        }
        else
        {
            // Unlike OnEnable, this needs DarknessController.darknessController to be set already.
            DarknessController.darknessController.SetInstantDarkness(targetDarkness);
            if (CompanionFollower.follower != null)
            {
                // Start also hides the companion once DogGone is 1, which OnEnable does not check.
                if (ZPlayerPrefs.GetInt("DogGone") == 1 ||
                    (!gameObject.name.Equals("The Hub")
                && !gameObject.name.Equals("The Port")
                && !gameObject.name.Equals("Snoodlewonker Cave")
                && !gameObject.name.Equals("The Bluglands")
                && !gameObject.name.Equals("The North")))
                {
                    CompanionFollower.follower.gameObject.SetActive(false);
                }
                else
                {
                    CompanionFollower.follower.gameObject.SetActive(true);
                }
            }
        }
    }

    public void UpdateCamera()
    {
        //Update camera in a room.  This ensures we arent following anything.
        if (!ignoreSave)
        {
            ZPlayerPrefs.SetInt("RoomID", roomID);
        }

        if (is2_5D == false)
        {
            if (cameraFollowDisabled)
            {
                Camera.main.transform.parent = null;
                Camera.main.GetComponent<Camera2D>().enabled = false;
                Camera.main.transform.localPosition = new Vector3(transform.position.x, transform.position.y, -10);
            }
            else{
                // Following resumes on both axes by clearing the x and y locks.
                Camera.main.GetComponent<Camera2D>().enabled = true;
                Camera.main.GetComponent<Camera2D>().xLocked = false;
                Camera.main.GetComponent<Camera2D>().yLocked = false;
                Camera.main.GetComponent<Camera2D>().activateFollow = true;
            }
        }
        else
        {
            if (cameraFollowDisabled)
            {
                Camera.main.transform.parent = null;
                Camera.main.GetComponent<PartyCameraFollower>().enabled = false; ;
                Camera.main.transform.localPosition = cameraLockedPosition;
            }
            else
            {
                // The camera is parented to the player, offset 5.75 up and 10 back, and then
                // PartyCameraFollower takes over.
                Camera.main.transform.parent = Player2_5D.player.transform;
                Camera.main.transform.localPosition = new Vector3(0, 5.75f, -10);
                Camera.main.GetComponent<PartyCameraFollower>().enabled = true;
            }
        }
    }
}
