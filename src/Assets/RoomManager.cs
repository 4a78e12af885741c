using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the scene's list of rooms, each a CameraController numbered by its list position, and
/// switches the visible room to the one whose index is saved under RoomID. LoadRoom also positions
/// or enables the camera, sets that room's music and hides the dog outside the allowed areas;
/// GetRoom returns the saved room.
/// </summary>
public class RoomManager : MonoBehaviour {

    public static RoomManager manager;
	[SerializeField]
	public List<CameraController> rooms;
	private bool loaded;
    [SerializeField]
    private GameObject musicController;

    private void Awake()
    {
        // The static reference is set in Awake so it is in place before any Start method runs.
        manager = this;
    }

	// Use this for initialization
	void Start () {
        for(int i = 0; i < rooms.Count; i++) {
            // Room IDs follow list order, so the saved RoomID is an index into this list; for
            // example, RoomID 2 selects rooms[2].
            rooms[i].roomID = i;
        }

        // In the scene with build index 1, no room is activated at start; elsewhere, the saved
        // room is shown, or the first room when nothing has been saved.
        if (SceneManager.GetActiveScene().buildIndex != 1) {
            if (ZPlayerPrefs.HasKey("RoomID")) {
                int id = ZPlayerPrefs.GetInt("RoomID");
                rooms[id].gameObject.SetActive(true);
            } else {
                rooms[0].gameObject.SetActive(true);
            }
        }
        
        PauseController_2D.LockPause();
    }

	public static void LoadRoom()
	{
        if (manager == null)
            return;

        int id = ZPlayerPrefs.GetInt("RoomID");
        print("LOADED ROOM: " + id);
		foreach(CameraController room in manager.rooms)
		{
			// All rooms are deactivated first so that exactly the saved room ends up active.
			room.gameObject.SetActive(false);
		}
        // A room with camera following disabled pins the camera to the room's x and y, keeping the
        // camera's z; otherwise the Camera2D follower is switched on.
        if (manager.rooms[id].GetComponent<CameraController>().cameraFollowDisabled)
        {
            Camera.main.transform.localPosition = new Vector3(manager.rooms[id].transform.position.x, manager.rooms[id].transform.position.y, Camera.main.transform.localPosition.z);
        }
        else
        {
            Camera.main.GetComponent<Camera2D>().enabled = true;
        }
		manager.rooms [id].gameObject.SetActive (true);
        MusicController.controller.gameObject.SetActive(true);
        MusicController.controller.GetComponent<AudioSource>().enabled = true;
        if (manager.rooms[id].roomMusic != null)
            MusicController.ChangeMusic(manager.rooms[id].roomMusic, false, manager.rooms[id].roomVolume,true);
        else
            MusicController.ChangeMusic(manager.rooms[id].roomMusic, true);
        if (DogFollow.dog != null)
        {
            bool showDog = false;
            // The dog stays visible only when this room's object name matches an entry in
            // Door.ShowDogAreas.
            foreach (string s in Door.ShowDogAreas)
            {
                if (s.Equals(manager.rooms[id].gameObject.name))
                {
                    showDog = true;
                }
            }
            if (!showDog)
            {
                DogFollow.dog.gameObject.SetActive(false);
            }
        }
		Player2DInventory.Inventory.locked = false;
		manager.loaded = true;
	}

	public static GameObject GetRoom()
	{
        int id = ZPlayerPrefs.GetInt("RoomID");
        return manager.rooms [id].gameObject;
	}
}
