/*
 * Handles a ball the buddy throws at the player. When it comes within catch range while the camera
 * faces it, the ball is frozen in the air, a letter prompt is shown, and the player has 2.75
 * seconds to type it. A correct key catches it into the inventory; a timeout or any other key
 * fails the prompt and lets the ball move on. Landing on the floor hands possession back to the
 * player through CatchController's shared flag.
 */
using UnityEngine;

public class BallThrow : MonoBehaviour {
	[SerializeField]private float throwForce;
	public bool fromBuddy;
	[SerializeField]private GameObject inventoryBall;
	private float catchDistance = 3.75f, catchTimer = 2.75f;
	private bool attemptingCatch;
	private Vector3 originalVelocity;
	[SerializeField]private AudioClip throwSound;
	private bool dropped;
	[SerializeField]private BoxCollider[] ignoreColliders;

	// Use this for initialization
	void Start () 
	{
		// Sets gravity for the whole physics scene, not just this ball.
		Physics.gravity = new Vector3(0, -30, 0);
		// Ignore colliders
		foreach(BoxCollider box in ignoreColliders){
			Physics.IgnoreCollision(box, GetComponent<Collider>());
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if(fromBuddy){
			// Angle between the camera's forward and the flat direction from ball to camera; above
			// 100 degrees the camera is facing roughly toward the ball.
			float angle = Vector3.Angle(Camera.main.transform.forward, Camera.main.transform.position - new Vector3(transform.position.x, Camera.main.transform.position.y, transform.position.z));
			if(Vector3.Distance(Player3D.player.transform.position, transform.position) <= catchDistance){
				// dropped makes this zeroing happen once per throw; Throw clears it.
				if(!dropped){
					GetComponent<Rigidbody>().velocity = Vector3.zero;
					dropped = true;
				}
				if(!attemptingCatch && angle > 100){
					GetComponent<SphereCollider>().enabled = false;
					GetComponent<Rigidbody>().velocity = Vector3.zero;
					MiniGameController.controller.ShowNextPrompt();
					attemptingCatch = true;
					catchTimer = 2.75f;
					originalVelocity = GetComponent<Rigidbody>().velocity;
				}
			}
			// Velocity is zeroed every frame so the ball hangs while the prompt is up.
			if(attemptingCatch){ // only run this loop on attempting catch
				// Stop!
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				catchTimer -= Time.deltaTime;
				if(MiniGameController.controller.InputCorrect()){
					fromBuddy = false;
					Catch();
				}else if(catchTimer <= 0){
					GetComponent<SphereCollider>().enabled = true;
					GetComponent<Rigidbody>().velocity = originalVelocity;
					attemptingCatch = false;
					fromBuddy = false;
					MiniGameController.controller.Fail(); // missed a letter
				}else if(!Input.GetKeyDown(KeyCode.LeftShift) && !Input.GetKeyDown(KeyCode.RightShift) && !Input.GetKeyDown(KeyCode.LeftAlt) && !Input.GetKeyDown(KeyCode.RightAlt) && Input.anyKeyDown){
					GetComponent<SphereCollider>().enabled = true;
					GetComponent<Rigidbody>().velocity = originalVelocity;
					attemptingCatch = false;
					MiniGameController.controller.Fail(); // wrong key pressed
					fromBuddy = false;
				}
			}
		}
	}

	private void Catch(){
		GetComponent<SphereCollider>().enabled = true;
		attemptingCatch = false;
		MiniGameController.controller.Succeed(); // pressed the right letter

		// The thrown ball is hidden and the held inventory ball is shown in its place.
		gameObject.SetActive(false);
		inventoryBall.gameObject.SetActive(true);
		GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	// Public function to throw the ball 
	public void Throw(Vector3 dir, float force = 7500)
	{
		dropped = false;
		GetComponent<AudioSource>().PlayOneShot (throwSound);
		GetComponent<Rigidbody> ().AddForce (dir * force);
	}

	// Collision
	void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.tag == "Player" && !CatchController.playerHasBall) {
			// stop motions
			GetComponent<Rigidbody> ().velocity = Vector3.zero;
			Player3D.player.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		// The name compare is case-insensitive; landing returns the ball to the player.
		if(other.gameObject.name.ToLower() == "floor"){
			CatchController.playerHasBall = true;
			fromBuddy = false;
		}
	}
}
