using UnityEngine;

public class BeanController : NPC_Event
{
	[SerializeField] private float activationDistance;
	[SerializeField] private float moveSpeed;
	private bool isMoving;

	/// <summary>
	/// Ends the event at once. Setting the flag is the only state it changes.
	/// </summary>
	public override void DoEvent()
	{
		isMoving = true;
		EndEvent();
	}

	// Update is called once per frame
	void Update()
    {
        
    }
}
