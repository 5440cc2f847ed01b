/*
 * Shows this object's UI Image while another collider is inside its trigger, hides it on exit, and
 * logs each crossing.
 */
using UnityEngine;
using TouchScript.Gestures;
using ZentaRa;
using Debug = ZentaRa.Debug;

public class BidInfoRangeOverflowBehaviour : MonoBehaviour 
{
	
	void Start () {}
	
	void Update () {}

	void OnTriggerEnter(Collider col)
	{
		Debug.Log("entro en limite");
		this.GetComponent<UnityEngine.UI.Image>().enabled = true;
	}

	void OnTriggerExit(Collider col)
	{
		Debug.Log("salgo de limite");
		this.GetComponent<UnityEngine.UI.Image>().enabled = false;
	}



}
