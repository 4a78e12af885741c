/*
 * Sets up and drives the neutral-ending crash scene. Crash, called from outside, strips the
 * playground props, moves and freezes the player, recolours the cameras and fog, and starts this
 * object's NPC dialogue. From then on Update reads the dialogue index each frame and raises the
 * camera glitch, tearing and falling speed with it, and it zeroes jitter and shake whenever the
 * NPC is not in dialogue.
 */
using UnityEngine;

public class NeutralEndCrash : MonoBehaviour
{
    [SerializeField] private TextMesh crashLogText;
    [SerializeField] private MeshRenderer floor;
    [SerializeField] private GameObject seesaw, ball, swings;
    [SerializeField] private Camera endColorCam;
    [SerializeField] private Kino.AnalogGlitch originalGlitcher;
    private bool crashing;

    public void Crash()
    {
        originalGlitcher.scanLineJitter = 0;
        FPSCamera.cam.onSwing = false;
        Player3D.player.transform.GetChild(0).GetComponent<FPSCamera>().enabled = false;
        crashing = true;
        endColorCam.backgroundColor = FPSCamera.cam.lowResCam.backgroundColor;
        OldAssetManager.spinSpeed = 140;
        seesaw.gameObject.SetActive(false);
        swings.SetActive(false);
        ball.SetActive(false);
        // The parent is cleared before the position is set, so the local position below is applied
        // as a world position.
        Player3D.player.transform.parent = null;
        Player3D.player.transform.localPosition = new Vector3(-2.25f, 0.06f, -0.29f);
        Player3D.player.transform.localEulerAngles = new Vector3(0, 90, 0);
        Player3D.Freeze();
        transform.GetChild(0).gameObject.SetActive(true);
        GetComponent<NPC>().InitiateDialouge(false, true);
        // Fills the [PLAYER] and [BUDDY] placeholders in the log text with the saved names.
        crashLogText.text = crashLogText.text.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name")).Replace("[BUDDY]", ZPlayerPrefs.GetString("Buddy_Name"));
        FPSCamera.cam.GetComponent<Camera>().backgroundColor = new Color(0.098f, 0.098f, 0.098f);
        FPSCamera.cam.lowResCam.backgroundColor = new Color(0.098f, 0.098f, 0.098f);
        RenderSettings.fogColor = new Color(0.098f, 0.098f, 0.098f);
        // The main camera draws every layer except layer 9, while the low-res camera draws only
        // the Default layer.
        FPSCamera.cam.GetComponent<Camera>().cullingMask = ~(1 << 9);
        FPSCamera.cam.lowResCam.cullingMask = 1 << LayerMask.NameToLayer("Default");
    }

    // Update is called once per frame
    void Update()
    {
        if (crashing)
        {
            if (GetComponent<NPC>().initiated)
            {
                int curIndex = GetComponent<NPC>().GetCurrentIndex();
                if (curIndex == 10)
                {
                    Game3DGlitchManager.manager.canTear = true;
                }
                if (curIndex < 60)
                {
                    // Jitter grows with the dialogue index, e.g. index 30 gives 0.2 × 30/60 = 0.1,
                    // and it stops changing from index 60 onward.
                    FPSCamera.cam.GetComponent<Kino.AnalogGlitch>().scanLineJitter = Mathf.Lerp(0, 0.2f, (float)curIndex / 60);
                }
                if (curIndex > 50)
                {
                    SpriteFaller.fallSpeed = 300;
                    FPSCamera.cam.GetComponent<ObjectShaker>().contstantShakeAmount = 0.7f;
                }
                else if (curIndex > 50)
                {
                    SpriteFaller.fallSpeed = 240;
                    FPSCamera.cam.GetComponent<ObjectShaker>().contstantShakeAmount = 0.5f;
                }
            }
            else
            {
                // Outside dialogue the glitch and shake are cleared every frame.
                FPSCamera.cam.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0;
                FPSCamera.cam.GetComponent<ObjectShaker>().contstantShakeAmount = 0;
            }
        }
    }
}
