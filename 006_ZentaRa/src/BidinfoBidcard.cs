/*
 * Shows a bid card in the bid info view. Awake marks its type as Bidinfo, and Init names the card,
 * resets the value text's font size, and displays either its special value or its value and suit.
 */
using UnityEngine;
using TMPro;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;

public class BidinfoBidcard : Bidcard
{
    private const string tracePrefix = "[BIDINFO BIDCARD] - ";

    public void Awake()
    {
        bidcardType = BidcardType.Bidinfo;
    }

    public void Init(ZentaRa.Bidding.ExtendedModel.BidCard _bidcard)
    {
        card = _bidcard;
        this.name = card.ToString();
        value.GetComponent<FontSize>().ResetFontSize();
        
        if (card.IsSpecial)
        {
            SetValue(card.Special);
        }
        else
        {
            SetValue(card.Value, card.BidSuit);
        }
    }

    public void EnablePlayBidcard(bool _enable)
    {
        EnableButton(_enable);
    }

    public void SetSize(Vector2 _size)
    {
        base.SetSize(_size);
    }

}
