/*
 * Start registers this instance in the static controller and activates the season object named by
 * the saved "Player_Season", compared case-insensitively. In winter it also gives each child of
 * changeableTreeParent the winter sprite. With followCamera set, the object stays at a fixed
 * offset below the camera.
 */
using UnityEngine;

public class SeasonController : MonoBehaviour
{
    public static SeasonController controller;
    [SerializeField]
    GameObject outsideObject;

    /// <summary>
    /// Stays null for any value other than winter, spring, fall or autumn, and then no season
    /// object is activated.
    /// </summary>
    GameObject mySeason;

    [SerializeField]
    GameObject winter;
    [SerializeField]
    GameObject spring;
    [SerializeField]
    GameObject fall;

    [SerializeField]
    Sprite winterSprite;

    [SerializeField]
    GameObject changeableTreeParent;

    [SerializeField]
    bool followCamera;

    // Start is called before the first frame update
    void Start()
    {
        controller = this;
        EnableSeason();
    }

    public void CheckOutside(string nameCheck) {

    }

    private void Update() {
        if (followCamera) {
            transform.position = Camera.main.transform.position + new Vector3(0, -5, -2);
        }
    }


    private void EnableSeason() {
        // The season is resolved only while mySeason is still null.
        if (mySeason == null) {
            SecureSaveSetup.Unlock();
            if (ZPlayerPrefs.HasKey("Player_Season")) {
                SetSeasonObject(ZPlayerPrefs.GetString("Player_Season"));
                if (changeableTreeParent != null) {
                    UpdateTrees();
                }
                
            }
        }

        if (mySeason != null) {
            mySeason.SetActive(true);
        }
    }

    private void UpdateTrees() {
        if (mySeason != null && winter != null && mySeason.Equals(winter)) {
            // Each direct child must carry a SpriteRenderer.
            foreach(Transform t in changeableTreeParent.transform) {
                t.GetComponent<SpriteRenderer>().sprite = winterSprite;
            }
        }
    }

    private void SetSeasonObject(string season) {
        if (season.ToLower().Equals("winter")) {
            mySeason = winter;
        }
        else if (season.ToLower().Equals("spring")) {
            mySeason = spring;
        }
        else if (season.ToLower().Equals("fall") || season.ToLower().Equals("autumn")) {
            mySeason = fall;
        }
    }

    private void DisableSeason() {
        if (mySeason != null) {
            mySeason.SetActive(false);
        }
    }
}
