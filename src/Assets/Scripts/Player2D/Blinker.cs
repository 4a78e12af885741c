using UnityEngine;

public class Blinker : MonoBehaviour
{
    // The time until the asset is allowed to blink
	private float openTime;

    // Flag representing if the graphic is a player or not
    // > Player graphics loop, therefore cannot blink based on the timer
    [SerializeField]
    private bool isPlayer;

    // Flag representing whether the graphic has already started blinking
    private bool hasBlinked;

    [SerializeField]
    private float minTime;

    [SerializeField]
    private float maxTime;

    private bool canBlink;

	// Use this for initialization
	void Start ()
    {
        hasBlinked = false;
        canBlink = true;
        openTime = Random.Range(minTime, maxTime);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (canBlink)
        {
            openTime -= Time.deltaTime;
        }

		if(openTime <= 0 && !hasBlinked && !isPlayer)
        {
            hasBlinked = true;
            GetComponent<Animator>().enabled = true;
        }
       
    }

    // Function that animation will call when the anmimation has finished
    void Blink()
    {
        GetComponent<Animator>().SetTrigger("Blink");
    }
}
