/*
 * Builds a text view of hands from a Position-to-cards dictionary, or from a PBN string converted
 * by Utils.PBNtoDictionary. Each entry of players is a hand whose children are suit rows, indexed
 * by the Suit enum value. Each row holds a template card label that is cloned once per card, named
 * after the card, given its value symbol, and then hidden. setLeadCard finds a card by that name,
 * bolds it and scales it in, so it only finds cards after generateHands has run.
 */
using System.Collections.Generic;
using ZentaRa.Model;
using ZentaRa.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using FenroTor;
using FenroTor.Scenes;
using Holoville.HOTween;

public class showCards : MonoBehaviour
{
    public GameObject[] players;
    private Dictionary<Position, List<Card>> hands;
    private bool generated;
    private Transform leadCardGO;
    private void Start()
    {

    }

    private void Update()
    {

    }

    public void generateHands()
    {
        generated = true;
        GameObject firstCard;
        GameObject cardInstance;
        List<Card> tempList;
        for (int i = 0; i < players.Length; i++)
        {
            for (int j = 0; j < players[i].transform.childCount; j++)
            {
                // Player index i is cast to Position and child index j is compared to a suit, so
                // the order of players and suit rows in the hierarchy must match those enums.
                tempList = hands[(Position)i].FindAll(x => (int)x.Suit == j);
                tempList.Reverse();
                // A suit with no cards hides its whole row.
                if (tempList.Count == 0)
                {
                    players[i].transform.GetChild(j).gameObject.SetActive(false);
                    continue;
                }
                firstCard = players[i].transform.GetChild(j).GetChild(0).GetChild(0).gameObject;
                foreach (Card c in tempList)
                {
                    cardInstance = Instantiate(firstCard);
                    cardInstance.transform.SetParent(firstCard.transform.parent, false);
                    cardInstance.name = c.getName();
                    cardInstance.GetComponent<TextMeshProUGUI>().text = Utils.getSymbolValue(c.Value);
                }
                firstCard.SetActive(false);
            }
        }
    }

    public void setLeadCard(Position p, Card leadCard)
    {
        Transform suit = players[(int)p].transform.GetChild((int)leadCard.Suit).GetChild(0);
        leadCardGO = suit.transform.FindChild(leadCard.getName());
        if (leadCardGO != null)
        {
            leadCardGO.GetComponent<TextMeshProUGUI>().fontStyle = FontStyles.Bold;
            // HOTween.From starts the card at double scale and bounces it back to its current
            // scale over half a second.
            HOTween.From(leadCardGO.GetComponent<RectTransform>(), 0.5f, new TweenParms().Prop("localScale", new Vector3(2f, 2f, 2f)).Ease(EaseType.EaseOutBounce));
        }
    }

    private void resetSize()
    {
        HOTween.To(leadCardGO.GetComponent<RectTransform>(), 0.5f, new TweenParms().Prop("localScale", new Vector3(1.05f, 1.05f, 1.05f)).Ease(EaseType.EaseOutBounce));
    }

    private void activePlayers()
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].SetActive(true);
        }

    }

    public void generateHands(Dictionary<Position, List<Card>> handsP)
    {
        hands = handsP;
        generateHands();
    }

    public void generateHands(string PBN)
    {
        generateHands(Utils.PBNtoDictionary(PBN));
    }
}
