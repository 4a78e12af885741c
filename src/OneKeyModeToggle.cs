/*
 * Lets the M key switch one-key mode on and off. Start loads the saved OneKeyMode preference (1
 * means on, anything else off) into a local flag, the static EncounterController.OneKeyMode and
 * the ON/OFF label. Each M press flips all three, plays the matching sound and saves 1 or 0.
 */
using UnityEngine;

public class OneKeyModeToggle : MonoBehaviour {
  [SerializeField]
  private TextMesh toggleText;
  private bool on;

  [SerializeField]
  private AudioClip onSound;
  [SerializeField]
  private AudioClip offSound;

  void Start () {
    on = false;
    EncounterController.OneKeyMode = false;

    if (ZPlayerPrefs.GetInt("OneKeyMode") == 1) {
      on = true;
      toggleText.text = "ON";
      EncounterController.OneKeyMode = true;
    }
    else {
      toggleText.text = "OFF";
    }
  }

  void Update () {
    GetComponent<AudioSource>().volume = SoundVolumeManager.UIVolume;

    if (Input.GetKeyDown(KeyCode.M)) {
      if (on) {
        GetComponent<AudioSource>().PlayOneShot(offSound);
        EncounterController.OneKeyMode = false;
        toggleText.text = "OFF";
        on = false;
        ZPlayerPrefs.SetInt("OneKeyMode", 0);
      }
      else {
        GetComponent<AudioSource>().PlayOneShot(onSound);
        EncounterController.OneKeyMode = true;
        toggleText.text = "ON";
        on = true;
        ZPlayerPrefs.SetInt("OneKeyMode", 1);
      }
    }
  }
}
