/*
 * A bid card button. On the human's turn, a long press asks the bid info manager about the bid
 * named by this object and shares a helpUsed flag that ResetHelp clears. Entering the audioCard
 * trigger plays a sound.
 */
using UnityEngine;
using TouchScript.Gestures;
using ZentaRa;
using ZentaRa.Model;
using FenroTor.Sound;


public class BidcardBtnBehaviour : MonoBehaviour 
{
	private BiddingLogic manager;
	private bool helpUsed;

	void Start()
	{
		manager = GameObject.Find("SceneManager").GetComponent<BiddingLogic>();
		helpUsed = false;
	}

	private void OnEnable()
	{
		GetComponent<TapGesture>().Tapped += tappedHandler;
		GetComponent<LongPressGesture>().LongPressed += longpressedHandler;
	}

	private void OnDisable()
	{
		GetComponent<TapGesture>().Tapped -= tappedHandler;
		GetComponent<LongPressGesture>().LongPressed -= longpressedHandler;
	}

	private void tappedHandler(object sender, System.EventArgs e){
		if (manager.isHumanTurn) {
		}
	}

	public void ResetHelp()
	{
		helpUsed = false;
	}

	private void longpressedHandler(object sender, System.EventArgs e)
	{
		if (manager.isHumanTurn) {
			// Substring(3) drops the first three characters of the object name, so a name shorter
			// than three characters throws.
			BidManagerRefs.bidInfoManager.checkBidInfo (this.name.Substring(3), ref helpUsed);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		switch (col.name)
		{
		case "audioCard":
			SoundManager.Instance.PlaySound (Sound.CounterPass);
			break;
		}
	}
}
