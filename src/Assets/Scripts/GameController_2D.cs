using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Static save and load helpers. controller holds whichever instance ran Awake last.
/// </summary>
public class GameController_2D : MonoBehaviour {


    
    public static GameController_2D controller;

    private void Awake()
    {
        controller = this;
    }

    public static bool canSave = true;

    /// <summary>
    /// Does nothing when canSave is false or wasPrevioslyFrozen is true. The dog's position is
    /// stored as "x/y/z".
    /// </summary>
    public static void SaveGame(bool withInventory = true, bool withDogPos = true, bool wasPrevioslyFrozen = false)
    {
        //if we can save and we are not using the pause skip trick
        if (canSave && !wasPrevioslyFrozen)
        {
            //if we should be saving the player's inventory
            if (withInventory)
            {
                //save the inventory
                Player2DInventory.SaveInventory();
            }


            //save the player's position
            Player2D.player.SavePlayerPosition();

            //if we should be saving the dog's position and the dog is active in the scene
            if (withDogPos && DogFollow.dog != null)
            {
                //save the dog's position
                ZPlayerPrefs.SetString("DogPosition", DogFollow.dog.transform.position.x + "/" + DogFollow.dog.transform.position.y + "/" + DogFollow.dog.transform.position.z);
            }

            //save what scene the player is on
            ZPlayerPrefs.SetInt("SceneID", SceneManager.GetActiveScene().buildIndex);
        }
    }

    public static void LoadGame()
    {
        //if we have a save file, open the required level
        if (ZPlayerPrefs.HasKey("SceneID"))
        {
            // Loads the saved build index directly. Any valid index is accepted.
            SceneManager.LoadScene(ZPlayerPrefs.GetInt("SceneID"));
            return;
        }

        //if we don't have save file, just load the new game
        SceneManager.LoadScene(0);
	}

    public static void QuitGame()
    {
        // Set before quitting, the same pairing used by the Alt+F4 handler in LevelFade.
        Terminal.canQuit = true;
        Application.Quit();
    }
}
