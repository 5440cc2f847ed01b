/*
 * Spawns a pooled sprite bid card. InitBircard parents the card, picks a sprite from Resources
 * based on the bid type and the card's content, and scales the card in from zero. While the card
 * is enabled, its tap and long-press gestures both send its number, position and alert flag to the
 * bid info manager. When the card is despawned, it is moved back under the "bidcards" pool.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using DG.Tweening;
using TouchScript.Gestures;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;

public class BidcardLogic : MonoBehaviour
{
	private BidType bidtype;
	public BidType Bidtype
	{
		get { return bidtype; }
		set { bidtype = value; }
	}
	private int cardNumber;
	public int CardNumber
	{
		get { return cardNumber; }
		private set { cardNumber = value; }
	}
	private Position cardPosition;
	public Position CardPosition
	{
		get { return cardPosition; }
		private set { cardPosition = value; }
	}
	private ZentaRa.Bidding.ExtendedModel.BidCard bidcard;
	public ZentaRa.Bidding.ExtendedModel.BidCard Bidcard
	{
		get { return bidcard; }
		private set { bidcard = value; }
	}
	/// <summary>
	/// Alerted is passed by ref to checkBidInfo, so the bid info manager can read it and change it.
	/// InitBircard sets it true only for BidType.alerted.
	/// </summary>
	private bool Alerted;
	public GameObject alertGO;
	private SpriteRenderer bidcardSR;

	public void InitBircard(Transform _parent, int _cardNumber, ZentaRa.Bidding.ExtendedModel.BidCard _bidcard, BidType _bidtype, Position _position)
	{
		transform.SetParent(_parent, false);
		// Starting at zero scale lets the DOScale at the end of InitBircard grow the card to full
		// size with an OutBack overshoot.
		transform.localScale = Vector3.zero;
		transform.localPosition = Vector3.zero;

		Bidcard = _bidcard;
		Bidtype = _bidtype;
		if (Bidtype == BidType.alerted)
		{
			Alerted = true;
		}
		else
		{
			Alerted = false;
		}
	    bidcardSR = GetComponent<SpriteRenderer>();
		alertGO.SetActive(false);

		// Only normal and alerted cards set CardNumber and CardPosition. Stop and alert cards keep
		// the values from their previous use, and taps still send those values.
		switch (Bidtype)
		{
			case BidType.stop:
				name = "stop";
				bidcardSR.sprite = Resources.Load<Sprite>("Sprites/Common/BidCards/stopBiddingBidBidCard");
				break;

			case BidType.alert:
				name = "alert";
				bidcardSR.sprite = Resources.Load<Sprite>("Sprites/Common/BidCards/alertBiddingBidBidCard");
				break;

			case BidType.normal:
			case BidType.alerted:
				if (!_bidcard.IsSpecial)
				{
					// The name is the value followed by the suit, so a bid of 3 in a suit named X
					// is named "3X".
					name = _bidcard.Value.ToString() + _bidcard.BidSuit.ToString();
					bidcardSR.sprite = Resources.Load<Sprite>("Sprites/Common/BidCards/" + bidcard.ToString() + "BiddingBidBidCard");
				}
				else
				{
					name = _bidcard.Special.ToString();
					bidcardSR.sprite = Resources.Load<Sprite>("Sprites/Common/BidCards/" + name + "BiddingBidBidCard");
				}
				CardNumber = _cardNumber;
				CardPosition = _position;
				break;
		}
		transform.DOScale(Vector3.one, .5f).SetEase(Ease.OutBack);
	}

	void OnEnable()
	{
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps a reused pooled card from
        // adding the same handler twice.
        GetComponent<TapGesture>().Tapped += tappedHandler;
		GetComponent<LongPressGesture>().LongPressed += longpressedHandler;
	}

	void OnDisable()
	{
        GetComponent<TapGesture>().Tapped -= tappedHandler;
		GetComponent<LongPressGesture>().LongPressed -= longpressedHandler;
	}

	private void OnSpawned(PathologicalGames.SpawnPool pool)
	{
	}

	private void OnDespawned(PathologicalGames.SpawnPool pool)
	{
		// Parenting the card back under the pool's own transform takes it out of the layout it was
		// shown in.
		transform.SetParent(PathologicalGames.PoolManager.Pools["bidcards"].transform, false);
	}

	private void tappedHandler(object sender, System.EventArgs e)
	{
		BidManagerRefs.bidInfoManager.checkBidInfo(CardNumber, CardPosition, ref Alerted);
	}

	private void longpressedHandler(object sender, System.EventArgs e)
	{
		// A long press does exactly what a tap does.
		BidManagerRefs.bidInfoManager.checkBidInfo(CardNumber, CardPosition, ref Alerted);
	}

	public bool checkStop()
	{
		if (Bidtype == BidType.stop)
		{
			return true;
		}
		return false;
	}

	public void activateAlert()
	{
		// The marker tweens to 0.4 scale with an OutBack overshoot as it is activated.
		alertGO.transform.DOScale(new Vector3 (0.4f, 0.4f, 0.4f), .5f).SetEase(Ease.OutBack);
		alertGO.SetActive (true);
	}
}
