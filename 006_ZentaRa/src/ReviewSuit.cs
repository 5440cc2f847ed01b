/*
 * Shows one suit of a seat in the hand review as a grid of placeholder cards. Each placeholder is
 * tied to a pooled real card that is placed on it and animated into position. After InitSuit sets
 * the suit and seat and empties the list, SetEmptyCards spawns one placeholder per card of the
 * suit, LoadRealCards spawns the real cards and puts each on a free placeholder, and AwakeSuit
 * slides them in. ResetRealCards returns the real cards to the pool so they can be loaded again.
 * Placeholders are matched to model cards by comparing Card.ToString values.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using PathologicalGames;
using FenroTor;
using FenroTor.Scenes;
using FenroTor.Definitions;
using UnityEngine.SceneManagement;
using FenroTor.Sound;
using Model = ZentaRa.Model;
using Debug = ZentaRa.Debug;

public class ReviewSuit : MonoBehaviour
{
    private const string tracePrefix = "[REVIEW SUIT] - ";

    private Model.Suit suit;
    private Model.Position position;

    private List<ReviewCard> cards;

    /// <summary>
    /// Refreshed by every EmptySuit call.
    /// </summary>
    private bool empty;

    private GameObject refCard;
    private GridLayoutGroup suitGlg;

    /// <summary> The suit this object represents</summary>
    public Model.Suit Suit
    {
        get { return suit; }
    }

    public List<ReviewCard> Cards
    {
        get { return cards; }
    }

    void Awake()
    {
        suitGlg = GetComponent<GridLayoutGroup>();
    }

    public void InitLayout()
    {
        Vector2 originalCellSize = ReviewHandLogic.OriginalCellSize;

        suitGlg.cellSize = originalCellSize;
    }

    public void InitSuit(Model.Suit _suit, Model.Position _playerPos)
    {
        suit = _suit;
        position = _playerPos;

        // method called just to init reviewsuit
        empty = false;
        cards = new List<ReviewCard>();

        gameObject.name = _suit.ToString();
    }

    public void SetEmptyCards(List<Model.Card> _hand)
    {
        // FindAll keeps the hand's order, so placeholders are spawned in that order. Each call
        // appends to cards, and only InitSuit empties the list.
        List<Model.Card> currentSuit = _hand.FindAll(x => x.Suit == suit);
        SetGridConfig(currentSuit.Count);

        for (int iterator = 0; iterator < currentSuit.Count; ++iterator)
        {
            Transform card = PoolManager.Pools["reviewCards"].Spawn("emptyReviewCardRef");
            ReviewCard currentEmptyCard = card.GetComponent<ReviewCard>();
            // Passing false keeps the pooled object's local values instead of its world position,
            // so the grid can place it.
            card.SetParent(transform, false);

            currentEmptyCard.Card = currentSuit[iterator];

            cards.Add(currentEmptyCard);
        }

       
    }

    private void SetGridConfig(int _numCards)
    {
        // With a fixed column count, an N or S suit gets one column per card, which puts the whole
        // suit in one row; an E or W suit gets a single column. Example: four cards in a North
        // suit give a grid of four columns and one row.
        suitGlg.constraint = GridLayoutGroup.Constraint.FixedColumnCount;

        if (position == Model.Position.S || position == Model.Position.N)
        {
            suitGlg.constraintCount = _numCards;
        }
        else
        {
            suitGlg.constraintCount = 1;

        }
    }

    private void DeleteBlankCards()
    {
        List<Transform> toBeDeleted = new List<Transform>();

        // Children are gathered first and destroyed in a second loop, because detaching them while
        // iterating the transform would change what this loop walks.
        foreach (Transform child in this.transform)
        {
            if (child.name == "blankCard")
                toBeDeleted.Add(child);
        }

        foreach (Transform elem in toBeDeleted)
        {
            Debug.Log(elem.name + " is gonna be deleted!");
            // Detaching takes the child out of the layout at once, since Destroy only removes the
            // object at the end of the frame.
            elem.SetParent(null);
            GameObject.Destroy(elem.gameObject);
        }

        toBeDeleted = null;
    }

    public void LoadRealCards(List<Model.Card> _hand, Model.Position _position)
    {
        // load cards as childs
        GameObject realCard = null;

        List<Model.Card> currentSuitCards = _hand.FindAll(x => x.Suit == suit);

        for (int iterator = 0; iterator < currentSuitCards.Count; ++iterator)
        {
            // Real cards come from the same pool as the placeholders, and ResetRealCards returns
            // them there.
            realCard = PoolManager.Pools["reviewCards"].Spawn("ReviewCard").gameObject;
            realCard.GetComponent<ReviewCardReal>().Card = currentSuitCards[iterator];

            try
            {
                // The real card goes to the first placeholder that has none yet, and that
                // placeholder's Card is overwritten with the same model card.
                foreach (ReviewCard re in cards)
                {
                    if (!re.HasAssociatedCard)
                    {
                        re.Card = currentSuitCards[iterator];
                        re.AssociateCard(realCard);

                        // GetPosition finds the first placeholder whose Card text matches, which
                        // is the one just filled, so the real card starts exactly on its slot.
                        re.associatedCard.transform.position = GetPosition(currentSuitCards[iterator]);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure for one card is logged and the loop moves on to the next card.
                Debug.Log("erro on load real cards " + ex.ToString());
            }
        }
    }

    bool RealCardsLoaded()
    {
        if (cards.FindAll(x => x.HasAssociatedCard == true).Count != 0)
            return true;

        return false;
    }

    public void ResetRealCards()
    {
        // If at least one placeholder holds a real card, every placeholder's card goes back to the
        // pool and its link is cleared, so LoadRealCards can fill them again.
        if (RealCardsLoaded())
        {
            for (int iterator = 0; iterator < cards.Count; ++iterator)
            {
                PoolManager.Pools["reviewCards"].Despawn(cards[iterator].GetRealCard().transform);
                cards[iterator].AssociateCard(null);
            }
        }
    }

    public Vector3 GetPosition(Model.Card _card)
    {
        Vector3 svPosition = new Vector3(0, 0, 0);

        // Forces the layout groups to run now, so positions read in the same frame already reflect
        // the grid.
        Canvas.ForceUpdateCanvases();

        // Throws NullReferenceException if no placeholder's Card text matches the card.
        return cards.Find(x => x.Card.ToString() == _card.ToString()).GetPosition();
    }

    public Vector3[] GetPositions()
    {
        // Returns one entry per child transform in sibling order, with z set to 0. PlaceSuitCards
        // pairs these positions with Cards by index.
        Vector3[] positions = new Vector3[transform.childCount];

        Canvas.ForceUpdateCanvases();

        for (int iterator = 0; iterator < transform.childCount; ++iterator)
        {
            positions[iterator] = new Vector3(transform.GetChild(iterator).position.x, transform.GetChild(iterator).position.y, 0);
        }

        return positions;
    }

    public void setCards(List<Model.Card> hand)
    {
        foreach (Model.Card c in hand)
            this.setCard(c);
    }

    public void setCard(Model.Card c)
    {
        GameObject g = Instantiate(refCard);
        g.transform.SetParent(this.transform, false);
        g.transform.localPosition = new Vector3(0, 0, 0);
        g.GetComponent<PlayCard>().Card = c;

        // For league results, mini results and the master lobby, the card size is taken from the
        // reference card of that scene's review logic. In any other scene the instance keeps its
        // prefab size.
        if (SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.league]))
        {
            g.GetComponent<PlayCard>().SetLeValues(ResultsLeagueManagerRefs.reviewLogic.normalRefCardRt.GetComponent<LayoutElement>().preferredWidth, ResultsLeagueManagerRefs.reviewLogic.normalRefCardRt.GetComponent<LayoutElement>().preferredHeight);
        }
        else if (SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.mini]))
        {
            g.GetComponent<PlayCard>().SetLeValues(ResultsMiniManagerRefs.reviewLogic.normalRefCardRt.GetComponent<LayoutElement>().preferredWidth, ResultsMiniManagerRefs.reviewLogic.normalRefCardRt.GetComponent<LayoutElement>().preferredHeight);
        }
        else if (SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(SceneBridge.MasterLobby))
        {
            g.GetComponent<PlayCard>().SetLeValues(GameObject.Find("ReviewHand").GetComponent<ReviewHandLogic>().normalRefCardRt.GetComponent<LayoutElement>().preferredWidth, GameObject.Find("ReviewHand").GetComponent<ReviewHandLogic>().normalRefCardRt.GetComponent<LayoutElement>().preferredHeight);
        }

        cards.Add(g.GetComponent<ReviewCard>());
    }


    public bool HasCard(Model.Card _card)
    {
        return cards.Any(x => x.Card.ToString() == _card.ToString());
    }

    public int NumCards()
    {
        return this.cards.Count;
    }

    public bool EmptySuit()
    {
        // Also stores the answer in empty, so that field is only current after a call.
        return (empty = (NumCards() == 0) ? true : false);
    }

    public IEnumerator AwakeSuit(Model.Position _position)
    {
        float duration = 0.5f;

        Vector2 offPosition = Vector2.zero;
        // The start offset is 10% of the world size, pushed outward in the seat's direction: N up,
        // S down, E right, W left. Example: a world height of 10 puts a North card 1 unit above
        // its slot.
        Vector2 worldAnchors = PlayManagerRefs.playManager.CalculateWorldSize();

        switch (_position)
        {
            case Model.Position.N:
                offPosition += new Vector2(0, worldAnchors.y * .1f);
                break;
            case Model.Position.S:
                offPosition -= new Vector2(0, worldAnchors.y * .1f);
                break;
            case Model.Position.E:
                offPosition += new Vector2(worldAnchors.x * .1f, 0);
                break;
            case Model.Position.W:
                offPosition -= new Vector2(worldAnchors.x * .1f, 0);
                break;
        }

        // When the dummy is shown inverted, the offset direction flips.
        if (PlayManagerRefs.playManager.DummyInverted)
            offPosition *= -1f;

        foreach (var key in cards)
        {
            // Each real card is moved off by the offset from where LoadRealCards placed it, then
            // tweens back to its placeholder over 0.3. The PlayCard sound plays when the tween
            // starts.
            key.GetRealCard().transform.position += (Vector3)offPosition;
            key.GetRealCard().transform.DOMove(key.GetPosition(), 0.3f).OnStart(() => { SoundManager.Instance.PlaySound(Sound.PlayCard); }); ;

            // The 0.25 wait between cards is shorter than the 0.3 tween, so consecutive cards
            // overlap in motion. A suit of n cards holds the coroutine for 0.25 times n.
            yield return new WaitForSeconds(.25f);
        }
    }

    public void ShowSuit()
    {

        foreach (ReviewCard key in cards)
        {
            // In an E or W column, only the card in the last child slot shows its suit mark; in an
            // N or S row, only the card in the first slot does.
            if (position == Model.Position.E || position == Model.Position.W)
            {
                if (key.transform.GetSiblingIndex() != transform.childCount - 1)
                {
                    key.GetRealCard().GetComponent<ReviewCardReal>().ShowSuit(false);
                }
                else
                {
                    key.GetRealCard().GetComponent<ReviewCardReal>().ShowSuit(true);
                }
            }
            else
            {
                if (key.transform.GetSiblingIndex() != 0)
                {
                    key.GetRealCard().GetComponent<ReviewCardReal>().ShowSuit(false);
                }
                else
                {
                    key.GetRealCard().GetComponent<ReviewCardReal>().ShowSuit(true);
                }
            }
        }
    }

    public void CompactSuit(bool _value)
    {
        if (!EmptySuit())
        {
            // Negative x spacing makes cards overlap, and an empty suit keeps its current spacing.
            // Example with a 100 by 150 cell: N and S get spacing (-45, 15), so each card starts
            // 55 to the right of the previous one. E and W get (-45, -75); with one card per row,
            // each card sits 75 below the one above.
            if (position == Model.Position.S || position == Model.Position.N)
                suitGlg.spacing = new Vector2(-(ReviewHandLogic.OriginalCellSize.x * 0.45f), ReviewHandLogic.OriginalCellSize.y * .1f);
            else
                suitGlg.spacing = new Vector2(-(ReviewHandLogic.OriginalCellSize.x * .45f), -(ReviewHandLogic.OriginalCellSize.y * .5f));
        }
    }
}
