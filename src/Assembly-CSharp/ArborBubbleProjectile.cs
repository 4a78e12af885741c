/*
 * A homing projectile that moves each frame toward its enemy's center, the enemy's position raised
 * along its up axis by centerHeight, at launchSpeed units per second. When it touches that enemy
 * it spawns impact particles, plays the impact sound, deals damage through the initiating move and
 * destroys itself.
 */
using System;
using UnityEngine;

public class ArborBubbleProjectile : MonoBehaviour
{
	public void Setup(FriendlyEncounterMove src, EnemyEncounterActor t, bool fromBubbleBlast = true, AudioClip impactSound = null)
	{
		this.bubbleImpactSound = impactSound;
		this.bubbleBlast = fromBubbleBlast;
		this.initiator = src;
		this.target = t;
	}

	private void Update()
	{
		// If the target is gone, the projectile stops where it is.
		if (this.target != null)
		{
			base.transform.position = Vector3.MoveTowards(base.transform.position, this.target.transform.position + this.target.transform.up * this.target.centerHeight, Time.deltaTime * this.launchSpeed);
		}
	}

	private void OnCollisionEnter(Collision other)
	{
		// Contact with anything other than the assigned target is ignored.
		if (other.gameObject.GetComponent<EnemyEncounterActor>() != null && other.gameObject.GetComponent<EnemyEncounterActor>() == this.target)
		{
			// Destroy takes effect at the end of the frame, so this flag keeps a second contact in
			// the same frame from dealing damage twice.
			if (this.hit)
			{
				return;
			}
			this.hit = true;
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.particlesPrefab);
			gameObject.transform.position = base.transform.position;
			gameObject.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
			UnityEngine.Object.Destroy(gameObject.gameObject, 0.4f);
			this.initiator.PlaySound(this.bubbleImpactSound);
			this.initiator.PerformDamage(false, this.target, 0.075f, -1, false);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private FriendlyEncounterMove initiator;

	private EnemyEncounterActor target;

	[SerializeField]
	private GameObject particlesPrefab;

	private bool bubbleBlast;

	[SerializeField]
	private AudioClip bubbleImpactSound;

	private bool hit;

	[SerializeField]
	private float launchSpeed = 7.5f;
}
