using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ZentaRa.Model;

/// <summary>
/// A layout cell of a hand in card play, linked to its visible PlayCardReal through
/// associatedCard.
/// </summary>
public class PlayCard : MonoBehaviour {

	#region Fields

	const string tracePrefix = "[PLAYCARD] - ";

	Card _card = null;
	bool _isAssociated = false;

	public GameObject associatedCard;
	LayoutElement cardLe;
	#endregion

	#region Properties

	public Card Card {
		get 	{ return _card; 		}
		// Setting Card runs InitCard, which also clears the association flag.
		set
		{	_card = value;	InitCard();		}
	}

	public bool HasAssociatedCard {
		get 	{ return _isAssociated; }
		private set { _isAssociated = value;  	}
	}
	#endregion

	#region Public Methods
	public void InitCard()
	{
		name = _card.ToString();
		cardLe = GetComponent<LayoutElement>();
		HasAssociatedCard = false;
	}

	public void SetLeValues(float width, float height)
	{
		cardLe.minWidth = width;
		cardLe.preferredWidth = width;
		cardLe.minHeight = height;
		cardLe.preferredHeight = height;
	}

	public Vector3 GetPosition()
	{
		// Z is dropped so positions compare in the 2D plane only.
		return new Vector3(transform.position.x, transform.position.y, 0f);
	}

	public GameObject GetRealCard()
	{
		return associatedCard;
	}

	public void AssociateCard(GameObject _card)
	{
		HasAssociatedCard = true;
		associatedCard = _card;
		gameObject.name = Card.ToString();
	}

	public void ShowRealCard(bool _value)
	{
		associatedCard.GetComponent<PlayCardReal>().ActivateCardElements(_value);
	}

	public void ActivateCard(bool _value)
	{
		GetComponent<Button>().interactable = _value;
	}

	public void CompactCard(bool _value)
	{
		if (HasAssociatedCard)
		{
			associatedCard.GetComponent<PlayCardReal>().CompactCard(_value);
		}
	}

	public void DestroyCard()
	{
		transform.SetParent(null, false);
		Destroy(gameObject);
	}

	/// <summary>
	/// Tap on the card button (wired in the prefab).
	/// </summary>
	public void PlayCardBtn()
	{
		StartCoroutine(Play(0f));
	}

	/// <summary>
	/// Plays this card for the human after _delay: the cell leaves its suit (as PlaySuit.GetRobotCard
	/// does for the robots) and the real card goes to the table.
	/// </summary>
	public IEnumerator Play(float _delay)
	{
		ActivateCard(false);
		yield return new WaitForSeconds(_delay);

		PlaySuit suit = transform.parent.GetComponent<PlaySuit>();
		Card card = Card;
		GameObject realCard = associatedCard;

		ShowRealCard(true);
		suit.DeleteCard(card);
		realCard.GetComponent<PlayCardReal>().ShowSuit(true);
		DestroyCard();

		PlayManagerRefs.playManager.PlayTurnHumanResultWrapper(realCard, card);
	}
	#endregion
}
