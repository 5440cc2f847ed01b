/*
 * Draws a Card as a suit sprite, a value text and a background: assigning Card renames the
 * GameObject and refreshes suit, value and colour, while the pool callbacks reset the scale on
 * spawn and put the card back under its pool on despawn. CalculateSize measures rather than
 * resizes, and the fade and move calls start DOTween tweens that keep running after the call
 * returns.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using TMPro;
using ZentaRa.Model;
using ZentaRa.Utilities;
using FenroTor.Values;
using PathologicalGames;
using DG.Tweening;

/// <summary>
/// The visible card of card play (prefab Play/PlayCard), reused through the "playcards" pool.
/// </summary>
public class PlayCardReal : MonoBehaviour 
{
	const string tracePrefix = "[PLAY CARD] - ";

	public TextMeshPro cardValue;
	public SpriteRenderer cardSuit;
	public SpriteRenderer cardBg;

	Card _card;

	#region Properties
	public Card Card
	{
		get 	{ return _card;		}
		set
		{
			_card = value;
			// Every assignment repaints the card, so a pooled card shows its new card as soon as
			// it is set.
			InitCard();
		}
	}
	#endregion

	/// <summary>
	/// Spawned cards start at the small size, whatever scale their last use left.
	/// </summary>
	void OnSpawned(SpawnPool pool)
	{
        transform.localScale = PlayManagerRefs.playManager.cardSizeSmall;
	}

    void OnDespawned(SpawnPool pool)
    {
        // With worldPositionStays false the card keeps its local position, rotation and scale, now
        // relative to the pool's transform.
        transform.SetParent(PoolManager.Pools["playcards"].transform, false);
    }

    #region Public methods
    /// <summary>
    /// Finds the scale at which the background height reaches _size.y in 1% steps, then restores
    /// the scale and returns the result.
    /// </summary>
    public Vector3 CalculateSize(Vector2 _size)
    {
        Vector3 savedScale = transform.localScale;
        
        float baseYBounds = cardBg.GetComponent<Renderer>().bounds.size.y;
        // Each loop stops at the first step past the target, so the result overshoots by less than
        // one step: a height of 1.0 aimed at 1.05 takes five 1% steps and ends near 1.051.
        if (baseYBounds > _size.y)
        {
            while (cardBg.GetComponent<Renderer>().bounds.size.y > _size.y)
            {
                transform.localScale = transform.localScale * 0.99f;
            }
        }
        else if (baseYBounds < _size.y)
        {
            while (cardBg.GetComponent<Renderer>().bounds.size.y < _size.y)
            {
                transform.localScale = transform.localScale * 1.01f;
            }
        }

        Vector3 realCardScale = transform.localScale;

        // Restoring the scale leaves the card as it was; only the returned value carries the size
        // found.
        transform.localScale = savedScale;

        return realCardScale;
    }

    private void InitCard()
    {
        name = Card.Suit.ToString() + Card.Value.ToString();
        
        SetSuit(Card.Suit);
        SetValue(Card.Value);
        SetColor();
    }

    public void ActivateCardElements(bool _value)
    {
        cardValue.gameObject.SetActive(_value);
        cardSuit.gameObject.SetActive(_value);
        cardBg.gameObject.SetActive(_value);
    }

    public void SetSuit(Suit s)
    {
        // The sprite name is the suit's enum name followed by White; if none loads, the old sprite
        // stays, which on a pooled card is the previous card's suit.
        Sprite spr = Resources.Load<Sprite>("Sprites/Common/Suits/" + s.ToString() + "White");
        if (spr)
        {
            cardSuit.sprite = spr;
        }
        else
        {
            ZentaRa.Debug.LogError("Sprite not found", this);
        }
    }

    public void SetValue(int value)
    {
        cardValue.text = Utils.getSymbolValue(value);      
    }

    void SetColor()
    {
        cardValue.color = Colors.suitColors[Card.Suit];
        cardSuit.color = Colors.suitColors[Card.Suit];
    }

    /// <summary>
    /// Compacting only fades the suit in or out; the value and background are left as they are.
    /// </summary>
    public void CompactCard(bool _value)
    {
        ShowSuit(_value);
    }

    public void ShowSuit(bool _value)
    {
        float opacityTarget = (_value) ? 1f : 0f;
        cardSuit.DOFade(opacityTarget, 0.25f);
    }

    public void MoveToPosition(Vector3 _position)
    {
        transform.DOMove(_position, 0.2f);
    }
    #endregion
}
