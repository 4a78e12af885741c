using UnityEngine;

public class PalmTreeSway : MonoBehaviour {
    float swayTimer;
    // Use this for initialization
    void Start () {
        ResetTimer();
	}
	
	// Update is called once per frame
	void Update () {
        swayTimer -= Time.deltaTime;
        if (swayTimer <= 0)
        {
            ResetTimer();
            GetComponent<Animator>().SetTrigger("sway");
        }
	}
    void ResetTimer()
    {
        // The float Range includes both ends, so each tree sways every 4.5 to 15 s, out of step
        // with the others.
        swayTimer = Random.Range(4.5f, 15);
    }
}
