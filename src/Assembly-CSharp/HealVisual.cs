/*
 * A floating heal number with particles. The text rises 1.25 units per second while its alpha
 * drops by 0.5 per second. The particles stop after 0.25 seconds. Once the text is invisible, the
 * object waits one more second and then destroys itself. In the final fight, the text and
 * particles are white.
 */
using System;
using UnityEngine;

public class HealVisual : MonoBehaviour
{
	private void Start()
	{
		this.numberText = this.transform.GetChild(0).GetComponent<TextMesh>();
		this.healthParticles = this.transform.GetChild(1).GetComponent<ParticleSystem>();
		if (ThemBattleController.isFinalFight)
		{
			this.numberText.color = Color.white;
			ParticleSystem.MainModule main = this.healthParticles.main;
			main.startColor = new Color(1f, 1f, 1f);
		}
	}

	private void Update()
	{
		this.numberText.transform.Translate(Vector3.up * Time.deltaTime * 1.25f);
		if (this.numberText.color.a > 0f)
		{
			this.numberText.color -= new Color(0f, 0f, 0f, Time.deltaTime * 0.5f);
		}
		else
		{
			this.removing = true;
		}
		if (this.stopTimer > 0f)
		{
			this.stopTimer -= Time.deltaTime;
		}
		else
		{
			this.healthParticles.Stop();
		}
		if (this.removing)
		{
			this.removeTimer -= Time.deltaTime;
			if (this.removeTimer <= 0f)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	public void SetAmount(int amount)
	{
		// The children are looked up here as well because this can be called right after
		// instantiation, before Start has run.
		this.numberText = this.transform.GetChild(0).GetComponent<TextMesh>();
		this.healthParticles = this.transform.GetChild(1).GetComponent<ParticleSystem>();
		this.numberText.text = string.Concat(amount);
	}

	private TextMesh numberText;

	private ParticleSystem healthParticles;

	private bool removing;

	private float stopTimer = 0.25f;

	private float removeTimer = 1f;
}
