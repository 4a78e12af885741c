/*
 * Alternates possession of the ball in the catch game using the static playerHasBall, which
 * BallThrow also sets. When the player's ball gets at least 75 units away, the buddy catches it
 * and waits 8.25 seconds the first time and 3.75 after. It then places the ball 75 units ahead of
 * the player at height 75 and throws it at a point 75 above the player.
 */
using UnityEngine;

public class CatchController : MonoBehaviour {
	[SerializeField]public BallThrow ball;
	public static bool playerHasBall = true; // begin with player owning the ball
	private bool buddyHasBall, isFirstCatch = true;
	private float throwTime = 5;
	[SerializeField]private float throwHeight = 75;
	private float throwDistance = 75;
	[SerializeField]public GameObject inventoryBall;

	//when Buddy catches the ball
	public void BuddyCatch()
	{
		Event_WaitForGameMoment.Continue ();
		throwTime = 3.75f;
		if (isFirstCatch) {
			throwTime = 8.25f;	
		}
		isFirstCatch = false;
		buddyHasBall = true;
		playerHasBall = false;
		// Hides the ball until the buddy throws it back.
		ball.gameObject.SetActive (false);
	}

	void Start () 
	{
	}

	// Place the ball in front of the player when enabled
	void OnEnable()
	{
		ball.transform.position = Player3D.player.transform.position + Player3D.player.transform.forward * 2.5f + Player3D.player.transform.up * 2.75f;
		ball.gameObject.SetActive (true);
		inventoryBall.gameObject.SetActive (false);
	}

	// Update is called once per frame
	void Update () {
		if (playerHasBall) {
			if(Vector3.Distance(Player3D.player.transform.position, ball.transform.position) >= throwDistance){
				BuddyCatch();
			}
		} else if (buddyHasBall) {
			throwTime -= Time.deltaTime;
			if(throwTime <= 0){
				buddyHasBall = false;
				// Uses the player's facing at throw time, so the ball arrives from wherever the
				// player is looking.
				Vector3 throwPos = Player3D.player.transform.position + Player3D.player.transform.forward * throwDistance;
				throwPos.y = throwHeight;
				ball.gameObject.transform.position = throwPos;
				ball.gameObject.SetActive (true);
				ball.GetComponent<Rigidbody> ().velocity = Vector3.zero;
				ball.fromBuddy = true;

				// throw!
				ball.Throw(((Player3D.player.transform.position + (Vector3.up * throwHeight)) - ball.transform.position).normalized, 5000);
			}
		}
	}
}
