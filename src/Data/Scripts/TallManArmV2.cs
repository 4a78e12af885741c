/*
 * Until it holds the player, the arm aims at a point 0.5 units above the player and stretches
 * along z to reach it. When its first child becomes active, InitiateGrab parents the frozen player
 * to the hand. After 0.075 s the pose is locked for 5 s with the camera detached, and then the
 * camera glitch fades to zero.
 */
using UnityEngine;
using Kino;
using UnityEngine.SceneManagement;

public class TallManArmV2 : MonoBehaviour {

    [SerializeField] private Transform hand;
    [SerializeField] private Material defaultSpriteMat;
    [SerializeField] private AbyssDoorGlitch abyssGlitch;

    /// <summary>
    /// Seconds between the grab and locking the pose.
    /// </summary>
    private float hasPlayerTimer = 0.075f;

    private bool hasPlayer;

    private float holdTimer = 5f;
	
	// Update is called once per frame
	void Update () {
        
        if(transform.GetChild(0).gameObject.activeInHierarchy == true) {

            InitiateGrab();

            hand.gameObject.SetActive(true);
        }

        // The hand is detached, set to scale 1, then re-attached. Reparenting this way keeps its
        // world scale, so the hand stays at scale 1 however far the arm stretches. The same steps
        // run again after the arm's scale changes below.
        hand.transform.parent = null;
        hand.transform.localScale = new Vector3(1f, 1f, 1f);
        hand.transform.parent = transform.GetChild(0);

        if (hasPlayer == false) {

            transform.LookAt(Player2_5D.player.transform.position + (Player2_5D.player.transform.up * 0.5f));

            // LookAt points local z at the target, so the z scale is the reach minus 0.6; a target
            // 3.6 units away gives a z scale of 3.0.
            transform.localScale = new Vector3(1f, 1f, Vector3.Distance(Player2_5D.player.transform.position + (Player2_5D.player.transform.up * 0.5f), transform.position) - 0.6f);
        }

        if (hasPlayer == true) {

            if (hasPlayerTimer >= 0f) {

                hasPlayerTimer = hasPlayerTimer - Time.deltaTime;
            } else {

                // For holdTimer seconds these values are forced every frame, which keeps the
                // player, the arm and the camera fixed during the hold.
                if (holdTimer > 0f) {

                    Player2_5D.player.SetDirection(Player2_5D.direction.DOWN);
                    transform.localScale = new Vector3(1.5f, 1f, 1f);
                    transform.localEulerAngles = Vector3.zero;
                    hand.transform.parent.localEulerAngles = Vector3.zero;
                    hand.transform.GetChild(1).eulerAngles = Vector3.zero;
                    Player2_5D.player.transform.localPosition = new Vector3(-0.52f, 0.15f, -0.017f);
                    Camera.main.GetComponent<PartyCameraFollower>().enabled = false;
                    Camera.main.transform.parent = null;

                    Camera.main.transform.localScale = new Vector3(0.85f, 0.75f, 0.75f);

                    holdTimer = holdTimer - Time.deltaTime;
                }else {

                    // Jitter and drift drop by 0.25 per second; from the grab values 0.1 and 0.3
                    // this takes 0.4 s and 1.2 s.
                    if(Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter > 0f) {

                        Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter - (Time.deltaTime * 0.25f);
                    }else {

                        Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0f;
                    }

                    if (Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift > 0f) {

                        Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift - (Time.deltaTime * 0.25f);
                    } else {

                        Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = 0f;
                    }

                }
                
            }

        }

        hand.transform.parent = null;
        hand.transform.localScale = new Vector3(1f, 1f, 1f);
        hand.transform.parent = transform.GetChild(0);

    }

    public void InitiateGrab() {

        // hasPlayer makes this run once, even though Update calls it every frame while child 0 is
        // active.
        if (hasPlayer == false) {

            abyssGlitch.enabled = false;

            Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0.1f;
            Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = 0.3f;

            Player2_5D.player.FreezePlayer();

            hasPlayer = true;
            Player2_5D.player.transform.parent = hand.transform;

            transform.parent.GetComponent<SpriteRenderer>().material = defaultSpriteMat;
            transform.parent.parent.GetComponent<DissolveController>().dissolveOut = true;

        }
    }

}
