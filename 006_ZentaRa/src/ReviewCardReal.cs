/*
 * Draws one card in the hand review as sprites and text. Setting Card loads the suit sprite,
 * writes the value symbol and colours both by suit. The pool hooks reset scale, fades, sorting
 * order and opener markers, so a reused card starts plain. Other methods tween position and
 * opacity with DOTween, raise the card's draw order, place an opener marker on a seat's side, and
 * find the scale at which the background reaches a given height.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using System.Collections;
using TMPro;
using ZentaRa.Model;
using ZentaRa.Utilities;
using FenroTor.Values;
using PathologicalGames;
using DG.Tweening;

public class ReviewCardReal : MonoBehaviour 
{
	const string tracePrefix = "[REVIEW CARD] - ";

	public SpriteRenderer openerVerticalMarker;
    public SpriteRenderer openerHorizontalMarker;

	public TextMeshPro cardValue;
	public SpriteRenderer cardSuit;
	public SpriteRenderer cardBg;

	Card _card;

	/// <summary>
	/// Set only through MarkAsPlayed.
	/// </summary>
	public bool IsPlayed;

	#region Properties
	public Card Card
	{
		get 	{ return _card;		}
		set
		{
			_card = value;
			InitCard();
		}
	}
	#endregion

	void OnSpawned(SpawnPool pool)
	{
        // The suit starts fully transparent; ShowSuit or CompactCard fades it back in.
        transform.localScale = ReviewHandLogic.CardSizeSmall;

		Color aux = cardSuit.color;
		aux.a = 0f;
		cardSuit.color = aux;
	}

    void OnDespawned(SpawnPool pool)
    {
        MarkAsPlayed(false);
        ResetOrderInLayer();
        ResetMarkedAsOpener();

        transform.SetParent(PoolManager.Pools["reviewCards"].transform, false);
    }

    #region Public methods
    /// <summary>
    /// Steps the scale by 1% until the background's world height crosses _size.y, then restores the
    /// old scale and returns the one it found; only the y size is used. A height of 2.0 and a
    /// target of 1.5 take 29 steps of 0.99, ending near 1.49.
    /// </summary>
    public Vector3 CalculateSize(Vector2 _size)
    {
        Vector3 savedScale = transform.localScale;
        
        float baseYBounds = cardBg.GetComponent<Renderer>().bounds.size.y;
        if (baseYBounds > _size.y)
        {
            // The loop relies on the renderer bounds following the changed scale at once.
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

        transform.localScale = savedScale;

        return realCardScale;
    }

    // Use this for initialization
    private void InitCard()
    {
        // The object name joins the suit and value strings.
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
        // A missing sprite is logged and the previous sprite is kept.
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
        transform.DOLocalMove(_position, 0.2f);
    }

    /// <summary>
    /// Coroutine; it only runs when started with StartCoroutine.
    /// </summary>
    public IEnumerator MoveToPositionDelayed(Vector3 _position, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        transform.DOLocalMove(_position, 0.2f);
    }

    /// <summary>
    /// W and E use the vertical marker shifted 0.75 sideways; N and S use the horizontal one
    /// shifted 0.9 up or down.
    /// </summary>
    public void MarkAsOpener(bool _value, Position _position)
    {
        Vector3 localOffset = Vector3.zero;
        GameObject marker = null;
        switch (_position)
        {
            case Position.W:
                marker = openerVerticalMarker.gameObject;
                localOffset += new Vector3(-0.75f, 0f, 0f);
                break;
            case Position.S:
                marker = openerHorizontalMarker.gameObject;
                localOffset += new Vector3(0f, -0.9f, 0f);
                break;
            case Position.N:
                marker = openerHorizontalMarker.gameObject;
                localOffset += new Vector3(0f, 0.9f, 0f);
                break;
            case Position.E:
                marker = openerVerticalMarker.gameObject;
                localOffset += new Vector3(0.75f, 0f, 0f);
                break;
            default:
                break;
        }

        // Resetting to zero first stops repeated calls from stacking offsets.
        marker.transform.localPosition = Vector3.zero;

        if (_value)
        {
            marker.transform.localPosition = marker.transform.localPosition + localOffset;

            ZentaRa.Debug.Log("opener position " + localOffset.ToString());
        }
        else
        {
            // When hiding, the marker ends at the opposite offset, but it is deactivated right
            // after.
            marker.transform.localPosition = marker.transform.localPosition - localOffset;
        }

        marker.gameObject.SetActive(_value);
    }

    void ResetMarkedAsOpener()
    {
        openerHorizontalMarker.transform.localPosition = Vector3.zero;
        openerHorizontalMarker.gameObject.SetActive(false);
        openerVerticalMarker.transform.localPosition = Vector3.zero;
        openerVerticalMarker.gameObject.SetActive(false);
    }

    public void MarkAsPlayed(bool _value)
    {
        IsPlayed = _value;
        // Played cards fade their value to 35% opacity; the suit has its own call,
        // MarkSuitAsPlayed.
        float targetOpacity = (_value) ? 0.35f : 1f;

        cardValue.DOFade(targetOpacity, 0.2f);
    }

    public void MarkSuitAsPlayed(bool _value)
    {
        float targetOpacity = (_value) ? 0.35f : 1f;

        cardSuit.DOFade(targetOpacity, 0.2f);
    }

    public void ChangeOrderInLayer()
    {
        // Background 23 and symbols 25 draw the card above cards at the reset values of 10 and 11.
        cardBg.sortingOrder = 23;
        cardValue.sortingOrder = 25;
        cardSuit.sortingOrder = 25;
    }

    public void ResetOrderInLayer()
    {
        cardBg.sortingOrder = 10;
        cardValue.sortingOrder = 11;
        cardSuit.sortingOrder = 11;
    }
    #endregion
}
