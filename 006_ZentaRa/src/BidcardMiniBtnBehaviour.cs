/*
 * Attaches a handler to this object's TapGesture while the component is enabled and detaches it
 * when disabled.
 */
using UnityEngine;
using TouchScript.Gestures;

public class BidcardMiniBtnBehaviour : MonoBehaviour
{

	private void OnEnable()
	{
		GetComponent<TapGesture>().Tapped += tappedHandler;
	}
	
	private void OnDisable()
	{
		GetComponent<TapGesture>().Tapped -= tappedHandler;
	}

	private void tappedHandler(object sender, System.EventArgs e){

	}

}
