/*
 * Drives one seat of the hand review. It works out its seat from the object's name and keeps four
 * suit slots under emptySuitsHolder. It forwards layout, card loading and the entry animation to
 * the ReviewSuit objects held in Suits. InitPlayer clears the awoken flag and rebuilds the slots;
 * SetSuitsOrder then sorts the hand and reloads real cards in each suit; AwakePlayer plays the
 * suits' entry animations one after another.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZentaRa;
using ZentaRa.Model;
using FenroTor;
using FenroTor.Scenes;
using Debug = ZentaRa.Debug;

public partial class ReviewPlayer : MonoBehaviour
{
    private const string tracePrefix = "[REVIEW PLAYER] - ";

    public Transform emptySuitsHolder;

    private VerticalLayoutGroup emptySuitsVlg;
    private HorizontalLayoutGroup emptySuitsHlg;

    private Position position;
    private bool awoke;

    /// <summary> view of the player </summary>
    public Dictionary<Suit, ReviewSuit> Suits;

    public Position Position
    {
        get { return position; }
    }

    public bool Awoken
    {
        get { return awoke; }
        private set { awoke = value; }
    }

    void Awake()
    {
        // The last character of the object's name must be a Position member name; for example, a
        // name ending in W gives Position.W. Any other ending makes Enum.Parse throw
        // ArgumentException.
        position = (Position)Enum.Parse(typeof(Position), name.Substring(name.Length - 1, 1));

        // N and S seats lay their suits out in a row and E and W seats in a column. Only one of
        // the two layout fields is set, and InitLayout chooses by which one is non-null.
        if (position == Position.N || position == Position.S)
        {
            emptySuitsHlg = emptySuitsHolder.GetComponent<HorizontalLayoutGroup>();
            emptySuitsVlg = null;
        }
        else
        {
            emptySuitsHlg = null;
            emptySuitsVlg = emptySuitsHolder.GetComponent<VerticalLayoutGroup>();
        }
    }

    public void InitLayout()
    {
        Vector2 originalCellSize = ReviewHandLogic.OriginalCellSize;

        // Example with a 100 by 150 cell: a row gets spacing 10 and a column gets 7.5.
        if (emptySuitsHlg != null)
            emptySuitsHlg.spacing = originalCellSize.x * .1f;
        else
            emptySuitsVlg.spacing = originalCellSize.y * .05f;
    }

    public void InitPlayer(List<Card> _hand)
    {
        awoke = false;
                
        ResetSuits();
        InitSuits(_hand);
    }

    void ResetSuits()
    {
        // There must be at least one child to copy. Children are cloned from the first one until
        // there are four, then named after suits 0 to 3. When exactly four children already exist,
        // their names are left unchanged.
        if (emptySuitsHolder.childCount != 4)
        {
            // check if there are enough game objects for each suit slots
            for (int iterator = emptySuitsHolder.childCount; iterator < 4; ++iterator)
            {
                GameObject copy = Instantiate(emptySuitsHolder.GetChild(0).gameObject);

                copy.transform.localScale = emptySuitsHolder.GetChild(0).localScale;
                copy.transform.SetParent(emptySuitsHolder, false);
            }

            // set correct names to suits
            for (int iterator = 0; iterator < 4; ++iterator)
                emptySuitsHolder.GetChild(iterator).name = ((Suit)iterator).ToString();
        }
    }

    public void SetSuitsOrder(List<Card> _hand)
    {
        try
        {
            // order suits
            OrderLayoutSuits();

            // compact cards
            foreach (var key in Suits)
            {
                key.Value.CompactSuit(true);
            }

           

            // Sort followed by Reverse leaves the caller's own list in descending order of Card's
            // comparison. LoadRealCards then assigns cards to placeholders in that order.
            _hand.Sort();
            _hand.Reverse();

            // load real cards
            foreach (var key in Suits)
            {
                key.Value.ResetRealCards();
                key.Value.LoadRealCards(_hand, position);
            }
        }
        catch (Exception ex)
        {
            // Any failure is only logged. Suits handled before the failure keep their new cards,
            // and later suits are left as they were.
            Debug.Log(ex.ToString());
        }
    }

    public IEnumerator AwakePlayer()
    {
        // Set before the animation runs, so Awoken is already true while cards are still moving.
        Awoken = true;

        // move cards to correct position
        foreach (var key in Suits)
            yield return StartCoroutine(key.Value.AwakeSuit(position));

        // Each suit finishes its entry animation before the next one starts, and this extra second
        // follows the last suit.
        yield return new WaitForSeconds(1f);
    }

    public bool SuitExists(Suit _suit)
    {
        return Suits.ContainsKey(_suit) ? true : false;
    }

    public IEnumerator PlaceSuitCards(Suit _suit)
    {
        int iterator = 0;
        // The i-th card is sent to the i-th child position, so Cards must not hold more entries
        // than the suit has children.
        Vector3[] cardsPositions = Suits[_suit].GetPositions();

        foreach (var key in Suits[_suit].Cards)
        {
            key.GetRealCard().GetComponent<ReviewCardReal>().MoveToPosition(cardsPositions[iterator]);
            iterator += 1;
        }

        yield return null;
    }

    public ReviewCard getOnlyCard(Suit s)
    {
       // Throws InvalidOperationException if the suit has no cards.
       return Suits[s].Cards.First();
    }
}
