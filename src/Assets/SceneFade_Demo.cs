using UnityEngine;

/// <summary>
/// Carries out a simple scene change: UpdateObjects destroys the listed objects, shows the others
/// and moves the player to a fixed local position; hideSelf then hides this object and re-enables
/// the player's Player2D component.
/// </summary>
public class SceneFade_Demo : MonoBehaviour {

	[SerializeField]
	private Vector3 newPlayerPos;
	[SerializeField]
	private GameObject[] objectsToDelete;

	[SerializeField]
	private GameObject[] objectsToShow;

	[SerializeField]
	private GameObject player;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void UpdateObjects()
	{
		foreach(GameObject obj in objectsToDelete)
		{
			Destroy (obj);
		}

		foreach(GameObject obj in objectsToShow)
		{
			obj.SetActive (true);
		}

		player.transform.localPosition = newPlayerPos;
	}

	public void hideSelf()
	{
		this.gameObject.SetActive (false);
        player.GetComponent<Player2D>().enabled = true;
    }
}
