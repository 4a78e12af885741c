/*
 * Runs the ending sequence: a fixed string of characters the player must type one by one, prompted
 * by whichever mini-game is active. The catch, swing and seesaw controllers call ShowNextPrompt,
 * poll InputCorrect each frame, and report Succeed or Fail. curIndex is the shared progress count,
 * also read through GetLetterCount to speed up the seesaw. Progress raises a background hum, and
 * Enter presses and game swaps kick the glitch effect, which decays in Update. When the last
 * character is typed, the mini-games are shut down and the crash sequence starts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Kino;

public class MiniGameController : MonoBehaviour {
	/// <summary>
	/// Set in Start; the mini-game controllers reach this instance through it.
	/// </summary>
	public static MiniGameController controller;
	[Header("MINI GAMES")]
	[SerializeField]private CatchController catchController;
	[SerializeField]private SwingsController swingController;
	[SerializeField]private SeesawController seesawController;
	[SerializeField]private AudioClip footTap, endingMusic;
	[SerializeField]private AudioSource humSrc;
	[SerializeField]private InputField curField;
	[SerializeField]private GameObject singleLetterVisual, spaceVisual, enterVisual;
	/// <summary>
	/// A space shows the space visual, and '*' stands for an Enter press.
	/// </summary>
	private char[] endingLetters;
	[SerializeField]private AnalogGlitch targetGlitch;
	private int curIndex;
	private Vector3 playerStartPos;
	private bool isEnter;
	// Use this for initialization
	void Start () 
	{
		controller = this;
		playerStartPos = Player3D.player.transform.position;
		// The stored player name is spliced into the sequence, so its length changes the total
		// count.
		endingLetters = ("uninstall the adventure of " + ZPlayerPrefs.GetString ("Player_Name") + "*yes*myfriendmilo*").ToCharArray ();
		GetComponent<NPC> ().InitiateDialouge (false, true);
		// Freezes the player's rigidbody for the whole ending.
		Player3D.player.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;
		print (endingLetters.Length);
		MusicController.ChangeMusic (endingMusic, false, .75f, false, .5f);
		transform.parent.GetComponent<AudioSource> ().enabled = true;
	}

	private bool swapShaking, enterShaking;
	[SerializeField]private AudioClip swapGameSound, enterSound;

	// Update is called once per frame
	void Update () 
	{
		RenderSettings.fogEndDistance = 35;
		RenderSettings.fogStartDistance = 5;
		RenderSettings.fogColor = FPSCamera.cam.lowResCam.GetComponent<Camera> ().backgroundColor;
		// Hum volume and pitch follow progress, moving at .025 per second: with 10 of 50
		// characters typed, the targets are .037 and 0.2.
		humSrc.volume = Mathf.MoveTowards (humSrc.volume, Mathf.Lerp (0, .185f, (float)curIndex / (float)endingLetters.Length), Time.deltaTime * .025f);
		humSrc.pitch = Mathf.MoveTowards (humSrc.pitch, Mathf.Lerp (0, 1, (float)curIndex / (float)endingLetters.Length), Time.deltaTime * .025f);

		if (swapShaking) {
			// Starting from 1, the glitch decays to 0 in about 0.57 seconds.
			targetGlitch.verticalJump -= Time.deltaTime * 1.75f;
			if (targetGlitch.verticalJump <= 0) {
				targetGlitch.verticalJump = 0;
				swapShaking = false;
			}
		}
		if (enterShaking) {
			targetGlitch.scanLineJitter -= Time.deltaTime * 1.75f;
			if (targetGlitch.scanLineJitter <= 0) {
				targetGlitch.scanLineJitter = 0;
				enterShaking = false;
			}
		}
	}

	// Check keyboard input
	public bool InputCorrect()
	{
		print ("Waiting for " + GetNextLetter ());
		curField.ActivateInputField ();
		curField.Select ();
		// '-' marks that nothing was typed. Only the first typed character counts and the field is
		// cleared after reading, so each call consumes at most one key.
		char key = '-';
		if (curField.text.Length > 0) {
			key = curField.text [0];
		}
		curField.text = string.Empty;
		// An Enter step is satisfied only by Return or keypad Enter pressed this frame.
		if ((GetNextLetter () == '*') && Input.GetKeyDown (KeyCode.Return) || ((GetNextLetter () == '*') && Input.GetKeyDown (KeyCode.KeypadEnter))) {
			return true;
		}
		if (key != '-') {
			// Case-insensitive match against the expected character.
			if (key.ToString ().ToLower () == GetNextLetter ().ToString ().ToLower ()) {
				
				return true;
			}
		}
		return false;
	}

	// Get the number of letters typed so far
	public int GetLetterCount()
	{
		return curIndex;
	}

	// Set the next character
	public void ShowNextPrompt()
	{
		// Only turns one visual on; HidePrompt, called on success, failure and game swaps, turns
		// them off.
		curField.text = string.Empty;
		isEnter = false;
		if (endingLetters [curIndex] == ' ') {
			spaceVisual.gameObject.SetActive (true);
		} else if (endingLetters [curIndex] == '*') { // carriage return
			enterVisual.gameObject.SetActive(true);
			// isEnter tells Succeed to play the Enter sound and shake.
			isEnter = true;
		} else {
			singleLetterVisual.transform.GetChild (0).GetComponent<TextMesh> ().text = endingLetters [curIndex].ToString ().ToUpper ();
			singleLetterVisual.gameObject.SetActive (true);
		}
	}

	// Swap to seesaw game
	public void SwapToSeesaw()
	{
		SwapShake ();
		GetComponent<AudioSource> ().PlayOneShot (swapGameSound);
		FPSCamera.cam.onSwing = false;
		catchController.gameObject.SetActive (false);
		catchController.inventoryBall.SetActive (false);
		catchController.ball.gameObject.SetActive (false);
		seesawController.gameObject.SetActive (true);
		seesawController.AttachPlayer ();
		swingController.gameObject.SetActive (false);
        Player3D.player.transform.localEulerAngles = Vector3.zero;
        Player3D.player.transform.localEulerAngles = new Vector3(0,90,0);
        HidePrompt ();
	}

	// Swap to catching game
	public void SwapToCatch()
	{
		SwapShake ();
		GetComponent<AudioSource> ().PlayOneShot (swapGameSound);
		FPSCamera.cam.onSwing = false;
		catchController.ball.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		// Restores the player's start position and detaches it from any seat, since the seesaw and
		// swings parent the player and disable Player3D.
		Player3D.player.transform.position = playerStartPos;
		Player3D.player.transform.parent = null;
		Player3D.player.transform.eulerAngles = Vector3.zero;
		seesawController.gameObject.SetActive (false);
		swingController.gameObject.SetActive (false);
		catchController.gameObject.SetActive (true);
		Player3D.player.transform.localEulerAngles = Vector3.zero;
		Player3D.player.enabled = true;
		HidePrompt ();
	}

	// Swap to swinging game
	public void SwapToSwings()
	{
		SwapShake ();
		GetComponent<AudioSource> ().PlayOneShot (swapGameSound);
		// onSwing makes FPSCamera clamp the parent's yaw while seated on the swings.
		FPSCamera.cam.onSwing = true;
		catchController.gameObject.SetActive (false);
		catchController.inventoryBall.SetActive (false);
		catchController.ball.gameObject.SetActive (false);
		swingController.gameObject.SetActive (true);
		swingController.AttachPlayer ();
		seesawController.gameObject.SetActive (false);
		Player3D.player.transform.localEulerAngles = new Vector3(0,90,0);
		HidePrompt ();
	}

	public void Succeed()
	{
		if (isEnter) {
			GetComponent<AudioSource> ().PlayOneShot (enterSound);
			EnterShake ();
		}
		GetComponent<AudioSource> ().PlayOneShot (footTap);
		HidePrompt ();
		// The prompt is hidden before advancing; reaching the sequence length, e.g. the 50th
		// success of 50, stops the hum and starts the crash.
		curIndex++;
		if (curIndex >= endingLetters.Length) {
			humSrc.Stop ();
			InitiateCrash ();
		}
	}

	private void EnterShake()
	{
		enterShaking = true;
		targetGlitch.scanLineJitter = 1;
	}

	private void SwapShake()
	{
		swapShaking = true;
		targetGlitch.verticalJump = 1;
	}

	[SerializeField]private NeutralEndCrash crasher;

	private void InitiateCrash()
	{
		FPSCamera.cam.onSwing = false;
		catchController.ball.gameObject.SetActive (false);
		seesawController.gameObject.SetActive (false);
		swingController.gameObject.SetActive (false);
		GetComponent<NPC> ().EndDialogue ();
		crasher.Crash ();
		// Disabling stops Update's fog and hum handling.
		this.enabled = false;
	}

	private void PrintProgress()
	{
		// Builds the already-typed prefix for logging.
		string totalWord = string.Empty;
		for (int i = 0; i < curIndex; i++) {
			totalWord += endingLetters [i];
		}
		print (totalWord);
	}

	public void Fail()
	{
		// curIndex is unchanged, so the same character is prompted again next time.
		HidePrompt ();
	}

	// Get the next input character
	public char GetNextLetter()
	{
		// Besides returning the lower-case expected character, a letter step also sets and shows
		// the single-letter visual, so InputCorrect refreshes it on every call.
		if (endingLetters [curIndex] == ' ') {
			return ' ';
		}
		if (endingLetters [curIndex] == '*') {
			return '*';
		}
		singleLetterVisual.transform.GetChild (0).GetComponent<TextMesh> ().text = endingLetters [curIndex].ToString ().ToUpper ();
		singleLetterVisual.gameObject.SetActive (true);
		return endingLetters [curIndex].ToString ().ToLower () [0];
	}

	private void HidePrompt()
	{
		singleLetterVisual.gameObject.SetActive (false);
		spaceVisual.gameObject.SetActive (false);
		enterVisual.gameObject.SetActive (false);
	}
}
