/*
 * Each SummonIndicator call instantiates another indicator prefab as a child of this object. The
 * new indicator is placed at indicatorPos in local space.
 */
using System;
using UnityEngine;

public class IndicatorSpawner : MonoBehaviour
{
	private void SummonIndicator()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.indicatorPrefab, base.transform);
		gameObject.transform.localPosition = this.indicatorPos;
	}

	[SerializeField]
	private GameObject indicatorPrefab;

	[SerializeField]
	private Vector3 indicatorPos;
}
