/*
 * When enabled, reads the saved value under playerPrefID and, if it matches the target,
 * deactivates targetObject (or activates it when disableIf is false); with no match nothing
 * changes. A non-empty targetString selects string comparison; otherwise the saved int is compared
 * with targetNum.
 */
using System;
using UnityEngine;

public class GameObjectEnableChecker : MonoBehaviour {

    [SerializeField]
    private string playerPrefID;
    [SerializeField]
    private string targetString;
    [SerializeField]
    private GameObject targetObject;
    [SerializeField]
    private bool forceNothingIfNull = false;

    [SerializeField]
    private int targetNum = 1;

    [SerializeField]
    private bool disableIf = true;

    void OnEnable()
    {
        SecureSaveSetup.Unlock();
        //if the target object is null, fall back to this object
        if (targetObject == null)
        {
            // With forceNothingIfNull set, a missing target skips every check instead of acting on
            // this object.
            if (forceNothingIfNull)
            {
                return;
            }
            targetObject = gameObject;
        }
        if (targetString.Length > 0)
        {
            if (ZPlayerPrefs.HasKey(playerPrefID) && (ZPlayerPrefs.GetString(playerPrefID).Equals(targetString)))
            {
                if (disableIf) targetObject.gameObject.SetActive(false);
                else targetObject.gameObject.SetActive(true);
            }
        }
        else
        {
            if (targetNum == 0 && !ZPlayerPrefs.HasKey(playerPrefID)) //if target number is 0 set object to unactive if player pref key is not found
            {
                if (disableIf) targetObject.gameObject.SetActive(false);
                else targetObject.gameObject.SetActive(true);
            }
            else if (ZPlayerPrefs.HasKey(playerPrefID) && ZPlayerPrefs.GetInt(playerPrefID) == targetNum)
            {
                // Example: with targetNum 2, a saved int of 2 triggers the change, while a saved 1
                // leaves the object as it is.
                if (disableIf) targetObject.gameObject.SetActive(false);
                else targetObject.gameObject.SetActive(true);
            }
        }
    }	
}
