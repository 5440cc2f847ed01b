using System.Collections.Generic;
using UnityEngine;
using ZentaRa.Model;

// The half of ReviewHandLogic that builds the four hands of the reviewed deal.
public partial class ReviewHandLogic
{
    /// <summary>
    /// Each entry of playersLayout carries the ReviewPlayer of its seat (read from its name in
    /// ReviewPlayer.Awake), laid out and dealt its hand. Real cards come later, in LoadReview.
    /// </summary>
    public void InitPlayers(Dictionary<Position, List<Card>> _hands)
    {
        Players = new Dictionary<Position, ReviewPlayer>();

        foreach (GameObject layout in playersLayout)
        {
            ReviewPlayer player = layout.GetComponent<ReviewPlayer>();

            player.InitLayout();
            player.InitPlayer(_hands[player.Position]);

            Players.Add(player.Position, player);
        }
    }
}
