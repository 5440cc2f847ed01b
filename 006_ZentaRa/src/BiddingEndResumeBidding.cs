/*
 * Tapping this object calls EndResumeBidding on the BiddingLogic found on the SceneManager object
 * at Start. The tap handler is attached only while the component is enabled.
 */
using UnityEngine;
using TouchScript.Gestures;

public class BiddingEndResumeBidding : MonoBehaviour
{

	private BiddingLogic manager;

	void Start () 
	{
		manager = GameObject.Find("SceneManager").GetComponent<BiddingLogic>();
	}

	private void OnEnable()
	{
		GetComponent<TapGesture>().Tapped += tappedHandler;
	}
	
	private void OnDisable()
	{
		GetComponent<TapGesture>().Tapped -= tappedHandler;
	}

	private void tappedHandler(object sender, System.EventArgs e){
		manager.EndResumeBidding();
	}

}
