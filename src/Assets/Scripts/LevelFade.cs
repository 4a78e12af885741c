using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A persistent overlay that fades out the music and optionally types the level name with dots. It
/// then loads the next scene and, if asked, moves the player.
/// </summary>
public class LevelFade : MonoBehaviour {

	[SerializeField]
	private int nextScene;

	[SerializeField]
	private AudioClip fadeSound;
	[SerializeField]
	private AudioSource fadeSrc;

	private Vector3 newPlayerPos;
	private bool isSettingPlayerPos; //are we setting the player position after an asset has loaded

	[SerializeField]
	private TextMesh loadingText; //the text we see when loading
    [SerializeField]
    private TextMesh LoadText2D;
    [SerializeField]
    private TextMesh LoadText25D;

    [SerializeField]
    private Transform Text_2_5;

    private bool printingLoading; //the text is printing the level name
    private bool printingDots; //the text is printing dots
    private int textIndex; //the position in the text we are up to
    private int dotCount; //the amount of dots we have printed

    [SerializeField]
    private AudioClip textSound; //the sound that will activate as each letter is typed

    private string targetLevelName = ""; //the level name we are going to
    private float curPrintTime = 0.02f; //the amount of time active texts take to print

	private bool isChanging; //are we loading in a new level

	public static LevelFade fade;

    private int prevScene; //the scene that was just before this
    private bool isNextScene; //are we currently loading a new level
    private bool sceneLoaded; //is the newly loaded scene completley active
    
	void Awake () {

		// The first instance survives scene loads. Later copies disable themselves, so only one
		// overlay drives transitions.
		if (fade == null)
		{
            loadingText.GetComponent<Renderer>().sortingLayerName = "Overlay";
            loadingText.GetComponent<Renderer>().sortingOrder = 600;

            //make this object the fade
            fade = this;

			//make the object not destroyable
			DontDestroyOnLoad(gameObject);
		}
		else //if a fade is already active
		{
			//disable this new fade
			gameObject.SetActive(false);
		}
		
	}
	
    private void Start()
    {
        //have sound effects align with saved audio settings
        if (ZPlayerPrefs.HasKey("MusicVolume"))
        {
            SoundVolumeManager.UpdateMusicVolume(ZPlayerPrefs.GetFloat("MusicVolume"));
        }

        if (ZPlayerPrefs.HasKey("WorldVolume"))
        {
            SoundVolumeManager.UpdateGeneralVolume(ZPlayerPrefs.GetFloat("WorldVolume"));
        }
    }

    // Update is called once per frame
    void Update () {
        //adjust the volumes while the game is running
        GetComponent<AudioSource>().volume = SoundVolumeManager.UIVolume;
        fadeSrc.volume = SoundVolumeManager.UIVolume;

        // Needs an AudioSource on child index 2.
        transform.GetChild(2).GetComponent<AudioSource>().volume = SoundVolumeManager.AmbienceVolume;

        //hard quit the game and all of its chosen processes
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.F4))
        {
            Terminal.canQuit = true;
            Application.Quit();
        }

        // Stays 20 units in front of the main camera, so every scene needs a camera tagged
        // MainCamera.
        transform.position = Camera.main.transform.position + Camera.main.transform.forward * 20 ;

        //align the text transparency with the main fade transparency
        if (GetComponent<SpriteRenderer>().color.a < 1)
        loadingText.GetComponent<TextMesh>().color = new Color(loadingText.color.r, loadingText.color.g, loadingText.color.b, GetComponent<SpriteRenderer>().color.a - 0.4f);
        else
            loadingText.GetComponent<TextMesh>().color = new Color(loadingText.color.r, loadingText.color.g, loadingText.color.b, 1f);

        if (isChanging)
		{
            //fade out the music
            MusicController.controller.disableVolume = true;
			// Fades at 0.75 per second, so music at volume 1 takes about 1.33s before any text or
			// load.
			MusicController.controller.GetComponent<AudioSource>().volume -= 0.75f * Time.deltaTime;
			if (MusicController.controller.GetComponent<AudioSource>().volume <= 0)
			{
				//if we should make the text visible, which should only happen when the next level is 1 (prologue), 3 (college room start), 4 (youre in the computer), anything above 5 (cc's bedroom)
				if (nextScene == 1 || nextScene == 3 || nextScene == 4|| nextScene > 5)
				{
					//if we are currently printing the level name
					if (printingLoading)
					{
						//show the text
						loadingText.gameObject.SetActive(true);

						//print the text one letter at a time
						curPrintTime -= Time.deltaTime;
						if (curPrintTime <= 0)
						{
							// After the first letter, letters are 0.1s apart. This matches the
							// unconditional PlayOneShot below.
							curPrintTime = 0.1f;
							if (textIndex < targetLevelName.Length)
							{
								loadingText.text += targetLevelName[textIndex];
								textIndex++;

								//play the text sound
								GetComponent<AudioSource>().PlayOneShot(textSound);
							}
							else //if we are at the end of the level name, move to printing the dots
							{
								// The newline puts the dots on their own line under the level
								// name.
								loadingText.text += '\n';
								printingLoading = false;
								printingDots = true;
							}
						}
					}
					else if (printingDots)
					{
						// Eight dots at 0.2s each add about 1.6s before the load starts.
						if (dotCount < 8)
						{
							curPrintTime -= Time.deltaTime;
							if (curPrintTime <= 0)
							{
								curPrintTime = 0.2f;
								dotCount++;
								loadingText.text += ".";

								//play the text sound
								GetComponent<AudioSource>().PlayOneShot(textSound);
							}
						}
						else //if we have printed all the dots
						{
							printingDots = false;
							isChanging = false;

							//start loading the next level and animate back in
							SceneManager.LoadScene(nextScene);
							GetComponent<Animator>().SetTrigger("FadeOut");

							//if we should be setting the player's position
							if (isSettingPlayerPos)
							{
								//if the player is 2d, set its position
								if (Player2D.player != null)
								{
									Player2D.player.transform.position = newPlayerPos;
								}
								else if (Player2_5D.player != null) //if the player is 2.5d, set its position
								{
									Player2_5D.player.transform.position = newPlayerPos;
								}
							}

							//if its not the pause state scene (this should not be loadable in any circumstances, but here regardless)
							if (nextScene != 2)
							{
								//save the scene as the scene were changing to
								ZPlayerPrefs.SetInt("SceneID", nextScene);
							}

							//reset the save room position to the room we are currently in, which is the default
							ZPlayerPrefs.SetInt("RoomID", 0);
						}
					}
				}
				else //else if we dont need to wait
				{
					// Scenes 0, 2 and 5 load as soon as the music reaches zero, with no text. Only
					// this path sets isNextScene.
					isChanging = false;
					//start loading the next level and animate back in
					SceneManager.LoadScene(nextScene);
					GetComponent<Animator>().SetTrigger("FadeOut");

					//if we should be setting the player's position
					if (isSettingPlayerPos)
					{
						//if the player is 2d, set its position
						if (Player2D.player != null)
						{
							Player2D.player.transform.position = newPlayerPos;
						}
                        else if (Player2_5D.player != null) //if the player is 2.5d, set its position
                        {
                            Player2_5D.player.transform.position = newPlayerPos;
                        }
					}
					//if its not the pause state scene (this should not be loadable in any circumstances, but here regardless)
					if (nextScene != 2)
					{
						//save the scene as the scene were changing to
						ZPlayerPrefs.SetInt("SceneID", nextScene);
					}

					//reset the save room position to the room we are currently in, which is the default
					ZPlayerPrefs.SetInt("RoomID", 0);

					//mark that were loading the next scene
					isNextScene = true;
				}
			}
		}
	}

    private void UpdateCamPosition()
    {
        //if we should be using the 2d text
        if (loadingText != LoadText25D)
        {
            loadingText.transform.localPosition = new Vector3(0, 0.0015f, 0);
        }
        else
        {
            // The 2.5D text mesh needs a different offset, including a small forward z.
            loadingText.transform.localPosition = new Vector3(0, 0.00244f, 0.00025f);
        }
    }

	/// <summary>
	/// Starts the music fade that Update uses to drive the load. StartSceneChange must already have
	/// set nextScene.
	/// </summary>
	public void ChangeScene()
	{
        //fade out the music
        MusicController.controller.canChange = false;

        //start loading the next level
		isChanging = true;
    }

	/// <summary>
	/// Locks pause, stores the target scene and position, starts the fade animation, and prepares
	/// the loading text.
	/// </summary>
	public void StartSceneChange(int scene, Vector3 pos, bool change = false)
	{
        //reset our scene status
		sceneLoaded = false;
		PauseController_2D.LockPause();

        //save the scene we are currently in
        prevScene = SceneManager.GetActiveScene().buildIndex;
        isNextScene = false;

        //store the position we should be going to in the new scene
		newPlayerPos = pos;
		isSettingPlayerPos = change;

        //save the level we want to find
		nextScene = scene;

        //start scene change animation (fade out and fade in)
		GetComponent<Animator>().SetTrigger("FadeIn");

        // Entry 0 is a template containing "[LEVEL NAME]", which is replaced below with the
        // bracketed name.
        string startText = LocalizationManager.GetTextList(0, "Level Loading", "Load Text", 0)[0];

        //find the level name that will be printed as each scene loads in
        if (nextScene == 1)
        {

            targetLevelName = LocalizationManager.GetTextList(0, "Level Loading", "Level Names", 0)[0];
            printingLoading = true;
        }
        else if (nextScene == 3)
        {
            targetLevelName = LocalizationManager.GetTextList(0, "Level Loading", "Level Names", 0)[1];
            printingLoading = true;
        }
        else if (nextScene == 4)
        {
            targetLevelName = LocalizationManager.GetTextList(0, "Level Loading", "Level Names", 0)[0];
            printingLoading = true;
        }
        else if (nextScene == 6)
        {
            targetLevelName = LocalizationManager.GetTextList(0, "Level Loading", "Level Names", 0)[1];
            printingLoading = true;
        }
        else if (nextScene == 7)
        {
            targetLevelName = LocalizationManager.GetTextList(0, "Level Loading", "Level Names", 0)[2];
            printingLoading = true;
        }
        else if (nextScene == 8)
        {
            if (ZPlayerPrefs.HasKey("Player_Friend"))
            {
                // Puts the saved friend name, uppercased, into the "[FRIEND]" slot. Without it,
                // the plain entry 3 is used.
                targetLevelName = LocalizationManager.GetTextList(0, "Level Loading", "Level Names", 0)[4].Replace("[FRIEND]", ZPlayerPrefs.GetString("Player_Friend").ToUpper());
            }
            else
            {
                targetLevelName = LocalizationManager.GetTextList(0, "Level Loading", "Level Names", 0)[3];
            }
            printingLoading = true;
        }
        else if(nextScene >= 9)
        {
            targetLevelName = LocalizationManager.GetTextList(0, "Level Loading", "Level Names", 0)[0];
            printingLoading = true;
        }

        //put the level name into the start text
        targetLevelName = startText.Replace("[LEVEL NAME]", "[" + targetLevelName + "]");


        //set the correct text to be displayed in the scene change between a 2D type of level and a 2.5D level
        if (LoadText2D != null)
        {
            // The 2.5D mesh is used when either a 2.5D or 3D player exists. If LoadText2D is
            // unassigned, loadingText stays as set in the inspector.
            if (Player2_5D.player != null || Player3D.player != null)
            {
                loadingText = LoadText25D;
            }
            else
            {
                loadingText = LoadText2D;
            }
        }

        printingDots = false;
        textIndex = 0;
        loadingText.text = "";
        dotCount = 0;

        //save the party health
        if (PartyManager.manager != null)
        {
            PartyManager.manager.SavePartyHealth();
        }

        // Must come after loadingText is chosen, since the offset depends on which mesh is active.
        UpdateCamPosition();


        //make sure the whole object isnt deleted, even by its parent
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Plays when leaving scene 1, 5 or 6. It also plays when the titled path was taken
    /// (isNextScene false), unless the target is scene 4.
    /// </summary>
    public void playFadeSound()
    {
        //if we finished a battle, or were loading straight from the Prologue or a Normal Bedroom
        if (prevScene == 1 || prevScene == 5 || prevScene == 6 || (!isNextScene && prevScene != 1 && nextScene != 4))
        {
            fadeSrc.PlayOneShot(fadeSound);
        }
    }
}
