using System;
using System.Text;
using ZentaRa.Client;
using ZentaRa.Model;
using ZentaRa.Play;
using FenroTor.Definitions;

/// <summary>
/// The double-dummy table of one deal in one game mode: the tricks each seat takes as declarer in
/// each strain, and the highest contract that makes.
/// </summary>
[Serializable]
public class MaxTricks
{
    public int idDeal;
    public gamesMode mode;

    // [strain, seat], by the values of BidSuit and Position.
    private readonly int[,] tricks = new int[5, 4];
    private readonly int[,] contracts = new int[5, 4];

    public MaxTricks(BestContract best, Deal deal, gamesMode mode)
    {
        this.idDeal = deal != null ? deal.getId() : -1;
        this.mode = mode;
        foreach (BidSuit suit in Enum.GetValues(typeof(BidSuit)))
        {
            foreach (Position pos in Enum.GetValues(typeof(Position)))
            {
                tricks[(int)suit, (int)pos] = best.getAllMaxTricks(suit, pos);
                contracts[(int)suit, (int)pos] = best.getMaxContract(suit, pos);
            }
        }
    }

    public int Tricks(BidSuit suit, Position declarer)
    {
        return tricks[(int)suit, (int)declarer];
    }

    /// <summary>
    /// The level of the highest making contract, 0 when none makes.
    /// </summary>
    public int MaxContract(BidSuit suit, Position declarer)
    {
        return contracts[(int)suit, (int)declarer];
    }

    public override string ToString()
    {
        StringBuilder text = new StringBuilder("deal " + idDeal + ":");
        foreach (Position pos in Enum.GetValues(typeof(Position)))
        {
            text.Append(" " + pos);
            foreach (BidSuit suit in Enum.GetValues(typeof(BidSuit)))
            {
                text.Append(" " + Tricks(suit, pos));
            }
        }
        return text.ToString();
    }
}
