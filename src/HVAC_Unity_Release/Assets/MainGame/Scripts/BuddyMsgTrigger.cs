/*
 * Makes a dialogue trigger that fires once and is remembered across loads by storing 1 under
 * triggerID in ZPlayerPrefs. On Awake the object destroys itself if that flag is already set and
 * non-zero, unless resetOnStart deletes the key first. Trigger plays the attached NPC dialogue.
 * When removeOnTouch is set, Trigger also saves the flag and disables a 2D or 3D box collider,
 * while Remove saves the flag and destroys the object. SecureSaveSetup.Unlock is called before any
 * ZPlayerPrefs access.
 */
using UnityEngine;

public class BuddyMsgTrigger : MonoBehaviour {

    public bool activateOnExit;

    [SerializeField]
    private string triggerID;
    [SerializeField]
    private bool resetOnStart;
    [SerializeField]
    private float triggerDelay;
    [SerializeField]
    private bool removeOnTouch = true;

    public string GetTriggerID() {
        return triggerID;
    }

	// Use this for initialization
	void Awake () {
        SecureSaveSetup.Unlock();
        if (removeOnTouch) {
            GetComponent<NPC>().destroyAfter = true;
        }
        // resetOnStart takes priority over a saved flag: the key is deleted and the object is
        // kept, so the trigger can fire again.
        if (resetOnStart && ZPlayerPrefs.HasKey(triggerID)) {
            ZPlayerPrefs.DeleteKey(triggerID);
        }
        else if(ZPlayerPrefs.HasKey(triggerID) && ZPlayerPrefs.GetInt(triggerID) != 0) {
            Destroy(gameObject);
        }
    }

    public void Trigger() {
        if (removeOnTouch) {
            GetComponent<NPC>().destroyAfter = true;
        }

        if (GetComponent<NPC>() != null) { 
            GetComponent<NPC>().InitiateDialouge(false, true);
        }
        // The collider is disabled rather than the object destroyed, so the dialogue just started
        // keeps its owner. A BoxCollider2D is checked before a 3D BoxCollider.
        if (removeOnTouch) {
            ZPlayerPrefs.SetInt(triggerID, 1);

            if (GetComponent<BoxCollider2D>() != null) {
                GetComponent<BoxCollider2D>().enabled = false;
            }
            else if (GetComponent<BoxCollider>() != null) {
                GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Without removeOnTouch this does nothing.
    /// </summary>
    public void Remove() {
        if (removeOnTouch) {
            ZPlayerPrefs.SetInt(triggerID, 1);
            Destroy(gameObject);
        }
    }
}
