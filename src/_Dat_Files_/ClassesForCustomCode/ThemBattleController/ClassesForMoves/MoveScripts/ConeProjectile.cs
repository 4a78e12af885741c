/*
 * Moves a spawned cone toward one friendly actor. When it touches that actor, it spawns a
 * half-second burst, plays the impact sound and deals damage through the move that launched it,
 * then destroys itself. Setup must run before the first Update, because Update reads targetActor.
 */
using UnityEngine;

public class ConeProjectile : MonoBehaviour
{
	[SerializeField]
	private Move_ShapeGang_ConeSmack initiator;

	[SerializeField]
	private float launchSpeed;

	private FriendlyEncounterActor targetActor;

	[SerializeField]
	private GameObject myParticles;

	[SerializeField]
	private AudioClip impactSnd;

	public void Setup(Move_ShapeGang_ConeSmack src, FriendlyEncounterActor target)
	{
		targetActor = target;
		initiator = src;
	}

	private void Update()
	{
		// Homes on the target's centre point, which is its position raised along its up axis by
		// centerHeight. MoveTowards caps each step at launchSpeed times deltaTime, so it never
		// overshoots.
		base.transform.position = Vector3.MoveTowards(base.transform.position, targetActor.transform.position + targetActor.transform.up * targetActor.centerHeight, Time.deltaTime * launchSpeed);
	}

	private void Burst()
	{
		GameObject obj = Object.Instantiate(myParticles);
		obj.transform.position = targetActor.transform.position;
		Object.Destroy(obj, 0.5f);
	}

	private void OnCollisionEnter(Collision other)
	{
		// Collisions with any other object, other friendly actors included, do nothing.
		if (other.gameObject.GetComponent<FriendlyEncounterActor>() != null && other.gameObject.GetComponent<FriendlyEncounterActor>() == targetActor)
		{
			Burst();
			initiator.PlaySound(impactSnd);
			initiator.PerformDamage(false, targetActor);
			Object.Destroy(base.gameObject);
		}
	}
}
