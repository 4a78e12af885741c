using UnityEngine;

//------------------------------------------------------------
//	[Class]:   Snoodlewonker Reveal
//	[Desc]:    Controls and handles what happens when the
//				the body hits the first collider
//------------------------------------------------------------
public class Snoodlewonker_Reveal : MonoBehaviour
{
	//[Desc]: Movement speed, meant to be tweaked until
	//			scene feels good
    [SerializeField]
    private float moveSpeed;
    [SerializeField]
    private GameObject Tortley;
    //[Desc]: K-boom
    [SerializeField]
    private AudioClip snoodleSound;
    //[Desc]: When set, music region fading is turned off
    //			once the Snoodlewonker shoots out
    [SerializeField]
    private AudioClip snoodleMusic;
    //[Desc]: A check to see if the body is going left
    [SerializeField]
    private bool movingLeft;
    //[Desc]: When the body reaches a certain X position it's destroyed
    [SerializeField]
    private float destroyXPosition = -2000;

    /// <summary>
    /// Runs on every enable, so each re-enable plays the sound again.
    /// </summary>
    void OnEnable()
    {
        GetComponent<AudioSource>().PlayOneShot(snoodleSound);
        // Only whether a clip is assigned matters; the clip itself isn't played here.
        if(snoodleMusic != null)
        {
            MusicRegion.canFade = false;
        }

        if (GetComponent<ForceInteractDisable>() != null)
        {
            GetComponent<ForceInteractDisable>().enabled = true;
        }
    }

    void Update()
    {
        if (!PauseController_2D.paused)
        {            
            // Always moves along local left. The sign of moveSpeed and the rotation set the real
            // direction; movingLeft only chooses the destroy test.
            this.transform.Translate(Vector3.left * Time.deltaTime * moveSpeed);

            if (!movingLeft)
            {
                // With the default of -2000, the body is destroyed once local x falls below -2000.
                if (this.transform.localPosition.x < destroyXPosition)
                {
                    Destroy(this.gameObject);
                }
            }

            else
            {
                if (this.transform.localPosition.x > destroyXPosition)
                {
                    Destroy(this.gameObject);
                }
            }
            
            // Shakes every unpaused frame, but only when the main camera has an ObjectShaker and
            // no Camera2D.
            if(Camera.main.GetComponent<ObjectShaker>() != null && Camera.main.GetComponent<Camera2D>() == null)
            {
                Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.075f, true);
            }
        }
    }

    public void RemoveTortley()
    {
        Tortley.SetActive(false);
    }
}
