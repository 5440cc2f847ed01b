using System.Collections.Generic;
using UnityEngine;
using ZentaRa.Model;
using ZentaRa.Utilities;

// The half of PlayLogic that builds the four hands and turns the table for an inverted North.
public partial class PlayLogic
{
    /// <summary>
    /// Each entry of playersLayoutGo ("playerLayout" plus its seat) holds the hand of that seat,
    /// dealt from what Play still holds, so a resumed deal shows only the cards left. Every hand
    /// starts hidden; the hand the human plays from the start (North when North declares,
    /// otherwise South) is shown at once, the dummy later by awakeTheDead.
    /// </summary>
    void InitPlayers()
    {
        Players = new Dictionary<Position, PlayPlayer>();

        foreach (GameObject layout in playersLayoutGo)
        {
            Position pos = Utils.stringToPosition(layout.name.Substring(layout.name.Length - 1, 1));
            PlayPlayer player = layout.GetComponent<PlayPlayer>();
            if (player == null)
                player = layout.AddComponent<PlayPlayer>();

            player.InitPlayer(pos, Play.getHand(pos));
            player.InitOwner();
            player.ShowPlayer(false);

            Players.Add(pos, player);
        }

        StartCoroutine(Players[(Declarer == Position.N) ? Position.N : Position.S].AwakePlayer());
    }

    /// <summary>
    /// Swaps the places of partners' layouts (N with S, E with W), so an inverted North plays at
    /// the bottom of the screen.
    /// </summary>
    void AlterLayoutsPositions()
    {
        SwapPartnersPlaces(GameObject.Find("playerLayout" + Position.N), GameObject.Find("playerLayout" + Position.S));
        SwapPartnersPlaces(GameObject.Find("playerLayout" + Position.E), GameObject.Find("playerLayout" + Position.W));
    }

    /// <summary>
    /// Swaps the places of partners' contract cards on the table ("bid" plus the seat), so the
    /// contract sits by an inverted North.
    /// </summary>
    void AlterBidsPositions()
    {
        Transform bidHolder = PlayManagerRefs.tableManager.bidHolder.transform;

        SwapPartnersPlaces(bidHolder.Find("bid" + Position.N).gameObject, bidHolder.Find("bid" + Position.S).gameObject);
        SwapPartnersPlaces(bidHolder.Find("bid" + Position.E).gameObject, bidHolder.Find("bid" + Position.W).gameObject);
    }

    void SwapPartnersPlaces(GameObject _a, GameObject _b)
    {
        RectTransform a = _a.GetComponent<RectTransform>();
        RectTransform b = _b.GetComponent<RectTransform>();

        Vector2 anchorMin = a.anchorMin;
        Vector2 anchorMax = a.anchorMax;
        Vector2 pivot = a.pivot;
        Vector2 anchoredPosition = a.anchoredPosition;

        a.anchorMin = b.anchorMin;
        a.anchorMax = b.anchorMax;
        a.pivot = b.pivot;
        a.anchoredPosition = b.anchoredPosition;

        b.anchorMin = anchorMin;
        b.anchorMax = anchorMax;
        b.pivot = pivot;
        b.anchoredPosition = anchoredPosition;
    }
}
