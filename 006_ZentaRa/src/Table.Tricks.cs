using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZentaRa.Model;

// The half of Table that reads where the played cards go and keeps them there.
public partial class Table
{
    /// <summary>
    /// _tricksPositions is in seat order (PlayLogic reads it by (int)Position and swaps its
    /// partners for an inverted North): entry i is where (Position)i plays its card.
    /// </summary>
    void InitTrickPositions()
    {
        trickPositions = new Dictionary<Position, Vector3>();

        for (int i = 0; i < _tricksPositions.Length; i++)
        {
            trickPositions.Add((Position)i, _tricksPositions[i].transform.position);
        }
    }

    /// <summary>
    /// Puts every card of the trick holder back on its player's trick position, which a squash of
    /// the holder (showBidding) or a move cut short may have left astray. The player of a card is
    /// found in the last trick.
    /// </summary>
    void RectifyTrickCards()
    {
        if (PlayManagerRefs.playManager.Play.allPlayedTricks().Count == 0)
            return;

        Trick lastTrick = PlayManagerRefs.playManager.Play.allPlayedTricks().Last();

        foreach (Transform card in trickHolder)
        {
            Card realCard = card.GetComponent<PlayCardReal>().Card;

            foreach (KeyValuePair<Position, Vector3> trickPosition in trickPositions)
            {
                if (lastTrick.getCard(trickPosition.Key) != null && lastTrick.getCard(trickPosition.Key).ToString() == realCard.ToString())
                {
                    card.position = trickPosition.Value;
                }
            }
        }
    }
}
