/*
 * A timing bar. On enable, a child line starts at a random x between minX and maxX. Each frame it
 * moves by lineSpeed and bounces off those bounds with a sound. The line's x is then classed into
 * a section that GetSection reports.
 */
using System;
using UnityEngine;

public class MoveBar : MonoBehaviour
{
	private void OnEnable()
	{
		this.movingLine = base.transform.GetChild(0);
		float x = UnityEngine.Random.Range(this.minX, this.maxX);
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			// This flips the serialized speed rather than resetting it, so each enabling keeps or
			// reverses the previous direction at random.
			this.lineSpeed *= -1f;
		}
		this.movingLine.transform.localPosition = new Vector3(x, 0f, 0f);
	}

	private void Update()
	{
		this.UpdateLineMovement();
		this.CheckLineSection();
	}

	protected void UpdateLineMovement()
	{
		this.movingLine.transform.localPosition += Vector3.right * this.lineSpeed * Time.deltaTime;
		// Testing the sign of lineSpeed along with the bound makes the line clamp and reverse once
		// per crossing. Without it, the line would keep flipping while past the edge.
		if (this.movingLine.transform.localPosition.x >= this.maxX && this.lineSpeed > 0f)
		{
			base.GetComponent<AudioSource>().PlayOneShot(this.bounceSnd);
			this.movingLine.transform.localPosition = new Vector3(this.maxX, 0f, 0f);
			this.lineSpeed *= -1f;
			return;
		}
		if (this.movingLine.transform.localPosition.x <= this.minX && this.lineSpeed < 0f)
		{
			base.GetComponent<AudioSource>().PlayOneShot(this.bounceSnd);
			this.movingLine.transform.localPosition = new Vector3(this.minX, 0f, 0f);
			this.lineSpeed *= -1f;
		}
	}

	protected void CheckLineSection()
	{
		float x = this.movingLine.localPosition.x;
		// The zones are symmetric around 0: |x| < 0.025 is PERFECT, |x| < 0.425 is GOOD, and
		// anything else is BAD. For example, x = 0.3 is GOOD and x = -0.5 is BAD.
		if (x < 0.025f && x > -0.025f)
		{
			this.currentSection = MoveBar.Section.PERFECT;
			return;
		}
		if (x < 0.425f && x > -0.425f)
		{
			this.currentSection = MoveBar.Section.GOOD;
			return;
		}
		this.currentSection = MoveBar.Section.BAD;
	}

	public MoveBar.Section GetSection()
	{
		return this.currentSection;
	}

	private MoveBar.Section currentSection;

	private Transform movingLine;

	[SerializeField]
	private float lineSpeed;

	[Header("Move Bar Sounds")]
	[SerializeField]
	private AudioClip bounceSnd;

	[SerializeField]
	private float minX = -1.3f;

	[SerializeField]
	private float maxX = 1.3f;

	public enum Section
	{
		BAD,
		GOOD,
		PERFECT
	}
}
