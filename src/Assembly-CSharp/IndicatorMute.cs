/*
 * On Awake, disables this object's AudioSource during the final fight or when general volume is
 * zero.
 */
using UnityEngine;

public class IndicatorMute : MonoBehaviour
{
	private void Awake()
	{
		if (ThemBattleController.isFinalFight || SoundVolumeManager.GENERAL_VOLUME == 0f)
		{
			base.GetComponent<AudioSource>().enabled = false;
		}
	}
}
