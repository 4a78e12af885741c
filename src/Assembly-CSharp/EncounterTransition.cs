/*
 * Forwards calls to the current encounter: setting it up, ending it, and playing the encounter
 * sound through the encounter's own AudioSource. Start makes sure this object has an AudioSource
 * and sets its volume to the UI volume.
 */
using UnityEngine;

public class EncounterTransition : MonoBehaviour
{
	private void Start()
	{
		if (base.GetComponent<AudioSource>() == null)
		{
			base.gameObject.AddComponent<AudioSource>();
		}
		base.GetComponent<AudioSource>().volume = SoundVolumeManager.UIVolume;
	}

	public void ForceSetupEncounter()
	{
		EncounterController.currentEncounter.SetupEncounter();
	}

	private void PlayEncounterSound()
	{
		EncounterController.currentEncounter.GetComponent<AudioSource>().PlayOneShot(this.encounterSound);
	}

	public void ForceEndEncounter()
	{
		EncounterController.currentEncounter.EndEncounter(true, false);
	}

	[SerializeField]
	private AudioClip encounterSound;
}
