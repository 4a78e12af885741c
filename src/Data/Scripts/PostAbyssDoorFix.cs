/*
 * Start clears the camera scan-line jitter, and Update holds party children 1 and 2 active, facing
 * right, at the positions set in the Inspector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PostAbyssDoorFix : MonoBehaviour {

    [SerializeField] private Vector3 partyMemberAPos;
    [SerializeField] private Vector3 partyMemberBPos; 

	// Use this for initialization
	void Start () {

        Camera.main.GetComponent<Kino.AnalogGlitch>().scanLineJitter = 0f;
        
    }
	
	// Update is called once per frame
	void Update () {

        // These values are set every frame, so both members stay put for as long as this component
        // is enabled.
        PartyManager.manager.transform.GetChild(1).gameObject.SetActive(true);
        PartyManager.manager.transform.GetChild(1).gameObject.GetComponent<PartyFollower>().SetCurrentDirection(PartyFollowData.Direction.RIGHT);
        PartyManager.manager.transform.GetChild(1).localPosition = partyMemberAPos;

        PartyManager.manager.transform.GetChild(2).gameObject.SetActive(true);
        PartyManager.manager.transform.GetChild(2).gameObject.GetComponent<PartyFollower>().SetCurrentDirection(PartyFollowData.Direction.RIGHT);
        PartyManager.manager.transform.GetChild(2).localPosition = partyMemberBPos;

    }
}
