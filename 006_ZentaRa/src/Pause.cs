/*
 * Callers yield on Paused(), which waits through fixed updates while the shared static _paused is
 * set, then ends after the frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Pause : MonoBehaviour
{
	const string tracePrefix = "[PAUSE] - ";
	public static bool _paused = false;
	
	void Awake()
	{
		_paused = false;
	}
	
	public Coroutine Paused()
	{
		return StartCoroutine(PauseRoutine());
	}
	
	public IEnumerator PauseRoutine()
	{
		while (_paused)
		{
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForEndOfFrame();
	}
}
