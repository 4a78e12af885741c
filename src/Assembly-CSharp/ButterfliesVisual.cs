/*
 * Places the first three children in a triangle butterflyDistance away: one ahead, two behind to
 * either side. The parent then spins about the vertical axis at 25 degrees per second. Each
 * child's world rotation is reset to zero every frame, so the butterflies circle without turning
 * themselves.
 */
using UnityEngine;

public class ButterfliesVisual : MonoBehaviour
{
	private void Start()
	{
		this.transform.GetChild(0).transform.localPosition = new Vector3(0f, 0f, (float)this.butterflyDistance);
		this.transform.GetChild(1).transform.localPosition = new Vector3((float)(-(float)this.butterflyDistance), 0f, (float)(-(float)this.butterflyDistance));
		this.transform.GetChild(2).transform.localPosition = new Vector3((float)this.butterflyDistance, 0f, (float)(-(float)this.butterflyDistance));
	}

	private void Update()
	{
		this.transform.Rotate(Vector3.up * this.spinSpeed * Time.deltaTime);
		foreach (object obj in base.transform)
		{
			((Transform)obj).eulerAngles = Vector3.zero;
		}
	}

	[SerializeField]
	private float butterflyDistance;

	private float spinSpeed = 25f;
}
