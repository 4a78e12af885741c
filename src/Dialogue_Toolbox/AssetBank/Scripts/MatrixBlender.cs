/*
 * Animates a camera's projection matrix toward a target, one coroutine step per frame, until every
 * entry matches, then snaps to the target. BlendToMatrix stops any running blend first. The
 * complete flag is static, so every instance shares it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class MatrixBlender : MonoBehaviour
{
	static bool complete = false;
	
	public static Matrix4x4 MatrixLerp(ref Matrix4x4 ret, Matrix4x4 to, float time)
	{
		complete = true;
		for (int i = 0; i < 16; i++)
		{
			if (ret[i] != to[i])
			{
				complete = false;
			}
			// Each entry moves time × deltaTime of its remaining gap, so time 0.5 at 0.02 s per
			// frame moves it 1%.
			ret[i] = Mathf.Lerp(ret[i], to[i], time * Time.deltaTime);
		}
		return ret;
	}
	
	IEnumerator LerpFromTo(Matrix4x4 src, Matrix4x4 dest, float duration)
	{
		float startTime = Time.time;
		Matrix4x4 ret = new Matrix4x4();
		for (int i = 0; i < 16; i++)
		{
			ret[i] = src[i];
		}
		while (!complete)
		{
			gameObject.GetComponent<Camera>().projectionMatrix = MatrixLerp(ref ret, dest, duration);
			yield return 1;
		}
		GetComponent<Camera>().projectionMatrix = dest;
	}
	
	public Coroutine BlendToMatrix(Matrix4x4 targetMatrix, float duration)
	{	
		StopAllCoroutines();
		complete = false;
		return StartCoroutine(LerpFromTo(GetComponent<Camera>().projectionMatrix, targetMatrix, duration));
	}
	
}
