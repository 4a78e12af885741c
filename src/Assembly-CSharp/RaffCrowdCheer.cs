/*
 * On Awake, registers itself as the static crowd and hides its own object. Cheer sets the "cheer"
 * trigger on each child's Animator.
 */
using UnityEngine;

public class RaffCrowdCheer : MonoBehaviour
{
	private void Awake()
	{
		RaffCrowdCheer.cheerCrowd = this;
		base.gameObject.SetActive(false);
	}

	public static void Cheer()
	{
		foreach (object obj in RaffCrowdCheer.cheerCrowd.transform)
		{
			((Transform)obj).GetComponent<Animator>().SetTrigger("cheer");
		}
	}

	public static RaffCrowdCheer cheerCrowd;
}
