/*
 * Each instance opens its NPC's dialogue on start and bumps a static counter shared by all
 * instances. Count divided by 12 scales the camera color drift up to 0.15 and the camera and self
 * shake, and Update re-applies these every frame. Example: the third instance gives 0.25, so
 * colorDrift is 0.0375.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NPCFloater : MonoBehaviour {

    [SerializeField] private float floatTime = 20f;
    [SerializeField] private float floatSpeed = 1f;

    private float curFloatTime;

    private Vector3 startPos;

    private static float shakeValue;
    private static int initiatedCount;

	// Use this for initialization
	void Start () {

        startPos = transform.position;
        curFloatTime = 0f;

        GetComponent<NPC>().InitiateDialouge(false, true);

        initiatedCount++;
        // Beyond 12 instances the ratio exceeds 1, and Lerp clamps it to the maximum.
        shakeValue = (float)initiatedCount / 12;

        Camera.main.GetComponent<Kino.AnalogGlitch>().colorDrift = Mathf.Lerp(0f, 0.15f, shakeValue);

        GetComponent<NPC>().InitiateDialouge(false, true);

        Camera.main.GetComponent<ObjectShaker>().InitiateShake(Mathf.Lerp(0f, 0.075f, shakeValue), true);
    }
	
	// Update is called once per frame
	void Update () {

        Camera.main.GetComponent<ObjectShaker>().InitiateShake(Mathf.Lerp(0f, 0.125f, shakeValue), true);

        GetComponent<ObjectShaker>().contstantShakeAmount = Mathf.Lerp(0f, 0.1f, shakeValue);

    }
}
