using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZentaRa.Model;
using ZentaRa;
using DG.Tweening;
using PathologicalGames;
using UnityEngine.UI;

public class LearnCard : MonoBehaviour {

	const string tracePrefix = "<b>[LEARN CARD]</b> - ";

	private Card _card;
	private bool _isAssociated;

	public GameObject associatedCard;
	private LayoutElement cardLe;

	/// <summary>
	/// The setter runs InitCard, which fills cardLe; SetLeValues needs that to have happened first.
	/// </summary>
	public Card Card
	{
		get
		{
			return _card;
		}
		set
		{
			_card = value;
			InitCard();
		}
	}

	public bool HasAssociatedCard
	{
		get
		{
			return _isAssociated;
		}
		private set
		{
			_isAssociated = value;
		}
	}

	public void InitCard()
	{
		name = _card.ToString();

		cardLe = GetComponent<LayoutElement>();
		
		HasAssociatedCard = false;

		// Width and height both come from the normal card's LayoutElement, so every card starts
		// the same size as that template.
		SetLeValues(LearningManagerRefs.learningManager.normalCardRT.GetComponent<LayoutElement>().preferredWidth, LearningManagerRefs.learningManager.normalCardRT.GetComponent<LayoutElement>().preferredHeight);

		SetSuit(Card.Suit);
		SetValue(Card.Value);
		SetColor();
	}

	/// <summary>
	/// Min and preferred are set to the same value, so the layout neither shrinks nor stretches the
	/// card past this size.
	/// </summary>
	public void SetLeValues(float width, float height)
	{
		cardLe.minWidth = width;
		cardLe.preferredWidth = width;
		cardLe.minHeight = height;
		cardLe.preferredHeight = height;
	}

	/// <summary>
	/// Drops z so the linked real card is moved in the layout's plane.
	/// </summary>
	public Vector3 GetPosition()
	{
		return new Vector3(transform.position.x, transform.position.y, 0f);
	}

	public GameObject GetRealCard()
	{
		return associatedCard;
	}

	public void SetSuit(Suit s)
	{
		
	}
		
	public void SetValue(int value)
	{
		
	}

	private void SetColor()
	{
		
	}

	public void setAlpha(float alpha)
	{

	}

	public void AssociateCard(GameObject _card)
	{
		HasAssociatedCard = true;
		associatedCard = _card;
		gameObject.name = Card.ToString();
	}

	/// <summary>
	/// With _withAnim false, every fade passes _immediately true and finishes at once.
	/// </summary>
	public IEnumerator ShowRealCard(bool _show, bool _showSuit = false, bool _withAnim = false)
	{
		LearnCardReal realCard = associatedCard.GetComponent<LearnCardReal>();

		if(_show)
		{
			if(_showSuit)
			{
				realCard.ActivateCardElements(_show);

				StartCoroutine(realCard.ShowCardElements(_show, !_withAnim));
			}
			else
			{
				// Without the suit, the suit is switched off and set transparent at once;
				// background and value are switched on and faded in.
				realCard.ActivateSuit(!_show);

				StartCoroutine(realCard.ShowSuit(!_show, true));

				realCard.ActivateBg(_show);
				realCard.ActivateValue(_show);

				StartCoroutine(realCard.ShowBg(_show, !_withAnim));
				StartCoroutine(realCard.ShowValue(_show, !_withAnim));
			}
		}
		else
		{
			// When hiding, this waits for the fades before deactivating, so the fade-out can be
			// seen before the elements vanish.
			yield return StartCoroutine(realCard.ShowCardElements(_show, !_withAnim));
			realCard.ActivateCardElements(_show);
		}
	}
}
