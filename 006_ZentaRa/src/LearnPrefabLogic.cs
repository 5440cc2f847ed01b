/*
 * Base component whose virtual Init and ClosePrefab do nothing unless overridden.
 */
using UnityEngine;
using DG.Tweening;
using ZentaRa;
using ZentaRa.Model;

public class LearnPrefabLogic : MonoBehaviour {

	public virtual void Init()
	{
		
	}

	public virtual void ClosePrefab()
	{
		
	}

}
