using UnityEngine;

/// <summary>
/// The FPS camera.
/// </summary>
public class FPSCamera : MonoBehaviour {
	/// <summary>
	/// Selects which of pitch (camera) and yaw (parent) Update applies; MouseX only yaws the
	/// parent.
	/// </summary>
	public enum RotationAxes{MouseXAndY = 0, MouseX = 1, MouseY = 2}

	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15F;
	public float sensitivityY = 15F;
	public float minimumX = -360F;
	public float maximumX = 360F;
	public float minimumY = -60F;
	public float maximumY = 60F;	
	float rotationY = 0F;

	// A FPS camera has two cameras - a high resolution one, and a low resolution one.
	// The low resolution camera (for dithering) has to be assigned manually.
	[SerializeField]public Camera lowResCam;

	// Holder for the singleton instance
	public static FPSCamera cam;
	public bool onSwing;
	public float maxSwingX,minSwingX;

	// On wakeup, instance it!
	void Awake(){
		// Last instance to wake becomes the shared camera that the other scripts read through
		// FPSCamera.cam.
		cam = this;
	}

	// Reset the vertical rotation of the camera
	public void ResetRotation(){
		this.rotationY = 0;
	}

	// On update
	void Update ()
	{
		// If the timescale is 0, do not continue.
		if(Time.timeScale == 0){
			// Also skips syncing the low-res camera's background, so it can drift from the main
			// camera while time is stopped.
			return;
		}

		// Sync the low res. camera with the high res. camera
		this.lowResCam.backgroundColor = GetComponent<Camera> ().backgroundColor;

		// Get the axes.
		float inputMouseY = Input.GetAxis("Mouse Y");
		float inputMouseX = Input.GetAxis("Mouse X");

		// Handle keyboard input as well
		if (Input.GetKey (KeyCode.I)) {
			// Held keys replace the mouse value for this frame rather than adding to it.
			inputMouseY = 1;
		} else if (Input.GetKey (KeyCode.K)) {
			inputMouseY = -1;
		}

		if (Input.GetKey (KeyCode.L)) {
			inputMouseX = 1.35f;
		} else if(Input.GetKey(KeyCode.J)) {
			inputMouseX = -1.35f;
		}

		// The camera handles both axes on one so we need to check here
		if (axes == RotationAxes.MouseXAndY) {
			// Just stop if there's no input, no point in running this otherwhise.
			if(inputMouseY == 0 && inputMouseX == 0){
				// With no input the onSwing yaw limit below is not re-applied this frame.
				return;
			}
			// Read the mouse input axis
			this.rotationY += inputMouseY * this.sensitivityY;
			// Pitch is accumulated here rather than read back from the transform, so the clamp
			// range stays in plain degrees, e.g. -60..60.
			this.rotationY = Mathf.Clamp (this.rotationY, this.minimumY, this.maximumY);
			transform.localEulerAngles = new Vector3(-this.rotationY, transform.localEulerAngles.y, 0);
			// Yaw goes on the parent so pitch and yaw live on separate transforms.
			transform.parent.Rotate (0, inputMouseX * this.sensitivityX, 0);

			if(onSwing){
				// eulerAngles.y is in 0..360, so this keeps yaw outside 70..290: 260 snaps to 290,
				// and anything from 70 to 250 snaps to 70.
				if(transform.parent.eulerAngles.y > 250){
					if (transform.parent.eulerAngles.y < 290){
						transform.parent.eulerAngles = new Vector3(transform.parent.eulerAngles.x,290,transform.parent.eulerAngles.z);
					}
				}else if(transform.parent.eulerAngles.y > 70){
					transform.parent.eulerAngles = new Vector3(transform.parent.eulerAngles.x, 70,transform.parent.eulerAngles.z);
				}
			}
		} else if (axes == RotationAxes.MouseX) {
			transform.parent.Rotate (0, inputMouseX * this.sensitivityX, 0);
		} else {
			// There is no need for this camera to handle the X axis, this is merely for a drifted UFO look.
			this.rotationY += inputMouseY * this.sensitivityY;
			this.rotationY = Mathf.Clamp (this.rotationY, this.minimumY, this.maximumY);
			transform.localEulerAngles = new Vector3(-this.rotationY, transform.localEulerAngles.y, 0);
		}
	}

	void Start () 
	{

	}
}
