/*
 * Keeps the scene fog colour matched to the main camera's background every frame. Once the lantern
 * has moved more than 200 units from where it was enabled, the player's lantern runs a one-way
 * fade: the music is changed once, the fog closes in, and both camera backgrounds blend toward
 * dark grey. When the blend finishes, the forest event is allowed to begin.
 */
using UnityEngine;

public class Lantern3D : MonoBehaviour {
	[SerializeField]private bool isPlayers;
	[SerializeField]private float yOffset;
	private float curFogTime;
	private Color startColor;
	private Vector3 startPos;
	private bool fading;
	[SerializeField]private AudioClip snoodleMusic;
	private bool changedMusic;

	// Use this for initialization
	void OnEnable () 
	{
		startPos = transform.position;
		// Fog colour from before it is overwritten below; it is the starting colour of the
		// background blend.
		startColor = RenderSettings.fogColor;
		RenderSettings.fogColor = FPSCamera.cam.GetComponent<Camera> ().backgroundColor;
		GetComponent<SpriteRenderer> ().color = EnvironmentSpriteFactory.GetFavoriteColor ();
		// Keeps the favourite colour's RGB but forces alpha to 0.5.
		GetComponent<SpriteRenderer> ().color = new Color (GetComponent<SpriteRenderer> ().color.r, GetComponent<SpriteRenderer> ().color.g, GetComponent<SpriteRenderer> ().color.b, 0.5f);
	}

	// Update is called once per frame
	void Update () 
	{
		RenderSettings.fogColor = FPSCamera.cam.GetComponent<Camera> ().backgroundColor;
		// Latches: fading is never cleared, so the fade continues even if the lantern comes back.
		if (Vector3.Distance (startPos, transform.position) > 200) {
			fading = true;
		}

		if(isPlayers && fading){
			if(!changedMusic){
				changedMusic = true;
				MusicController.ChangeMusic (null, true, .5f, false, .02f);
			}
			if(RenderSettings.fogStartDistance > 3){
				RenderSettings.fogStartDistance -= Time.deltaTime * 5.25f;
			}
			if(RenderSettings.fogEndDistance > 15){
                RenderSettings.fogEndDistance -= Time.deltaTime * 5.25f;
            }
			// At .075 per second the blend takes about 13.3 seconds, and canBegin is set only
			// after that.
			if(curFogTime < 1){
				FPSCamera.cam.GetComponent<Camera>().backgroundColor = Color.Lerp(startColor, new Color(.098f, .098f, .098f), curFogTime);
				FPSCamera.cam.lowResCam.backgroundColor = Color.Lerp(startColor, new Color(.098f,.098f,.098f), curFogTime);
				curFogTime += Time.deltaTime * .075f; 
			}else{
				ForestEventManager.manager.canBegin = true;
			}
		}
	}

	void LateUpdate(){
		// Always face up
		transform.eulerAngles = new Vector3(90, 0,0);
		// Follows the player, sitting yOffset below its position.
		if(isPlayers){
			transform.position = new Vector3(Player3D.player.transform.position.x, Player3D.player.transform.position.y - yOffset, Player3D.player.transform.position.z);
		}
	}
}
