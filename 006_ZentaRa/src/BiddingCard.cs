/*
 * Holds the layout cell for one card in a bidding hand. It is a UI LayoutElement sized from the
 * bid manager's reference card, and it can be paired with a separate real card object (a
 * PlayCardReal) that is moved and drawn on its own. Setting Card runs InitCard, which clears the
 * pairing, so AssociateCard must come after the card is assigned, as BiddingSuit.LoadRealCards
 * does it. CompactCard is forwarded to the real card only while a pairing exists.
 */
using UnityEngine;
using UnityEngine.UI;
using ZentaRa.Model;

public class BiddingCard : MonoBehaviour
{
	public GameObject associatedCard;

	private GameObject cardGo;

	private RectTransform cardRt;

	private LayoutElement cardLe;

	private Card _card;

	private Position _position;

	private bool _isAssociated;

	#region PROPERTIES

	public Position CardPosition
	{
		get { return _position; }
		set { _position = value; }
	}

	public Card Card
	{
		get { return _card; }
		set {
			_card = value;
			// Assigning a card reruns the whole setup, which includes resetting HasAssociatedCard
			// to false.
			InitCard ();
		}
	}

	public bool HasAssociatedCard
	{
		get { return _isAssociated; }
		private set { _isAssociated = value; }
	}

	private Vector2 Pos
	{
		get { return cardRt.anchoredPosition; }
		set {
			cardRt.anchoredPosition = value;
		}
	}

	#endregion

	public void InitCard()
	{
		name = _card.ToString();

		cardRt = GetComponent<RectTransform>();
		cardLe = GetComponent<LayoutElement> ();

		HasAssociatedCard = false;

		// Min and preferred sizes are both copied from the reference card, so every cell takes the
		// same space in the grid.
		SetLeValues(BidManagerRefs.bidManager.refCard.GetComponent<LayoutElement>().preferredWidth, BidManagerRefs.bidManager.refCard.GetComponent<LayoutElement>().preferredHeight);
		SetSuit(Card.Suit);
		SetValue(Card.Value);
		SetColor();

		// HasAssociatedCard was just reset, so this call forwards nothing.
		CompactCard(true);
	}

	public void SetLeValues(float width, float height)
	{
		cardLe.minWidth = width;
		cardLe.preferredWidth = width;
		cardLe.minHeight = height;
		cardLe.preferredHeight = height;
	}

	public void EnlargeCard(bool _value)
	{
		// Enlarging adds 25% of the preferred size to the current minimum. With preferred and min
		// both at 100, the first true call gives 125 and a second gives 150. A false call restores
		// min to the preferred size.
		cardLe.minWidth = _value ? cardLe.minWidth + (cardLe.preferredWidth * 0.25f) : cardLe.preferredWidth;
		cardLe.minHeight = _value ? cardLe.minHeight + (cardLe.preferredHeight * 0.25f) : cardLe.preferredHeight;
	}

	public Vector3 GetPosition()
	{
		// The world position is flattened to z 0.
		return new Vector3 (transform.position.x, transform.position.y, 0);
	}

	public GameObject GetRealCard()
	{
		// Fetching the real card also activates all of its children, so the caller gets a visible
		// card.
		ShowRealCard(true);

		return associatedCard;
	}

	public void SetSuit(Suit s)
	{
	}

	public void SetValue(int value)
	{
	}

	private void SetColor()
	{
	}

	public void setAlpha(float alpha)
	{
	}

	public void AssociateCard(GameObject _card)
	{
		HasAssociatedCard = true;
		associatedCard = _card;
		gameObject.name = Card.ToString();
	}

	public void CompactCard(bool _value)
	{
		if (HasAssociatedCard)
		{
			associatedCard.GetComponent<PlayCardReal>().CompactCard(_value);
		}
	}

	public void DestroyCard()
	{
		// Detaching first removes the object from its parent's children at once, because Destroy
		// only takes effect at the end of the frame.
		transform.SetParent(null, false);
		Destroy(gameObject);
	}

	public void ShowRealCard(bool _value)
	{
		// Only the children of the real card are toggled, not the real card object itself.
		foreach (Transform component in associatedCard.transform)
		{
			component.gameObject.SetActive(_value);
		}
	}

	private void activateListeners(bool value)
	{
	}

	public void collapseCard(bool _value)
	{
	}

	public void hideSuitImg(bool value)
	{
	}

	public void hideFrontBg(bool value)
	{
	}

	public void hideBackBg(bool value)
	{
	}

	public void flipCard()
	{
	}
}
