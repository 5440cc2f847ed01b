/*
 * Pooled placeholder for a card in the hand review, linked to a ReviewCardReal object that does
 * the drawing. Setting Card renames the object and caches its RectTransform, so it must come
 * before Pos is used. AssociateCard links the drawn card, and GetRealCard or ShowRealCard toggle
 * its visuals.
 */
using UnityEngine;
using ZentaRa.Model;
using PathologicalGames;

public class ReviewCard : MonoBehaviour {

	#region Fields

	const string tracePrefix = "[PLAYCARD] - ";

	Card _card = null;
	Position _position = Position.N;
	bool _isAssociated = false;

	public GameObject associatedCard;
    GameObject cardGo;
	RectTransform cardRt;
	#endregion

	#region Properties

	public Position CardPosition { 
		get 	{ return _position; 	}
		set 	{ _position = value; 	}
	}

	public Card Card {
		get 	{ return _card; 		}
		set
		{	_card = value;	InitCard();		}
	}

	public bool HasAssociatedCard {
		get 	{ return _isAssociated; }
		private set { _isAssociated = value;  	}
	}

	Vector2 Pos
	{
		get 	{ return cardRt.anchoredPosition;		}
		set		{ cardRt.anchoredPosition = value;		}
	}
	#endregion	

    /// <summary>
    /// Called by the PathologicalGames pool; on despawn the object goes back under the
    /// "reviewCards" pool's transform.
    /// </summary>
    void OnSpawned(SpawnPool pool)
    {

    }

    void OnDespawned(SpawnPool pool)
    {
        transform.SetParent(PoolManager.Pools["reviewCards"].transform, false);
    }

    #region Public Methods
    public void InitCard()
	{
		name = _card.ToString();
		cardRt = GetComponent<RectTransform>();
        HasAssociatedCard = false;
    }
    
	public Vector3 GetPosition()
	{
	    return new Vector3(transform.position.x, transform.position.y, 0f);
    }

	public GameObject GetRealCard()
	{
        ShowRealCard(true);
        return associatedCard;
	}

	/// <summary>
	/// A null argument clears the link and renames the object to mark it; otherwise the name
	/// follows Card, so Card should be set first.
	/// </summary>
	public void AssociateCard(GameObject _card)
	{
		if (_card != null)
		{
			HasAssociatedCard = true;
			gameObject.name = Card.ToString();
		}
		else
		{
			HasAssociatedCard = false;
			gameObject.name = "nullAssociate";
		}
		associatedCard = _card;
	}

	public void DestroyCard()
	{
        transform.SetParent(null, false);
        Destroy(gameObject);
	}

    /// <summary>
    /// Needs an associated object that has a ReviewCardReal component.
    /// </summary>
    public void ShowRealCard(bool _value)
    {
        associatedCard.GetComponent<ReviewCardReal>().ActivateCardElements(_value);
    }
	#endregion
}
