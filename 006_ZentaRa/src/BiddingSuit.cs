/*
 * Manages one suit row of a player's bidding hand. The row is a grid whose child BiddingCard
 * placeholders mark the cells, and separate real card objects are moved to those cells' world
 * positions. InitSuit must run first, since it creates the cards list and finds the grid.
 * SetEmptyCards then keeps as many existing child placeholders as the suit has cards and destroys
 * the rest, and LoadRealCards makes one real card per hand card and pairs it with the first free
 * placeholder. AwakeSuit and PlaceCards slide the real cards onto their cells, and DeleteCard
 * shrinks the grid or hides the suit once it is empty.
 */
using DG.Tweening;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ZentaRa.Model;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BiddingSuit : MonoBehaviour
{
	private Suit suit;

	public Suit Suit {
		get { return suit; }
	}

	private SuitDirection direction;

	private Position position;

	private List<BiddingCard> cards;

	public List<BiddingCard> Cards {
		get{ return cards; }
	}

	private bool empty;

	private bool _expanded;

	public bool Expanded {
		get { return _expanded; }
		set { _expanded = value; }
	}

	private GameObject suitGo;

	public GameObject SuitGo {
		get { return suitGo; }
	}

	public RectTransform suitRt;

	private HorizontalLayoutGroup suitHlg;

	private Button suitBtn;

	private GameObject refCard;

	public GridLayoutGroup suitGlg;

	private GameObject newOldRefCard;

	public void InitSuit(Suit s, SuitDirection _direction, Position _playerPos)
	{
		suit = s;

		direction = _direction;

		position = _playerPos;

		empty = false;

		Expanded = false;

		cards = new List<BiddingCard>();

		suitGo = gameObject;
		gameObject.name = s.ToString();

		suitBtn = GetComponent<Button>();
		if (suitBtn)
		{
			suitBtn.interactable = false;
		}

		if (GetComponent<GridLayoutGroup>() != null)
		{
			suitGlg = GetComponent<GridLayoutGroup>();

			// The grid is configured only when the GridLayoutGroup component exists. Otherwise
			// suitGlg keeps whatever was assigned in the inspector.
			SetGridConfig(_playerPos);
		}
	}

	private void SetGridConfig(Position _playerPos)
	{
		// A fixed column count, later set to the number of cards, puts the suit in a single row.
		// For W the row is aligned upper right so it sits against the right edge.
		suitGlg.constraint = GridLayoutGroup.Constraint.FixedColumnCount;

		if (_playerPos == Position.W)
		{
			suitGlg.childAlignment = TextAnchor.UpperRight;
		}
	}

    private void UpdateGrid(Suit _suit)
    {
        // The column count is the number of placeholders still holding a card of the given suit.
        int cardsWithSuit = cards.Count(x => x.Card.Suit == _suit);
        suitGlg.constraintCount = cardsWithSuit;
    }

	public IEnumerator PlaceCards(Suit _suit, float _interval)
	{
		int iterator = 0;

        // Positions are indexed by child order while the loop walks Cards. The two line up while
        // Cards holds the children in sibling order, which is how SetEmptyCards builds it.
        Vector3[] cardsPositions = GetPositions(); 
		foreach (BiddingCard card in Cards)
		{
			card.GetRealCard().GetComponent<PlayCardReal>().MoveToPosition(cardsPositions[iterator]);
			// With an interval of 0, all the moves start in the same frame.
			if (_interval != 0)
            {
				yield return new WaitForSeconds(_interval);
            }
			iterator++;
		}

	}

	public void SetEmptyCards(List<Card> _hand, Position _position)
	{
		int iterator = 0;

		int suitCards = _hand.Count(x => x.Suit == suit);

		List<GameObject> cardsToDelete = new List<GameObject>();

		foreach (Transform tr in suitGo.transform)
		{
			// The first suitCards children are kept, in sibling order. For example, with 13
			// prepared children and 4 cards of this suit, 4 are kept and 9 are destroyed.
			if (iterator < suitCards)
			{
				cards.Add(tr.GetComponent<BiddingCard>());
			}
			else
			{
				cardsToDelete.Add(tr.gameObject);
			}
			iterator++;
		}

		// Deletion waits until after the loop, because detaching children while enumerating the
		// transform would change what the enumeration visits.
		foreach (GameObject go in cardsToDelete) 
		{
			// Detaching first stops the grid from laying out the doomed cells before Destroy takes
			// effect.
			go.transform.SetParent (null, false);
			Destroy (go.gameObject);
		}

		// East and West cap the row at 5 columns, so 7 cards wrap into rows of 5 and 2. North and
		// South keep all the cards in one row.
		if (_position == Position.E || _position == Position.W)
		{
			if (suitCards > 5)
			{
				suitGlg.constraintCount = 5;
			}
			else
			{
				suitGlg.constraintCount = suitCards;
			}
		
		}
		else
		{
			suitGlg.constraintCount = suitCards;
		}
        
        cardsToDelete = null;
	}

	public void LoadRealCards(List<Card> _hand, Position _position)
	{
		GameObject obj;

		List<Card> _suit = _hand.FindAll(x => x.Suit == suit);

		foreach (Card card in _suit)
		{
			// Each real card goes under the "Cards" child of the object named "S", keeping its
			// world position, whichever player owns this suit.
			obj = Instantiate(BidManagerRefs.bidManager.newOldRefCard, Vector3.zero, new Quaternion ()) as GameObject;
			obj.transform.SetParent (GameObject.Find ("S").transform.Find("Cards"), true);
			obj.GetComponent<PlayCardReal> ().Card = card;

			foreach (BiddingCard c in Cards) 
			{
				// Hand cards are paired with placeholders in order, each with the first
				// placeholder that has no real card yet.
				if (!c.HasAssociatedCard) 
				{
					c.Card = card;
					c.AssociateCard (obj);
					// GetPosition matches by card text, so it finds the placeholder just assigned
					// and the real card starts on its cell.
					c.associatedCard.transform.position = GetPosition (card);
					c.associatedCard.transform.localScale = BidManagerRefs.bidManager.cardSizeSmall;
					break;
				}
			}
		}
	}

	public Vector3 GetPosition(Card _card)
	{
		Vector3 cardPos = Vector3.zero;
		// Forcing a canvas update makes the layout group place newly added or removed cells before
		// their positions are read.
		Canvas.ForceUpdateCanvases();
		// Cards are matched by ToString, so two Card objects with the same text count as the same
		// card.
		return cards.Find(x => x.Card.ToString() == _card.ToString()).GetPosition();
        
    }

	public Vector3[] GetPositions()
	{
		Vector3[] positions = new Vector3[transform.childCount];
		Canvas.ForceUpdateCanvases();
        for (int i = 0; i < transform.childCount; i++)
        {
            positions[i] = new Vector3(transform.GetChild(i).position.x, transform.GetChild(i).position.y, 0f);
        }
		return positions;
	}

	public void setSuitOwner(PlayPlayer player)
	{

	}

	public void setCards(List<Card> hand)
	{
		foreach (var card in hand)
		{
			setCard(card);
		}
	}

	public void setCard(Card c)
	{
		var card = Instantiate(refCard);
		card.transform.SetParent(suitGo.transform, false);
		card.transform.localPosition = Vector3.zero;
		card.GetComponent<BiddingCard>().Card = c;
		card.GetComponent<BiddingCard>().SetLeValues(BidManagerRefs.bidManager.refCard.GetComponent<LayoutElement>().preferredWidth, 
													BidManagerRefs.bidManager.refCard.GetComponent<LayoutElement>().preferredHeight);
		cards.Add(card.GetComponent<BiddingCard>());
	}

	public void DeleteCard(Card _card)
	{
		// If no card matches, Find returns null and Remove changes nothing.
		cards.Remove(cards.Find(x => x.Card.ToString() == _card.ToString()));

		if (EmptySuit())
			gameObject.SetActive(false);
        else
            UpdateGrid(_card.Suit);
        
	}

    public bool HasCard(Card _card)
    {
        return cards.Any(x => x.Card.ToString() == _card.ToString());
    }

	public void AwakeWrapper()
	{
		StartCoroutine(AwakeSuit());
	}

	public IEnumerator AwakeSuit()
	{
		var duration = .5f;
		Vector2 offPosition = Vector2.zero;

		var worldAnchors = BidManagerRefs.bidManager.CalculateWorldSize();

		// North cards start 10% of the world height above their cells and South cards 10% below,
		// then slide onto the cells. East and West cards start on their cells.
		switch (position)
		{
		case Position.N:
			offPosition += new Vector2(0, worldAnchors.y * 0.1f);
			break;
		case Position.S:
			offPosition -= new Vector2(0, worldAnchors.y * 0.1f);
			break;
		}

		foreach (var card in cards)
		{
            card.GetRealCard().transform.position += (Vector3)offPosition;
            
            // Only the first card in sibling order keeps its suit shown, so overlapping cards show
            // the suit once.
            if(card.transform.GetSiblingIndex() != 0)
			    card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
            
            card.GetRealCard().transform.DOMove(card.GetPosition(), FenroTor.Values.Timing.placeCardInHand).OnStart(()=>
            {
                SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.PlayCard);
            });
			// The wait makes the cards land one after another, each move playing the card sound as
			// it starts.
			yield return new WaitForSeconds(FenroTor.Values.Timing.placeCardInHandDelay);
		}

		yield return null;
	}

	public void CompactSuit(bool _value)
	{
		// cambia el espaciado entre cartas en todo el suit, independiente de los tamaños de las cartas

		if (!EmptySuit())
			suitGlg.spacing = _value ? new Vector2(-(BidManagerRefs.bidManager.OriginalCellSize.x * 0.45f), BidManagerRefs.bidManager.OriginalCellSize.y * 0.10f) :
				new Vector2(BidManagerRefs.bidManager.OriginalCellSize.x, BidManagerRefs.bidManager.OriginalCellSize.y);
	}

	public void changeDirection()
	{
		if (direction == SuitDirection.Vertical)
		{
			suitGo.GetComponent<VerticalLayoutGroup>().enabled = true;
			suitGo.GetComponent<VerticalLayoutGroup>().spacing = -30;
			suitHlg.enabled = false;
		}
	}

	public void ActivateSuitBtn(bool _value)
	{
		suitBtn.interactable = _value;
	}

	public void ActivateCardsBtn(bool _value)
	{

	}

	public void EnlargeCards(bool _value) {
		// Both cell sizes come from the play manager.
		suitGlg.cellSize = _value ? PlayManagerRefs.playManager.ExpandedCellSize : PlayManagerRefs.playManager.OriginalCellSize;
	}

	public int NumCards()
	{
		return cards.Count;
	}

	public bool EmptySuit()
	{
		if (NumCards() == 0)
		{
			// The result is returned and also stored in empty.
			return empty = true;
		}
		return empty = false;
	}
}
