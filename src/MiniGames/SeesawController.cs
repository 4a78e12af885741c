/*
 * Runs the seesaw mini-game as alternating turns. After the buddy's wait, the seesaw tilts the
 * player up, and when that tilt finishes a prompt is shown. A correct key succeeds and tilts it
 * back down, starting the next wait. Nothing moves until AttachPlayer seats the player.
 */
using UnityEngine;

public class SeesawController : MonoBehaviour {
	[SerializeField]private Transform playerSpot;
	private float downX = -76.5f, upXRot = -95;
	private float seesawTime = 1;
	private bool isBuddyTurn = true, usingSeesaw, playerTurn;
	[SerializeField]private float seeSawSpeed;
	[SerializeField]private AudioClip moveUp, moveDown;
	private float buddyTurnTimer;

	// Attach the player
	public void AttachPlayer()
	{
		Player3D.player.enabled = false;
		Player3D.player.transform.parent = playerSpot;
		Player3D.player.transform.localPosition = Vector3.zero;
		usingSeesaw = true;
	}

	void Update()
	{
		// Past 20 typed characters the tilt speed becomes 3, past 30 it becomes 5; at speed 5 a
		// tilt takes 0.2 seconds.
		if (MiniGameController.controller.GetLetterCount () > 30) {
			seeSawSpeed = 5;
		} else if(MiniGameController.controller.GetLetterCount() > 20){
			seeSawSpeed = 3;
		}
		if (!usingSeesaw) {
			return;
		}

		// buddyTurnTimer starts at 0, so the first turn begins on the first frame after attaching.
		if (isBuddyTurn) {
			buddyTurnTimer -= Time.deltaTime;
			if(buddyTurnTimer <= 0){
				UseSeesaw();
			}
		}

		if (seesawTime < 1) {
			if (playerTurn) {
				transform.GetChild (0).localEulerAngles = Vector3.Lerp (new Vector3(downX,0,0), new Vector3(upXRot,0,0), Mathf.SmoothStep (0, 1, seesawTime));
			} else {
				transform.GetChild (0).localEulerAngles = Vector3.Lerp (new Vector3(upXRot,0,0), new Vector3(downX,0,0), Mathf.SmoothStep (0, 1, seesawTime));
			}
			seesawTime += Time.deltaTime * seeSawSpeed;
			// The prompt appears only once, on the frame the upward tilt completes.
			if (seesawTime >= 1 && playerTurn) {
				MiniGameController.controller.ShowNextPrompt ();
			}
		}
		if(seesawTime >= 1 && playerTurn && MiniGameController.controller.InputCorrect()){
			MiniGameController.controller.Succeed ();
			UseSeesaw ();
		}
	}

	private void UseSeesaw()
	{
		if (isBuddyTurn) {
			GetComponent<AudioSource> ().PlayOneShot (moveUp);
			isBuddyTurn = false;
			playerTurn = true;
		} else {
			GetComponent<AudioSource> ().PlayOneShot (moveDown);
			isBuddyTurn = true;
			// Waits shorten as progress grows: 3.5, then 2 past 20, then 0.75 past 30.
			if (MiniGameController.controller.GetLetterCount () > 30) {
				buddyTurnTimer = .75f;
			} else if (MiniGameController.controller.GetLetterCount () > 20) {
				buddyTurnTimer = 2;
			} else {
				buddyTurnTimer = 3.5f;
			}
			playerTurn = false;
		}
		seesawTime = 0;
	}
}
