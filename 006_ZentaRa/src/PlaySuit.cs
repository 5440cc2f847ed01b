/*
 * Manages one suit of a player's hand on the play table. The suit is a grid of placeholder
 * PlayCard children laid out by a GridLayoutGroup, and each placeholder is bound to a pooled
 * PlayCardReal object that moves to the placeholder's on-screen position. The placeholder list
 * must be filled (SetEmptyCards or setCards) before LoadRealCards binds real cards, and real cards
 * must be bound before AwakeSuit or PlaceCards can tween them. For the W and E seats, the row
 * width comes from the screen gap between the suit and the table edge, and longer suits are
 * arranged into blank-padded, two-row or three-row layouts. ExpandSuit and CollapseSuit reparent
 * the suit and switch spacing, cell size and button state between an overlapped view and a spread,
 * clickable one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ZentaRa;
using PathologicalGames;
using DG.Tweening;
using FenroTor.Sound;
using FenroTor.Values;

public class PlaySuit : MonoBehaviour
{
	const string tracePrefix = "[PLAY SUIT] - ";
	#region Private Members

	private Suit suit;
	private SuitDirection direction;
	private Position position;
	public PlayPlayer suitOwner;
	/// <summary>
	/// Placeholder cards in the order they were added. Blank filler children are never in this
	/// list, so list indexes and sibling indexes can differ once fillers exist.
	/// </summary>
	private List<PlayCard> cards;
	/// <summary>
	/// Refreshed as a side effect of every EmptySuit call.
	/// </summary>
	private bool empty;
	private bool _expanded;

	private GameObject suitGo;
	public RectTransform suitRt;
	private HorizontalLayoutGroup suitHlg;
	private Button suitBtn;
	private GameObject refCard;
	public GridLayoutGroup suitGlg;
    private GameObject newOldRefCard;

    // Max cards in a row for the W & E positions.
    public int maxCardsInRowWE;

    private bool hasBeenOrderer;

    // Layout the suit uses for its cards
    public SuitLayout suitLayout;

	#endregion

	#region Public Methods

	public Suit Suit
	{
		get { return suit; }
	}

	public List<PlayCard> Cards
	{
		get { return cards; }
	}

	public bool Expanded
	{
		get
		{
			return _expanded;
		}
		set
		{
			_expanded = value;
		}
	}

	public GameObject SuitGo
	{
		get { return suitGo; }
	}

	/// <summary>
	/// Resets the suit for a seat. It clears the placeholder list and the owner, makes the suit
	/// button non-clickable and, when a GridLayoutGroup is present, switches the grid to a fixed
	/// column count that later steps fill in.
	/// </summary>
	public void InitSuit(Suit s, SuitDirection _direction, Position _playerPos)
	{
		suit = s;
		direction = _direction;
		empty = false;
		Expanded = false;
		cards = new List<PlayCard>();
		position = _playerPos;
		suitGo = gameObject;
		gameObject.name = s.ToString();
		suitOwner = null;
		suitBtn = GetComponent<Button>();

		if (suitBtn)
			suitBtn.interactable = false;
		
		if (GetComponent<GridLayoutGroup>())
		{
			suitGlg = GetComponent<GridLayoutGroup>();
			SetGridConfig(_playerPos);
		}
	}

	private void SetGridConfig(Position _playerPos)
	{
		// Only the kind of constraint is set here; the column count itself comes from
		// SetEmptyCards, UpdateGrid or CheckSuitLength.
		suitGlg.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
    }

    /// <summary>
    /// Recomputes the grid after the card count changes. By default it is one row holding every
    /// card of _suit; a W or E dummy instead gets rows capped at maxCardsInRowWE.
    /// </summary>
    public void UpdateGrid (Suit _suit)
    {
        int numCards = cards.Count(x => x.Card.Suit == _suit);
        suitGlg.constraintCount = numCards;
    
        if(position == Position.W || position == Position.E)
        {
            // Only the dummy's W/E suit is re-laid out; other W/E suits keep the one-row count set
            // above.
            if(position == PlayManagerRefs.playManager.Dummy)
            {
                
                suitGlg.constraintCount = maxCardsInRowWE;
                ZentaRa.Debug.Log("max cards in row WE!!!: " + maxCardsInRowWE);

                // The suit still overflows one row. Old fillers are removed before ForceCardsOrder
                // inserts a fresh set, so fillers never pile up.
                if (NumCards() > maxCardsInRowWE)
                {
                    DeleteBlankCards();
                    ForceCardsOrder();
                }
                else if (NumCards() == maxCardsInRowWE)
                {
                    DeleteBlankCards();
                    CompactSuit(true);
                    suitLayout = SuitLayout.Simple;
                }
            }
        }
        
    }

    // Each card will ease in to their corresponding positions inside the suit
    public IEnumerator PlaceCards(Suit _suit, float _interval)
    {
        ZentaRa.Debug.Log(_suit.ToString() + " placing cards FROM SUIT");
        // Positions are indexed by sibling index, so filler children take slots too, and each card
        // goes to the slot its placeholder actually occupies.
        Vector3[] cardsPositions = GetPositions();

        foreach (var card in Cards)
        {
            ZentaRa.Debug.Log("card " + card.name.ToString() + " postition at " + card.transform.GetSiblingIndex() + " is: " + cardsPositions[card.transform.GetSiblingIndex()]);
            card.GetRealCard().GetComponent<PlayCardReal>().MoveToPosition(cardsPositions[card.transform.GetSiblingIndex()]);

            // A zero interval moves every card in the same frame.
            if (_interval != 0)
                yield return new WaitForSeconds(_interval);
        }
    }

    /// <summary>
    /// Trims the suit's pre-built placeholder children to the number of hand cards of this suit.
    /// The first numCards children are kept in order and registered in cards, the rest are
    /// destroyed, and then the grid width is set for the seat.
    /// </summary>
    public void SetEmptyCards(List<Card> _hand, Position _position)
    {
        var iterator = 0;
        var numCards = _hand.Count(x => x.Suit == suit);

        var garbageCollector = new List<GameObject>();

        foreach (Transform child in suitGo.transform)
        {
            if (iterator < numCards)
                cards.Add(child.GetComponent<PlayCard>());
            else
                garbageCollector.Add(child.gameObject);

            iterator++;
        }

        foreach (var go in garbageCollector)
        {
            // Detaching first takes the child out of the layout at once, since Destroy only
            // removes the object at the end of the frame.
            go.transform.SetParent(null, false);
            Destroy(go.gameObject);
        }
        
        // suit configuration for W and E players after being initialized
        if (_position == Position.W || _position == Position.E)
        {
            // One slot less than the measured fit is used as the row width. For example, a fit of
            // 6 gives rows of 5, and a 7-card suit then goes to ForceCardsOrder.
            maxCardsInRowWE = CheckSuitLengthWE(_position) - 1;

            suitGlg.constraintCount = maxCardsInRowWE;

            if (NumCards() > maxCardsInRowWE)
            {
                ForceCardsOrder();
            }  
            else
            {
                suitLayout = SuitLayout.Simple;
            }
        }
        else
        {
            // N and S suits lay all their cards in a single row.
            suitGlg.constraintCount = numCards;
        }

        garbageCollector = null;
    }

    // Can only be deleted when they exist. Check them out by the name tag. (for now, is only for W & E)
    private void DeleteBlankCards ()
    {
        // Matches are collected first and detached afterwards, so the hierarchy does not change
        // while the children are being iterated. Fillers are recognised only by the name
        // ForceCardsOrder gives them.
        var garbageCollector = new List<Transform>();
        foreach (Transform child in transform)
        {
            if (child.name == "blankCard")
            {
                garbageCollector.Add(child);
            }
        }

        foreach (var go in garbageCollector)
        {
            ZentaRa.Debug.Log(go.name + " is gonna be deleted!");
            go.SetParent(null);
            Destroy(go.gameObject);
        }

        garbageCollector = null;
    }

    // Rebuilds the whole layout for W & E players.
    private void ForceCardsOrder ()
    {
        // numRowsNeeded counts rows at maxCardsInRowWE cards per row; numRowsIdeal counts rows at
        // one card fewer per row.
        var numRowsNeeded = 0f;
        try
        {
            numRowsNeeded = (float)NumCards() / maxCardsInRowWE;
        }
        catch (Exception e)
        {
            ZentaRa.Debug.Log("[PLAY SUIT] - Error calculating numRowsNeeded. " + e);
        }

        var numRowsIdeal = 0f;

        try
        {
            numRowsIdeal = (float)NumCards() / (maxCardsInRowWE - 1);
        }
        catch (Exception e)
        {
            ZentaRa.Debug.Log("[PLAY SUIT] - Error calculating numRowsIdeal. " + e);
        }

        bool hasBlankCards = false;
        int normalCardCount = 0;
        int blankCardCount = 0;

        // BlankCards splits the suit into two rows with the larger half on top. For example, with
        // max 5 and 7 cards, ideal is 7/4 = 1.75, so 4 cards go on the first row and 3 on the
        // second.
        if (numRowsIdeal <= 2)
        {
            suitLayout = SuitLayout.BlankCards;
            hasBlankCards = true;
            normalCardCount = (int)System.Math.Ceiling((double)NumCards() / 2);
            blankCardCount = NumCards() - normalCardCount;
        }

        else if (numRowsNeeded <= 2)
        {
            // The grid simply wraps after maxCardsInRowWE cards. For example, with max 5 and 9
            // cards, ideal is 2.25 but needed is 1.8, so two full-width rows are enough.
            suitLayout = SuitLayout.TwoRows;
            normalCardCount = maxCardsInRowWE;
            blankCardCount = NumCards() - normalCardCount;
        }

        else
        {
            // For example, max 5 and 12 cards give numRowsNeeded 2.4.
            suitLayout = SuitLayout.ThreeRows;
            normalCardCount = maxCardsInRowWE;
            blankCardCount = NumCards() - normalCardCount;
        }

        if (hasBlankCards)
        {
            GameObject go = null;
            if (position == Position.E || position == Position.W)
            {
                // Pads the end of the first row: fillers take sibling indexes normalCardCount
                // through maxCardsInRowWE - 1.
                for (int j = normalCardCount; j < maxCardsInRowWE; j++)
                {
                    // Fillers are clones of the first child, so they share its cell look, but they
                    // are never added to cards.
                    go = Instantiate(transform.GetChild(0).gameObject) as GameObject;
                    go.transform.SetParent(transform, false);
                    go.name = "blankCard";
                    go.transform.SetSiblingIndex(j);
                }

                // Pads the start of the second row with maxCardsInRowWE - blankCardCount fillers,
                // pushing the remaining cards to its end. With max 5 and 7 cards, the rows become
                // c c c c B and B B c c c.
                for (int i2 = 0; i2 < maxCardsInRowWE - blankCardCount; i2++)
                {
                    go = Instantiate(transform.GetChild(0).gameObject) as GameObject;
                    go.transform.SetParent(transform, false);
                    go.name = "blankCard";
                    go.transform.SetSiblingIndex(maxCardsInRowWE + i2);
                }
            }
        }     
    }

    // Only check sizes on table for W & E players. It sets up the amount of cards that can be displayed inside the suit.
    private int CheckSuitLengthWE(Position _position)
    {
        // Measures, in cardsCamera screen pixels, the horizontal gap between the suit container's
        // outer edge and the same edge of the table holder, then counts how many overlapped cards
        // fit in it.
        Vector3[] tableLength = new Vector3[4];
        transform.parent.GetComponent<RectTransform>().GetWorldCorners(tableLength);

        Vector3[] tableLimits = new Vector3[4];
        PlayManagerRefs.tableManager.tableHolder.transform.FindChild("tableHolder").GetComponent<RectTransform>().GetWorldCorners(tableLimits);

        Vector2 Le_point;
        Vector2 Le_bord;

        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so E compares the
        // right edges (index 3) and W the left edges (index 0). Only x is used.
        if (_position == Position.E)
        {
            Le_point.x = tableLength[3].x;
            Le_point.y = 0;

            Le_bord.x = tableLimits[3].x;
            Le_bord.y = 0;
        }
        else if (_position == Position.W)
        {
            Le_point.x = tableLength[0].x;
            Le_point.y = 0;

            Le_bord.x = tableLimits[0].x;
            Le_bord.y = 0;
        }
        else
        {
            // Any other seat measures a zero gap, so the loop never runs and 0 is returned.
            Le_point.x = 0;
            Le_point.y = 0;

            Le_bord.x = 0;
            Le_bord.y = 0;
        }

        var cVPoint = PlayManagerRefs.scoreManager.cardsCamera.WorldToScreenPoint(Le_point);
        var cVPointNonWasted = Math.Abs(cVPoint.x);

        var cVBord = PlayManagerRefs.scoreManager.cardsCamera.WorldToScreenPoint(Le_bord);

        var cVPointEnd = Math.Abs(cVPointNonWasted - Math.Abs(cVBord.x));

        float cardLength = 0;
        int numCards = 0;

        // Counts how many overlapping cards fit between the suit edge and the table edge.
        while (cardLength < cVPointEnd)
        {
            numCards++;
            // Each card adds 55% of the original cell width, matching the 45% overlap that
            // CompactSuit gives compacted cards.
            cardLength = (float)(numCards * PlayManagerRefs.playManager.OriginalCellSize.x) - (float)(numCards * PlayManagerRefs.playManager.OriginalCellSize.x * 0.45f);
        }

        var cardCounter = 0;
        cardCounter = numCards;

        //verify and dismiss a card at the end when is needed.
        if (cardLength > cVPointEnd)
        {
            cardCounter--;
        }

        return cardCounter;
    }

    /// <summary>
    /// Spawns one pooled real card per hand card of this suit and binds each to the first
    /// placeholder that has no associated card, in placeholder order. A card beyond the placeholder
    /// count is spawned but left unbound.
    /// </summary>
    public void LoadRealCards(List<Card> _hand, Position _position)
    {

        GameObject go;

        var suitCards = _hand.FindAll(x => x.Suit == suit);

        foreach(var card in suitCards)
        {
            go = PoolManager.Pools["playcards"].Spawn("PlayCard").gameObject;
            go.GetComponent<PlayCardReal>().Card = card;

            foreach(var cardSuit in cards)
            {
                if(!cardSuit.HasAssociatedCard)
                {
                    // The placeholder's Card must be set before GetPosition, which finds the
                    // placeholder by that card.
                    cardSuit.Card = card;
                    cardSuit.AssociateCard(go);
                    cardSuit.associatedCard.transform.position = GetPosition(card);
                    break;
                }
            }
        }
    }
	
    public Vector3 GetPosition(Card _card)
    {
        Vector3 posReturn = Vector3.zero;

        // Forces a layout pass so the placeholder reflects the current spacing and cell size.
        Canvas.ForceUpdateCanvases();

        // Placeholders are matched by card string. With no match, Find returns null and the call
        // throws.
        posReturn = cards.Find(x => x.Card.ToString() == _card.ToString()).GetPosition();

        return posReturn;
    }

    // Gets all the card positions inside the suit.
    public Vector3[] GetPositions()
    {
        // Sized by child count, so fillers get entries too. z is zeroed to keep every card on one
        // plane.
        Vector3[] cardsPos = new Vector3[transform.childCount];

        Canvas.ForceUpdateCanvases();

        for (var i = 0; i < transform.childCount; i++)
        {
            cardsPos[i] = new Vector3(transform.GetChild(i).position.x, transform.GetChild(i).position.y, 0);
        }

        return cardsPos;
    }

    public void setSuitOwner(PlayPlayer player)
	{
		suitOwner = player;
	}

	public void setCards(List<Card> hand)
	{
		foreach (var crd in hand)
		{
			setCard(crd);
		}
	}

	public void setCard(Card c)
	{
		// Each new placeholder takes its preferred size from the play manager's normal reference
		// card and is appended to cards in hand order.
		GameObject card = Instantiate(refCard);
		card.transform.SetParent(suitGo.transform, false);
		card.transform.localPosition = Vector3.zero;
        card.GetComponent<PlayCard>().Card = c;

        card.GetComponent<PlayCard>().SetLeValues(PlayManagerRefs.playManager.normalRefCardRt.GetComponent<LayoutElement>().preferredWidth, PlayManagerRefs.playManager.normalRefCardRt.GetComponent<LayoutElement>().preferredHeight);

		cards.Add(card.GetComponent<PlayCard>());
	}
    

	public void DeleteCard(Card _card)
	{
		// Removes the first placeholder whose card string matches; with no match, Remove gets null
		// and the list is unchanged. An emptied suit is hidden.
		cards.Remove(cards.Find(x => x.Card.ToString() == _card.ToString()));
		if (EmptySuit())
		{
			gameObject.SetActive(false);
		}
	}

	public bool HasCard(Card _card)
	{
		return cards.Any(x => x.Card.ToString() == _card.ToString());
	}

	public GameObject GetRobotCard(Card _card)
	{
		// Hands a card's real object out of the suit. The placeholder is unlisted and destroyed,
		// and the real card is returned with its suit text showing.
		var cardSelected = cards.Find(x => x.Card.ToString() == _card.ToString());
		cardSelected.ShowRealCard(true);
		DeleteCard(_card);
		// The real card is read before DestroyCard runs on its placeholder.
		GameObject returnCard = cardSelected.associatedCard;
		returnCard.GetComponent<PlayCardReal>().ShowSuit(true);
		cardSelected.DestroyCard();
		return returnCard;
	}

    public void FreeRemainingCards ()
    {
        // Returns every bound real card to the playcards pool. The placeholders stay in cards.
        for (int i = 0; i < cards.Count; i++)
        {
            var hoping = PoolManager.Pools["playcards"];
            var associatedCombo = cards[i].GetRealCard().transform;

            hoping.Despawn(associatedCombo);                
        }
    }

    public IEnumerator AwakeSuit(Position _position)
    {
        // offPosition moves the whole suit towards the direction of its position.(suit position)
        Vector2 offPosition = Vector2.zero;
        // Each real card is pushed outward by a tenth of the world size toward its seat, gets its
        // suit label set by seat and layout, and then tweens back to its placeholder.
        Vector2 worldAnchors = PlayManagerRefs.playManager.CalculateWorldSize();
        
        switch (_position)
        {
            case Position.N:
                offPosition += new Vector2(0, worldAnchors.y * 0.1f);
                break;
            case Position.S:
                offPosition -= new Vector2(0, worldAnchors.y * 0.1f);
                break;
            case Position.E:
                offPosition += new Vector2(worldAnchors.x * 0.1f, 0);
                break;
            case Position.W:
                offPosition -= new Vector2(worldAnchors.x * 0.1f, 0);
                break;
        }

        //invert when player dummy is at the top of the table on screen.
        if (PlayManagerRefs.playManager.DummyInverted)
        {
            offPosition *= -1;
        }

        foreach (var card in cards)
        {
            // Move the suit(cards) an amount of units from its transform position.
            card.GetRealCard().transform.position += new Vector3(offPosition.x, offPosition.y);
            // hide the suit text on the cards.
            if (position != Position.W && position != Position.E)
            {
                // N and S suits keep the label only on the card in the first slot. The others are
                // hidden, and the first card is left as it is.
                if (card.transform.GetSiblingIndex() != 0)
                {
                    card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
                }
            }
            // proceed to show up or hide the suit text on the cards.
            else
            {
                switch (suitLayout)
                {
                    case SuitLayout.Simple:
                        // For WEST dummy, show the first card only.
                        if (position == Position.W && Cards.IndexOf(card) == 0)
                        {
                            card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                        }
                        // For EAST dummy, show the last card only.
                        else if (position == Position.E && card.transform.GetSiblingIndex() == (transform.childCount - 1))
                        {
                            card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                        }
                        else
                        {
                            card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
                        }
                        break;

                    case SuitLayout.TwoRows:
                        // show suit text on the first card of the second row (WEST) or on the last card (EAST)
                        if (position == Position.W && Cards.IndexOf(card) == maxCardsInRowWE)
                        {
                            card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                        }
                        else if (position == Position.E && card.transform.GetSiblingIndex() == (transform.childCount - 1))
                        {
                            card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                        }
                        else
                        {
                            card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
                        }
                        break;

                    case SuitLayout.ThreeRows:

                        // With three rows, list index maxCardsInRowWE * 2 is the first card of the
                        // third row; for example, max 5 gives index 10.
                        if (position == Position.W && Cards.IndexOf(card) == (maxCardsInRowWE*2))
                        {
                            card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                        }

                        // mirrored logic from west check. goes left to right starting when suit count is max cards in row times two to show the text on the card.
                        else if (position == Position.E && Cards.IndexOf(card) == (maxCardsInRowWE * 2))
                        {
                            card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                        }
                        else
                        {
                            card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
                        }

                        break;

                    case SuitLayout.BlankCards:

                        if (position == Position.W)
                        {
                            // identify the first card and shows the suit text on it.
                            if (Cards.IndexOf(card) == 0)
                            {
                                card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                            }
                            else
                            {
                                card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
                            }

                            // Scans the children from the end for the last filler; the child after
                            // it is the first card of the second row and also gets the label.
                            // Setting i = -1 ends the scan. With c c c c B B B c c c, that is the
                            // eighth child.
                            var go = transform.childCount - 1;

                            for (int i = go; i > 0; i--)
                            {
                                if (transform.GetChild(i).name == "blankCard")
                                {
                                    transform.GetChild(i + 1).GetComponent<PlayCard>().GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                                    i = -1;
                                }
                            }
                        }
                        else
                        {
                            card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);

                            // turns on text on card when is the last card shown in UI.
                            if (card.transform.GetSiblingIndex() == (transform.childCount - 1))
                            {
                                card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                            }
                        }

                        break;
                }
            }

            // Each card starts its tween before the wait, so the cards arrive one after another,
            // placeCardInHandDelay apart.
            card.GetRealCard().transform.DOMove(card.GetPosition(), Timing.placeCardInHand).OnStart(() => { SoundManager.Instance.PlaySound(Sound.PlayCard, -1f); });
            yield return new WaitForSeconds(Timing.placeCardInHandDelay);
        }
    }

	public void CompactSuit(bool _value)
	{
		if (!EmptySuit())
		{
			// True overlaps the cards by 45% of the original cell width with a 10% vertical gap.
			// False spaces them 15% of the expanded cell width apart.
			suitGlg.spacing = _value? new Vector2(-(PlayManagerRefs.playManager.OriginalCellSize.x * 0.45f), PlayManagerRefs.playManager.OriginalCellSize.y * 0.1f) : new Vector2(PlayManagerRefs.playManager.ExpandedCellSize.x * 0.15f, PlayManagerRefs.playManager.ExpandedCellSize.y * 0.1f);

            if (position == Position.W || position == Position.E)
            {
                
                // A compacted multi-row W/E suit also overlaps its rows by half a cell height.
                if (NumCards() > maxCardsInRowWE && _value)
                {
                    suitGlg.spacing = new Vector2(-(PlayManagerRefs.playManager.OriginalCellSize.x * 0.45f), -(PlayManagerRefs.playManager.OriginalCellSize.y * 0.5f));
                }
            }  
        }

        // Card buttons are clickable only while the suit is spread.
        ActivateCardsBtn(!_value); 

        if(!_value)
        {
            CompactCards(_value);
        }
	}

	public void changeDirection() // Only used when suit is displayed vertically
	{
		if (direction == SuitDirection.Vertical)
		{
			// Stacks the cards vertically with -30 spacing so they overlap. Other directions are
			// left unchanged.
			suitGo.GetComponent<VerticalLayoutGroup>().enabled = true;
			suitGo.GetComponent<VerticalLayoutGroup>().spacing = -(30);
			suitHlg.enabled = false;
		}
	}

	// "clickable" suit button does this..
	public void ExpandSuit()
	{
		// The owner must first be set through setSuitOwner, because InitSuit clears it.
		StartCoroutine(suitOwner.ExpandSuit(suit));
	}


	private void CheckSuitLength()
	{
		if (!Expanded)
		{
			// A collapsed suit too long for one row wraps into two rows of ceil(n/2) columns,
			// capped at MaxCardInRow. For example, with MaxCardInRow 8, 11 cards give 6 columns
			// and 20 cards give 10, capped to 8.
			if (NumCards() > PlayManagerRefs.playManager.MaxCardInRow)
			{
				double dn_numCards = (double)NumCards() / 2f;
				int _numCards = (int)Math.Ceiling(dn_numCards);

				while (_numCards > PlayManagerRefs.playManager.MaxCardInRow)
				{
					_numCards--;
				}
				suitGlg.constraintCount = _numCards;

				// For the S seat, or N when the dummy is inverted, the report button is turned off
				// while the suit wraps.
				if (position == Position.S || (position == Position.N && PlayManagerRefs.playManager.DummyInverted))
				{
					GameObject rHolder = GameObject.Find("reportHolder");
					if (rHolder != null)
					{
						ZentaRa.Debug.Log("moving table and report");
						rHolder.GetComponent<reportBtnBehaviour>().EnableReportBtn(false);
					}
				}
			}
		}
		else
		{

		    // When expanded, the grid only grows, to one column per card.
		    if (NumCards() > suitGlg.constraintCount)
			{
				suitGlg.constraintCount = NumCards();
			}

			if (position == Position.S || (position == Position.N && PlayManagerRefs.playManager.DummyInverted))
			{
				GameObject rHolder = GameObject.Find("reportHolder");
				if (rHolder != null)
				{
					ZentaRa.Debug.Log("moving table and report");
					rHolder.GetComponent<reportBtnBehaviour>().EnableReportBtn(true);
				}
			}
		}
	}

	// cuando se expande tiene que ponerse encima del tablero y del resto de palos.
	public IEnumerator ExpandSuit(Transform _parent)
	{
		// Acts only while collapsed and only when the owner has an expandedSuit set.
		if (suitOwner.expandedSuit != null && !Expanded)
		{
			this.transform.SetParent(_parent,false);

			// Expanded is set only after CheckSuitLength, so that call takes its collapsed branch
			// here. It wraps long suits and turns the report button off. CollapseSuit relies on
			// the opposite order.
			CompactSuit(false);
			CheckSuitLength();
			ActivateSuitBtn(false);
			ActivateCardsBtn(true);
			EnlargeCards(true);
			Expanded = true;

			// For the declarer, a suit longer than MaxCardInRow disables the bid abstract button.
			// CollapseSuit re-enables it in every case.
			if (position == PlayManagerRefs.playManager.Declarer)
			{
				if(CheckBidAbstractOverlap(suit))
				{
					PlayManagerRefs.tableManager.ActivateBidAbstractBtn(false);

				}

			}

			// The layout is rebuilt first so that GetPosition returns the expanded slots the cards
			// tween to.
			Canvas.ForceUpdateCanvases ();

			foreach (var card in cards)
			{
				card.GetRealCard().transform.DOMove(card.GetPosition(), Timing.timePopupSuit);
				card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
				card.GetRealCard().transform.DOScale(PlayManagerRefs.playManager.cardSizeBig, 0.2f);
			}
		}

		yield return null;
	}

	private bool CheckBidAbstractOverlap(Suit _suit)
	{
		// True when the suit needs more than MaxCardInRow columns.
		if(NumCards() > PlayManagerRefs.playManager.MaxCardInRow)
		{
			return true;
		}
		 
		return false;
	}

	public IEnumerator CollapseSuit(Transform _parent)
	{ 
		// Unlike ExpandSuit, this runs even when already collapsed. Expanded is still true during
		// CheckSuitLength, so that call takes its expanded branch and turns the report button back
		// on.
		if (suitOwner.expandedSuit != null)
		{
			this.transform.SetParent(_parent,false);
			
			CompactSuit(true);
			CheckSuitLength();

			ActivateCardsBtn(false);
			EnlargeCards(false);
			Expanded = false;

			if (position == PlayManagerRefs.playManager.Declarer)
			{
				PlayManagerRefs.tableManager.ActivateBidAbstractBtn(true);
			}
		}
		yield return null;
	}

	public void ActivateSuitBtn(bool _value)
	{
		suitBtn.interactable = _value;
	}

	public void ActivateCardsBtn(bool _value)
	{
		foreach (PlayCard item in cards)
		{
			item.ActivateCard(_value);
		}
	}

	public void CompactCards(bool _value)
	{
		foreach (var card in cards)
		{
			card.CompactCard(_value);
		}

		if (!EmptySuit())
		{
			cards.First().CompactCard(_value);
		}
	}

	public void EnlargeCards(bool _value)
	{
		// Only the cell size changes here; spacing is set separately by CompactSuit.
		suitGlg.cellSize = _value ? PlayManagerRefs.playManager.ExpandedCellSize : PlayManagerRefs.playManager.OriginalCellSize;
	}

	public int NumCards()
	{
		return cards.Count;
	}

	public bool EmptySuit()
	{
		// Also stores the result in empty.
		return empty = (NumCards()==0) ? true : false;
	}

	#endregion
}
