/*
 * Runs the swing mini-game. Each correct key pushes the swing, raising totalPushRatio by .02 up to
 * 1, and the swing arcs back then forward to startX plus or minus the ratio times 90 degrees
 * before prompting again with 2.75 seconds to answer. A wrong key or timeout lowers the ratio by
 * .025, floored at 0, and fails the prompt. The swing keeps arcing while the ratio is above 0;
 * otherwise it eases back to rest and re-prompts. Every arc blends from startRot, reset by
 * UpdateStartRot at each change.
 */
using UnityEngine;

public class SwingsController : MonoBehaviour {
	[SerializeField]private Transform playerSpot;
	/// <summary>
	/// curSwingTime and returnTime run from 0 to 1 as blend factors; totalPushRatio is the
	/// amplitude fraction.
	/// </summary>
	private float curSwingSpeed, curSwingTime, startX, totalPushRatio, maxXRot, minXRot, returnTime;
	[SerializeField]private float swingSpeed = .25f;
	[SerializeField]private float boostSpeed = .45f;
	private float maxSwingSpeed = 1.25f;
	private bool usingSwings, swingingForward, waitingToStart, waitingForKeyPress;
	[SerializeField]private AudioClip swingForward, swingBack;
	[SerializeField]private Transform swing;
	private Quaternion startRot;
	private float keyTimer = 2.75f;

	// Use this for initialization
	void Start () 
	{
		curSwingSpeed = swingSpeed;
		startX = swing.transform.localEulerAngles.x;
		UpdateStartRot ();
	}

	// Update the start rotation to our current rotation, and start new here.
	void UpdateStartRot()
	{
		startRot = swing.localRotation;
		curSwingTime = 0;
	}

	// Update is called once per frame
	void Update () 
	{
		// Set by AttachPlayer; before that the swing does nothing.
		if (!usingSwings) {
			return;
		}

		if (waitingForKeyPress) { // waiting for key press to progress.
			WaitForKey ();
			return;
		}

		if (totalPushRatio > 0) {
			returnTime = 0;
			// then swing backwards.
			if (swingingForward) {
				// Lerp forward
				float maxRot = Mathf.Lerp (startX, startX + 90, totalPushRatio);
				// Example: a ratio of .10 targets startX+9 degrees. Each half lasts
				// 1/curSwingSpeed seconds, about 2.2 seconds at the default boost speed and 4
				// seconds at the default swing speed.
				swing.localRotation = Quaternion.Lerp (startRot, Quaternion.Euler (maxRot, 0, 0), Mathf.SmoothStep (0, 1, curSwingTime));
				curSwingTime += Time.deltaTime * curSwingSpeed;
				if (curSwingTime >= 1) {
					curSwingSpeed = swingSpeed;
					swingingForward = false;
					UpdateStartRot ();
					curSwingTime = 0;
					// A finished forward arc hands control to WaitForKey on later frames.
					waitingForKeyPress = true;
					MiniGameController.controller.ShowNextPrompt ();
					keyTimer = 2.75f;
					if (totalPushRatio <= 0) {
						UpdateStartRot ();
					}
				}
			} else {
				// Lerp backward
				float maxRot = Mathf.Lerp (startX, startX - 90, totalPushRatio);
				swing.localRotation = Quaternion.Lerp (startRot, Quaternion.Euler (maxRot, 0, 0), Mathf.SmoothStep (0, 1, curSwingTime));
				curSwingTime += Time.deltaTime * curSwingSpeed;
				if (curSwingTime >= 1) {
					GetComponent<AudioSource> ().PlayOneShot (swingBack);
					curSwingSpeed = swingSpeed;
					swingingForward = true;
					UpdateStartRot ();
					curSwingTime = 0;
					if (totalPushRatio <= 0) {
						UpdateStartRot ();
					}
				}
			}
		} else {
			// With no push left, the swing eases to rest, then re-prompts once via waitingToStart.
			if (returnTime < 1) {
				swing.localRotation = Quaternion.Lerp (startRot, Quaternion.Euler (startX, 0, 0), Mathf.SmoothStep (0, 1, returnTime));
				returnTime += Time.deltaTime * curSwingSpeed;
				if (returnTime >= 1) {
					waitingToStart = true;
				}
			} else if(waitingToStart) {
				keyTimer = 2.75f;
				MiniGameController.controller.ShowNextPrompt ();
				waitingForKeyPress = true;
				UpdateStartRot ();
				waitingToStart = false;
				swingingForward = false;
			}
		}
	}

	// Wait for the right key to be pressed
	private void WaitForKey()
	{
		if (MiniGameController.controller.InputCorrect ()) {
			waitingForKeyPress = false;
			Push ();
			MiniGameController.controller.Succeed ();
			GetComponent<AudioSource> ().PlayOneShot (swingForward);
		} else if(!Input.GetKeyDown(KeyCode.LeftShift) && !Input.GetKeyDown(KeyCode.RightShift) && !Input.GetKeyDown(KeyCode.LeftAlt) && !Input.GetKeyDown(KeyCode.RightAlt) && Input.anyKeyDown){
			// A wrong key costs more (.025) than a push gains (.02).
			totalPushRatio -= .025f;
			if (totalPushRatio <= 0) {
				totalPushRatio = 0;
			}
			returnTime = 0;
			waitingForKeyPress = false;
			MiniGameController.controller.Fail ();
		}

		// Each prompt resets this to 2.75 seconds before it counts down here.
		keyTimer -= Time.deltaTime;
		if (keyTimer <= 0) {
			totalPushRatio -= .025f;
			if (totalPushRatio <= 0) {
				totalPushRatio = 0;
			}
			returnTime = 0;
			waitingForKeyPress = false;
			MiniGameController.controller.Fail ();
		}
	}

	// Push the player!
	private void Push()
	{
		GetComponent<AudioSource> ().PlayOneShot (swingForward);
		// A push always starts a backward arc at the faster boost speed.
		swingingForward = false;
		curSwingSpeed = boostSpeed;
		totalPushRatio += .02f;
		if (totalPushRatio > 1) {
			totalPushRatio = 1;
		}
		curSwingTime = 0;
		UpdateStartRot ();
	}

	// Attatch the player
	public void AttachPlayer()
	{
		usingSwings = true;
		// With returnTime and the ratio at 0, the swing first eases to rest, then shows the first
		// prompt.
		waitingToStart = true;
		Player3D.player.enabled = false;
		Player3D.player.transform.parent = playerSpot;
		Player3D.player.transform.localPosition = Vector3.zero;
	}
}
