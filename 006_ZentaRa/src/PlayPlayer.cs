/*
 * Drives one seat's hand on screen. InitPlayer finds the seat's layout objects by name and passes
 * the card list to InitSuits, and Suits maps each suit to its PlaySuit. North and South get an
 * expanded-suit area with a collapse button; East and West do not. actualExpandedSuit records the
 * open suit and is shared by ExpandSuit, CollapseSuit and ActivateExpandedCardsBtn. Cards move
 * through each PlayCard's real card object, to slots that PlaySuit.GetPositions reads from the
 * suit layout.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using ZentaRa.Play;
using System;
using System.Linq;
using GameUtils;
using System.Diagnostics;
using FenroTor.Sound;
using FenroTor.Definitions;
using UnityEngine.UI;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using FenroTor.Values;

public partial class PlayPlayer : MonoBehaviour {

    private const string tracePrefix = "[PLAY PLAYER] - ";
    private PlayLogic manager;
    public Dictionary<ZentaRa.Model.Suit, PlaySuit> Suits;
    private Transform imgHand;
    /// <summary>
    /// Holds the suit shown in the expanded area as a FollowSuit, or None when no suit is open.
    /// GameUtils.Functions.FollowSuitToSuit maps it back to a Suit.
    /// </summary>
    public FollowSuit actualExpandedSuit;
    private bool awoke;
    public ZentaRa.Model.Position playerPos;
    public GameObject playerGo;
    public GameObject expandedSuit;
    public Button expandedSuitBtn;
    private CanvasGroup playerCv;
    public GameObject emptyPlayerGo;
    public Transform emptySuitsHolder;
    public Transform emptyExpandedSuitsHolder;

    public bool Awoken
    {
        get
        {
            return awoke;
        }
        private set
        {
            awoke = value;
        }
    }

    /// <summary>
    /// Sets manager, the seat and the holders that the other members read, so it must run before
    /// them. awoke is reset, so the seat counts as not awake until AwakePlayer runs. Objects are
    /// found by name: seat N uses "playerLayoutN" and "playerN". GameObject.Find returns null when
    /// the name is absent.
    /// </summary>
    public void InitPlayer(ZentaRa.Model.Position _position, List<Card> _hand)
    {
        manager = PlayManagerRefs.playManager;
        playerPos = _position;
        awoke = false;
        actualExpandedSuit = FollowSuit.None;

        emptyPlayerGo = GameObject.Find( "playerLayout" + playerPos.ToString());
        emptySuitsHolder = emptyPlayerGo.transform.Find("emptySuitsHolder");
        switch (playerPos)
        {
            case ZentaRa.Model.Position.N:
            case ZentaRa.Model.Position.S:
                playerGo = GameObject.Find("player" + playerPos.ToString());

                expandedSuit = emptyPlayerGo.transform.Find("expandedSuit").gameObject;
                expandedSuitBtn = emptyPlayerGo.transform.Find("expandedSuitBtn").GetComponent<Button>();

                // The collapse button runs CollapseSuitBtn, which also re-enables the right suit
                // buttons before collapsing.
                expandedSuitBtn.onClick.AddListener(CollapseSuitBtn);
                break;
            case ZentaRa.Model.Position.E:
            case ZentaRa.Model.Position.W:
                playerGo = GameObject.Find("player" + playerPos.ToString());
                // E and W have no expanded area. ExpandSuit dereferences both of these fields, so
                // it works only for N and S.
                expandedSuit = null;
                expandedSuitBtn = null;
                break;
        }
        playerCv = emptyPlayerGo.GetComponent<CanvasGroup>();
        
        InitSuits(_hand);
    }

    /// <summary>
    /// Rebuilds the suits from a new card list through InitSuits without repeating the scene
    /// lookups in InitPlayer.
    /// </summary>
    public void UpdateSuits(List<Card> _hand)
    {
        InitSuits(_hand);
    }

    /// <summary>
    /// Reads each suit's slot positions. For W and E, it first sets each grid's constraint count to
    /// 1 and its spacing to minus 45% of the original cell height, then reads the positions and
    /// restores the saved values. For example, an OriginalCellSize.y of 100 gives a spacing of (0,
    /// -45). N and S are read unchanged.
    /// </summary>
    private Dictionary<ZentaRa.Model.Suit, Vector3[]> GetShowCardsPositions()
    {
        Dictionary<ZentaRa.Model.Suit, Vector3[]> cardsPositions = new Dictionary<ZentaRa.Model.Suit, Vector3[]>();

        Dictionary<ZentaRa.Model.Suit, int> cardsInRow = new Dictionary<ZentaRa.Model.Suit, int>();
        Dictionary<ZentaRa.Model.Suit, Vector2> spacingSize = new Dictionary<ZentaRa.Model.Suit, Vector2>();
        foreach (KeyValuePair<ZentaRa.Model.Suit, PlaySuit> ps in Suits)
        {
            if (playerPos == ZentaRa.Model.Position.W || playerPos == ZentaRa.Model.Position.E)
            {
                cardsInRow.Add(ps.Key, ps.Value.suitGlg.constraintCount);
                spacingSize.Add(ps.Key, ps.Value.suitGlg.spacing);

                ps.Value.suitGlg.constraintCount = 1;
                ps.Value.suitGlg.spacing = new Vector2(0, -(PlayManagerRefs.playManager.OriginalCellSize.y * 0.45f));
            }
        }
        foreach (KeyValuePair<ZentaRa.Model.Suit, PlaySuit> ps in Suits)
        {
            cardsPositions.Add(ps.Key, ps.Value.GetPositions());
        }
        foreach (KeyValuePair<ZentaRa.Model.Suit, PlaySuit> ps in Suits)
        {
            if (playerPos == ZentaRa.Model.Position.W || playerPos == ZentaRa.Model.Position.E)
            {
                ps.Value.suitGlg.constraintCount = cardsInRow[ps.Key];
                ps.Value.suitGlg.spacing = spacingSize[ps.Key];
            }
        }

        return cardsPositions;
    }

    public void InitOwner()
    {
        foreach (KeyValuePair<ZentaRa.Model.Suit, PlaySuit> ps in Suits)
        {
            ps.Value.setSuitOwner(this);
        }
    }

    /// <summary>
    /// Both flags are set together: false disables the seat's controls and lets clicks pass through
    /// to whatever lies beneath.
    /// </summary>
    public void ActivatePlayer(bool _value)
    {
        playerCv.interactable = _value;
        playerCv.blocksRaycasts = _value;
    }

    public void ShowPlayer(bool _value)
    {
        foreach (KeyValuePair<ZentaRa.Model.Suit, PlaySuit> ps in Suits)
        {
            foreach (PlayCard pc in ps.Value.Cards)
            {
                pc.ShowRealCard(_value);
            }
        }
    }

    /// <summary>
    /// Awoken is set before any animation, so callers see the seat as awake at once. Each suit's
    /// AwakeSuit is awaited in turn, so the suits wake one after another. Only then are the real
    /// cards shown, followed by a 0.1 s pause.
    /// </summary>
    public IEnumerator AwakePlayer()
    {
        Awoken = true;
        foreach (KeyValuePair<ZentaRa.Model.Suit, PlaySuit> ps in Suits)
        {
            yield return StartCoroutine(ps.Value.AwakeSuit(playerPos));
        }

        ShowPlayer(true);
        yield return new WaitForSeconds(0.1f);
    }

    public bool SuitExists(ZentaRa.Model.Suit _suit)
    {
        return Suits.ContainsKey(_suit) ? true : false;
    }

    /// <summary>
    /// Counts the suits that still hold cards and returns true when that count is 0 or 1, so a seat
    /// with no cards left also answers true.
    /// </summary>
    public bool HasOnlyOneSuit()
    {
        var count = 0;
        foreach (KeyValuePair<ZentaRa.Model.Suit, PlaySuit> ps in Suits)
        {
            if (!ps.Value.EmptySuit())
                count++;
        }
        return (count > 1) ? false : true;
    }

    /// <summary>
    /// Returns the first suit that still holds cards, in dictionary order. When every suit is
    /// empty, it falls back to S.
    /// </summary>
    public ZentaRa.Model.Suit GetOnlySuit()
    {
        foreach (KeyValuePair<ZentaRa.Model.Suit, PlaySuit> ps in Suits)
        {
            if (!ps.Value.EmptySuit())
                return ps.Key;
        }
        return ZentaRa.Model.Suit.S;
    }

    public bool SuitExpanded(ZentaRa.Model.Suit _suit)
    {
        if (SuitExists(_suit))
        {
            return Suits[_suit].Expanded;
        }
        return false;
    }

    /// <summary>
    /// Lets callers that cannot yield, such as button handlers, start the expansion; the coroutine
    /// runs on this component.
    /// </summary>
    public void ExpandSuitWraper(ZentaRa.Model.Suit _suit)
    {
        StartCoroutine(ExpandSuit(_suit));
    }

    /// <summary>
    /// If an open suit still has cards, it is closed first. Its buttons are re-enabled before the
    /// collapse is awaited: only the suit to follow when the follow-suit rule applies and this seat
    /// holds that suit, otherwise all suits. If the open suit is empty, no collapse runs and
    /// actualExpandedSuit is simply replaced.
    /// </summary>
    public IEnumerator ExpandSuit(ZentaRa.Model.Suit _suit)
    {
        //Collapse previous Suit, if exists
        if (actualExpandedSuit != FollowSuit.None && !Suits[GameUtils.Functions.FollowSuitToSuit(actualExpandedSuit)].EmptySuit())
        {
            if (PlayManagerRefs.playManager.MustFollowSuit() && Suits.ContainsKey(PlayManagerRefs.playManager.suitToFollow) && !Suits[PlayManagerRefs.playManager.suitToFollow].EmptySuit())
            {
                ActivateSuitBtn(PlayManagerRefs.playManager.suitToFollow, true);
            }
            else
            {
                ActivateSuitsBtn(true);
            }
            yield return StartCoroutine(CollapseSuit());
        }
        // The new suit is recorded before its animation starts. The expand coroutine is not
        // awaited, so the other suits are reslotted while it plays.
        actualExpandedSuit = GameUtils.Functions.SuitToFollowSuit(_suit);
        expandedSuitBtn.interactable = true;
        StartCoroutine(Suits[_suit].ExpandSuit(expandedSuit.transform));
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.OpenSuit);

        foreach (KeyValuePair<ZentaRa.Model.Suit, PlaySuit> ps in Suits)
        {
            if (ps.Key != _suit)
            {
                StartCoroutine(PlaceSuitCards(ps.Key));
            }
        }
        yield return null;
    }

    /// <summary>
    /// Handles the collapse button: it applies the same follow-suit button rule as ExpandSuit, then
    /// starts the collapse.
    /// </summary>
    public void CollapseSuitBtn()
    {
        if (PlayManagerRefs.playManager.MustFollowSuit() && Suits.ContainsKey(PlayManagerRefs.playManager.suitToFollow) && !Suits[PlayManagerRefs.playManager.suitToFollow].EmptySuit())
        {
            ActivateSuitBtn(PlayManagerRefs.playManager.suitToFollow, true);
        }
        else
        {
            ActivateSuitsBtn(true);
        }
        CollapseSuitWraper();
    }

    public void CollapseSuitWraper()
    {
        ZentaRa.Debug.Log("ENTRo AL WRAPPER!");
        StartCoroutine(CollapseSuit());
    }

    /// <summary>
    /// Returns at once when no suit is open. Otherwise, the open suit, if it still has cards,
    /// animates back into emptySuitsHolder and the layout is reordered. The canvases are then
    /// rebuilt at once, so the positions read next reflect the new order. The other suits are
    /// reslotted, and each card of the closed suit tweens to its slot and to small size, 0.05 s
    /// apart; five cards take 0.25 s. Only the first sibling keeps its suit mark.
    /// </summary>
    public IEnumerator CollapseSuit()
    {
        if (actualExpandedSuit != FollowSuit.None)
        {
            if (!Suits[GameUtils.Functions.FollowSuitToSuit(actualExpandedSuit)].EmptySuit())
            {
                yield return StartCoroutine(Suits[GameUtils.Functions.FollowSuitToSuit(actualExpandedSuit)].CollapseSuit(emptySuitsHolder));
            }
            OrderLayoutSuits();
            Canvas.ForceUpdateCanvases();
            foreach (KeyValuePair<ZentaRa.Model.Suit, PlaySuit> ps in Suits)
            {
                if (ps.Key != GameUtils.Functions.FollowSuitToSuit(actualExpandedSuit))
                {
                    StartCoroutine(PlaceSuitCards(ps.Key));
                }
            }
            foreach (PlayCard pc in Suits[GameUtils.Functions.FollowSuitToSuit(actualExpandedSuit)].Cards)
            {
                pc.GetRealCard().transform.DOMove(pc.GetPosition(), FenroTor.Values.Timing.timePopbackSuit);
                pc.GetRealCard().transform.DOScale(PlayManagerRefs.playManager.cardSizeSmall, .2f);
                if (pc.transform.GetSiblingIndex() != 0)
                {
                    pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
                }
                yield return new WaitForSeconds(.05f);
            }

            actualExpandedSuit = FollowSuit.None;
            expandedSuitBtn.interactable = false;
        }
        yield return null;
    }

    /// <summary>
    /// Sends the card at list index i to GetPositions()[i], so the position array must be at least
    /// as long as Cards. The moves are started, not awaited.
    /// </summary>
    public IEnumerator PlaceSuitCards(ZentaRa.Model.Suit _suit)
    {
        int iterator = 0;
        Vector3[] cardsPositions = Suits[_suit].GetPositions();
        foreach (PlayCard pc in Suits[_suit].Cards)
        {
            pc.GetRealCard().GetComponent<PlayCardReal>().MoveToPosition(cardsPositions[iterator]);
            iterator++;
        }
        yield return null;
    }

    /// <summary>
    /// Moves each card to the slot at its sibling index, not its list index as PlaceSuitCards does.
    /// It then picks which card shows its suit mark and waits Timing.delayAfterPlayPlayer after
    /// each suit.
    /// </summary>
    public IEnumerator PlaceCards()
    {
        foreach (KeyValuePair<ZentaRa.Model.Suit, PlaySuit> ps in Suits)
        {
            Vector3[] cardsPositions = ps.Value.GetPositions();
            foreach (PlayCard pc in ps.Value.Cards)
            {
                pc.GetRealCard().GetComponent<PlayCardReal>().MoveToPosition(cardsPositions[pc.transform.GetSiblingIndex()]);
                // For N and S, only the first sibling shows the suit mark.
                if (playerPos != ZentaRa.Model.Position.W && playerPos != ZentaRa.Model.Position.E)
                {
                    if (pc.transform.GetSiblingIndex() == 0)
                    {
                        pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                    }
                    else
                    {
                        pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
                    }
                }
                else
                {
                    // For E and W, the marked card depends on the layout. With Simple, East marks
                    // its first card in Cards and West marks its last child.
                    if (ps.Value.suitLayout == SuitLayout.Simple)
                    {
                        if (playerPos == ZentaRa.Model.Position.E && ps.Value.Cards.IndexOf(pc) == 0)
                        {
                            pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                        }
                        else if (playerPos == ZentaRa.Model.Position.W && pc.transform.GetSiblingIndex() == ps.Value.transform.childCount - 1)
                        {
                            pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                        }
                        else
                        {
                            pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
                        }
                    }
                    else if (ps.Value.suitLayout == SuitLayout.TwoRows)
                    {
                        // With TwoRows, East marks list index maxCardsInRowWE; with 5 per row,
                        // that is index 5, the sixth card. West marks its last child.
                        if (playerPos == ZentaRa.Model.Position.E && ps.Value.Cards.IndexOf(pc) == ps.Value.maxCardsInRowWE)
                        {
                            pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                        }
                        else if (playerPos == ZentaRa.Model.Position.W && pc.transform.GetSiblingIndex() == ps.Value.transform.childCount - 1)
                        {
                            pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                        }
                        else
                        {
                            pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
                        }
                    }
                    else if (ps.Value.suitLayout == SuitLayout.ThreeRows)
                    {
                        // With ThreeRows, both East and West mark list index maxCardsInRowWE * 2;
                        // with 4 per row, that is index 8, the ninth card.
                        if (playerPos == ZentaRa.Model.Position.E && ps.Value.Cards.IndexOf(pc) == (ps.Value.maxCardsInRowWE * 2))
                        {
                            pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                        }
                        else if (playerPos == ZentaRa.Model.Position.W && ps.Value.Cards.IndexOf(pc) == (ps.Value.maxCardsInRowWE * 2))
                        {
                            pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                        }
                        else
                        {
                            pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
                        }
                    }
                    else if (ps.Value.suitLayout == SuitLayout.BlankCards)
                    {
                        // With BlankCards, East marks its first card, and the scan below also
                        // marks the card right after the last "blankCard" child. West marks only
                        // its last child.
                        if (ps.Value.Cards.IndexOf(pc) == 0 && playerPos == ZentaRa.Model.Position.E)
                        {
                            pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                        }
                        else
                        {
                            pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
                        }

                        if (playerPos == ZentaRa.Model.Position.E)
                        {
                            // Scans the children from the last down to index 1, stops at the first
                            // child named "blankCard", and marks the child that follows it. The
                            // scan repeats for every card of the suit.
                            for (int i = ps.Value.transform.childCount - 1; i > 0; i--)
                            {
                                if (ps.Value.transform.GetChild(i).name == "blankCard")
                                {
                                    ps.Value.transform.GetChild(i + 1).GetComponent<PlayCard>().GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (pc.transform.GetSiblingIndex() == ps.Value.transform.childCount - 1)
                            {
                                pc.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                            }
                        }
                    }
                }
            }
            yield return new WaitForSeconds(Timing.delayAfterPlayPlayer);
        }
    }

    /// <summary>
    /// Casts the loop index to reach suit values 0 to 3, skipping suits this seat lacks or has
    /// emptied.
    /// </summary>
    public void FreeRemainingCards()
    {
        for (int i = 0; i < 4; i++)
        {
            if (Suits.ContainsKey((ZentaRa.Model.Suit)i))
            {
                if (!Suits[(ZentaRa.Model.Suit)i].EmptySuit())
                    Suits[(ZentaRa.Model.Suit)i].FreeRemainingCards();
            }
        }
    }

    /// <summary>
    /// Reads each PlaySuit's own Expanded flag rather than actualExpandedSuit.
    /// </summary>
    public bool suitExpanded()
    {
        foreach (KeyValuePair<ZentaRa.Model.Suit, PlaySuit> ps in Suits)
        {
            if (ps.Value.Expanded)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Expects a suit to be open, since it looks up the suit named by actualExpandedSuit.
    /// </summary>
    public void ActivateExpandedCardsBtn(bool _value)
    {
        Suits[GameUtils.Functions.FollowSuitToSuit(actualExpandedSuit)].ActivateCardsBtn(_value);
    }

    public void ActivateSuitBtn(ZentaRa.Model.Suit _suit, bool _active)
    {
        Suits[_suit].ActivateSuitBtn(_active);
    }

    public void ActivateSuitsBtn(bool _active)
    {
        foreach (KeyValuePair<ZentaRa.Model.Suit, PlaySuit> ps in Suits)
        {
            ps.Value.ActivateSuitBtn(_active);
        }
    }

    /// <summary>
    /// LINQ First throws InvalidOperationException when the suit has no cards.
    /// </summary>
    public PlayCard getOnlyCard(ZentaRa.Model.Suit s)
    {
        return Suits[s].Cards.First<PlayCard>();
    }

    public Vector3 getPosition()
    {
        return playerGo.transform.localPosition;
    }
}
