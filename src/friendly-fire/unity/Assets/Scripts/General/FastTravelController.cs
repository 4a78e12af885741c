/*
 * Runs a three-option fast travel menu: option 0 travels to locationA, option 1 to locationB and
 * option 2 closes the menu. While no destination is chosen, Update freezes the player each frame
 * and turns W/S, the arrow keys, Space/keypad Enter and Tab/Escape into moving, selecting and
 * cancelling. Choosing a destination hides the menu. It then either travels at once or, when a
 * fast travel NPC is set, starts that NPC's dialogue and lets Update call Travel once the dialogue
 * reaches index 5. Travel writes the destination room, scene and party positions to ZPlayerPrefs,
 * then starts the scene fade.
 */
using UnityEngine;

public class FastTravelController : MonoBehaviour
{
    /// <summary>
    /// Travel's switch has no case for None.
    /// </summary>
    public enum TravelLocations
    {
        Home,
        TheNorth,
        ThePort,
        None
    }

    [SerializeField] private TravelLocations currentLocation;
    [SerializeField] private TravelLocations locationA;
    [SerializeField] private TravelLocations locationB;

    /// <summary>
    /// Being static, it outlives this menu object; both Select and Travel set it from the current
    /// selectIndex.
    /// </summary>
    public static TravelLocations selectedLocation;

    /// <summary>
    /// 0 and 1 are destinations and 2 is the cancel option; MoveUp and MoveDown wrap the index
    /// within 0 to 2.
    /// </summary>
    private int selectIndex;

    [SerializeField] private NPC fastTravelNPC;
	/// <summary>
	/// Select sets this, and once it is true Update stops reading menu keys and stops freezing the
	/// player.
	/// </summary>
	private bool readyToTravel;
	/// <summary>
	/// Guards Update so Travel is called once, even though the dialogue condition stays true on
	/// later frames.
	/// </summary>
	private bool traveling;
	
    // Start is called before the first frame update
    void Start()
    {
        // Each time this component starts, these two dialogue IDs are overwritten with fixed
        // values.
        ZPlayerPrefs.SetInt("GrinBed_DialougeID", 1);
        ZPlayerPrefs.SetInt("Bed_V2_DialougeID", 2);
    }

    private void OnEnable()
    {
        // Each time the menu opens, it starts on option 0, after all three options are reset to
        // white.
        selectIndex = 0;

        for (int i = 0; i < 3; i++)
        {
            DeHighlight(i);
        }

        Highlight(selectIndex);

        // The label of the slot that holds ThePort becomes the saved friend name in upper case
        // plus VILLE, so "pal" gives "PALVILLE". Without the key it shows PALCHUMVILLE.
        if (locationA == TravelLocations.ThePort)
        {
            
            if (ZPlayerPrefs.HasKey("Player_Friend"))
            {
                transform.GetChild(1).GetChild(0).GetComponent<TextMesh>().text = ZPlayerPrefs.GetString("Player_Friend").ToUpper() + "VILLE";
            }
            else
            {
                transform.GetChild(1).GetChild(0).GetComponent<TextMesh>().text = "PALCHUMVILLE";
            }
            
        }

        if (locationB == TravelLocations.ThePort)
        {
            if (ZPlayerPrefs.HasKey("Player_Friend"))
            {
                transform.GetChild(1).GetChild(1).GetComponent<TextMesh>().text = ZPlayerPrefs.GetString("Player_Friend").ToUpper() + "VILLE";
            }
            else
            {
                transform.GetChild(1).GetChild(1).GetComponent<TextMesh>().text = "PALCHUMVILLE";
            }

        }
    }

	private void Update()
	{
		if(fastTravelNPC != null)
		{
			// Waits until the NPC dialogue started in Select is initiated and at index 5 or
			// beyond.
			if(readyToTravel && !traveling && fastTravelNPC.initiated && fastTravelNPC.GetCurrentIndex() >= 5)
			{
				traveling = true;
			
				Travel();
			}
		}
		
		// The freeze is repeated every frame while no destination is chosen. Within this class,
		// only Cancel unfreezes the player.
		if (!readyToTravel)
        {
            Player2_5D.player.FreezePlayer();

            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                MoveUp();
            }

            if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                MoveDown();
            }

            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                Select();
            }

            if (Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.Escape))
            {
                Cancel();
            }
        }
    }

    /// <summary>
    /// Hides the menu visuals but leaves this object active, so Update keeps running to watch the
    /// NPC dialogue.
    /// </summary>
    private void HideMenu()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivating the object stops Update, and the next activation runs OnEnable again.
    /// </summary>
    private void Cancel()
    {
        PartyMenuSoundManager.manager.PlayBackSound();
        Player2_5D.player.UnfreezePlayer();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Options 0 and 1 differ only in the location they store. Leaving from ThePort also sets
    /// Ginny_DialougeID to 1.
    /// </summary>
    private void Select()
    {
        if(selectIndex == 0)
        {
            if(currentLocation == TravelLocations.ThePort)
            {
                ZPlayerPrefs.SetInt("Ginny_DialougeID", 1);
            }

            PartyMenuSoundManager.manager.PlayConfirmSound();
            selectedLocation = locationA;
            readyToTravel = true;
            HideMenu();

            if(fastTravelNPC != null)
            {
                fastTravelNPC.InitiateDialouge(false, true); // Ginny is ready to take us places!
            }
            else
            {
                Travel(); // No dialouge yet
            }
        }

        if (selectIndex == 1)
        {
            if (currentLocation == TravelLocations.ThePort)
            {
                ZPlayerPrefs.SetInt("Ginny_DialougeID", 1);
            }

            PartyMenuSoundManager.manager.PlayConfirmSound();
            selectedLocation = locationB;
            readyToTravel = true;
            HideMenu();

            if (fastTravelNPC != null)
            {
                fastTravelNPC.InitiateDialouge(false, true); // Ginny is ready to take us places!
            }
            else
            {
                Travel(); // No dialouge yet
            }
        }

        if (selectIndex == 2)
        {
            Cancel();
        }
    }

    private void Travel()
    {
        // The destination is derived again from selectIndex, which no key changes once
        // readyToTravel is set. With index 2, nothing is saved.
        if (selectIndex == 0)
        {
            selectedLocation = locationA;
        }
        else if (selectIndex == 1)
        {
            selectedLocation = locationB;
        }
        else
        {
            return;
        }

        Vector3 destinationPos = Vector3.zero;
        Vector3 companionPos = Vector3.zero;
        Vector3 pm1Pos = Vector3.zero;
        Vector3 pm2Pos = Vector3.zero;
        int sceneID = 0;
        int roomId = 0;

        // Each case sets the room, scene and four spawn positions, and a None location leaves them
        // all at zero.
        switch(selectedLocation)
        {
            case TravelLocations.Home:
                roomId = 0;
                sceneID = 4;
                destinationPos = new Vector3(-0.426f, 1.461f, 4f);
                companionPos = new Vector3(-4.5f, 0f, 10.42f);
                pm1Pos = new Vector3(-1.955f, 1.461f, 4.53f);
                pm2Pos = new Vector3(-3.592f, 1.461f, 4.53f);
                break;
            case TravelLocations.TheNorth:
                roomId = 2;
                sceneID = 6;
                destinationPos = new Vector3(-49.3f, 0f, 4.09f);
                companionPos = new Vector3(-11.65f, 0f, -1f);
                pm1Pos = new Vector3(-51.37f, 0f, 3.898f);
                pm2Pos = new Vector3(-52.9f, 0f, 3.898f);
                break;
            case TravelLocations.ThePort:
                roomId = 2;
                sceneID = 8;
                destinationPos = new Vector3(-1.05f, 0f, 1.76f);
                pm1Pos = new Vector3(-0.618f, 0f, 3.46f);
                pm2Pos = new Vector3(-2.641f, 0f, 3.46f);
                companionPos = new Vector3(37.1f, 0f, -17.26f);
                break;
        }
        
        ZPlayerPrefs.SetInt("RoomID_2", roomId);
        ZPlayerPrefs.SetInt("SceneID", sceneID);
        // Party member positions are stored as "x/y/z" strings; for Home the first member gets
        // "-1.955/1.461/4.53".
        ZPlayerPrefs.SetString("PartyMember1_Pos", (pm1Pos.x.ToString() + "/" + pm1Pos.y.ToString() + "/" + pm1Pos.z.ToString()));
        ZPlayerPrefs.SetString("PartyMember2_Pos", (pm2Pos.x.ToString() + "/" + pm2Pos.y.ToString() + "/" + pm2Pos.z.ToString()));
        CompanionFollower.SaveCompanionPosition(companionPos);
        Player2_5D.player.SavePlayerPosition(destinationPos.x, destinationPos.y, destinationPos.z);

        // All prefs and positions are written before the fade starts, so they are stored by the
        // time the scene change begins.
        DarknessController.IgnoreLanternCheck = true;
        LevelFade.fade.StartSceneChange(sceneID, destinationPos, true);

    }

    private void MoveUp()
    {
        PartyMenuSoundManager.manager.PlayMoveSound();
        DeHighlight(selectIndex);

        // Wraps from the top option to cancel: 0 goes to 2, and any other index drops by one.
        if (selectIndex == 0)
        {
            selectIndex = 2;
        }
        else
        {
            selectIndex -= 1;
        }

        Highlight(selectIndex);
    }

    private void MoveDown()
    {
        PartyMenuSoundManager.manager.PlayMoveSound();
        DeHighlight(selectIndex);

        // Wraps from cancel to the top: 2 goes to 0, and any other index rises by one.
        if (selectIndex == 2)
        {
            selectIndex = 0;
        }
        else
        {
            selectIndex += 1;
        }

        Highlight(selectIndex);
    }

    private void Highlight(int index)
    {
        // Each option under child 1 has a marker as its child 0. Highlighting turns the text dark
        // grey (0.098 per channel) and shows the marker.
        transform.GetChild(1).GetChild(index).GetComponent<TextMesh>().color = new Color(.098f, .098f, .098f);
        transform.GetChild(1).GetChild(index).GetChild(0).gameObject.SetActive(true);
    }

    private void DeHighlight(int index)
    {
        // Restores white text and hides the marker. OnEnable calls this for indices 0 to 2, so
        // child 1 needs at least three option children.
        transform.GetChild(1).GetChild(index).GetComponent<TextMesh>().color = Color.white;
        transform.GetChild(1).GetChild(index).GetChild(0).gameObject.SetActive(false);
    }
}
