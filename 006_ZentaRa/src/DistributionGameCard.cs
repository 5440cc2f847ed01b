/*
 * Card of the distribution minigame. DistributionGame gives the guessed suit's row 13 cards valued
 * 1 to 13 in sibling order, and gives the other rows value 0, which leaves them untappable.
 * Tapping a numbered card highlights it and every card before it and locks the row. Once the press
 * animation ends, the card reports its value as the guessed suit length to
 * DistributionGame.SelectAnswer, which may then mark the right card.
 */
using UnityEngine;
using UnityEngine.UI;
using ZentaRa;
using DG.Tweening;

public class DistributionGameCard : MonoBehaviour {

   public Image suit;
   public Image background;
   public Button button;

   private DistributionGame gameLogic;

   private RectTransform cardRt;
   private LayoutElement cardLe;

   /// <summary>
   /// Holds 0 for display-only cards; otherwise it holds the suit length this card stands for.
   /// </summary>
   private int cardValue;

   public DistributionGameCard() {
   }

   public int CardValue
   {
       get { return cardValue; }
   }

   private void Awake() 
   {
      // Get objects
      cardRt = GetComponent<RectTransform>();
      cardLe = GetComponent<LayoutElement>();

      // Card angle
      cardRt.localRotation = Quaternion.Euler(new Vector3(0,90,0));
   }

   public void SetSize(Vector2 _size)
   {
      cardLe.preferredHeight = _size.y;
      cardLe.preferredWidth = _size.x;
   }

   public void SetValue(DistributionGame _gameLogic, ZentaRa.Model.Suit _suit, int _value = 0)
   {
      gameLogic = _gameLogic;
      cardValue = _value;
      // Disable button if value is 0
      button.interactable = _value == 0 ? false : true;
      // Set suit
      SetSuit(_suit);    
   }

   public void SetValue(DistributionGame _gameLogic, Sprite _suit, int _value = 0)
   {
      gameLogic = _gameLogic;

      cardValue = _value;
      // Disable button if value is 0
      button.interactable = _value == 0 ? false : true;
      // Set suit
      SetSuit(_suit);    
   }

   private void SetSuit(ZentaRa.Model.Suit _suit)
   {
      // Load suit sprite
      Sprite suitSprite = Resources.Load<Sprite>("Sprites/Common/Suits/"+_suit.ToString()+"White");
      // A missing sprite only logs an error and leaves the image as it was.
      if (suitSprite)
      {
         suit.sprite = suitSprite;
         suit.enabled = true;
      }
      else{
         ZentaRa.Debug.LogError("Sprite not found");
      }    
   }

   private void SetSuit(Sprite _sprite)
   {
      suit.sprite = _sprite;
      suit.enabled = true;
   }

   public void ShowCard()
   {
      // Turns from the edge-on 90° set in Awake to face-on over 0.3 s.
      cardRt.DOLocalRotate(new Vector3(0,0,0), 0.3f).SetEase(Ease.OutBack);
   }

   public void SelectAnswer()
   {
      // Bip
      SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);

      foreach (Transform card in transform.parent)
      {
         // Values run from 1 to 13 by sibling index, so tapping the fifth card marks the first
         // five, showing a length of 5.
         if (card.GetSiblingIndex() <= transform.GetSiblingIndex())
         {
            card.GetComponent<DistributionGameCard>().MarkAsSelected(true);
         }
         // Block further taps in this row while the press animation runs
         card.GetComponent<DistributionGameCard>().EnableButton(false);
      }

      FenroTor.Functions.Animations.BtnPress(cardRt, () => 
      {
         // Select answer
         gameLogic.SelectAnswer(cardValue);
      });
   }

   public void MarkAsSelected(bool _marked)
   {
      // Background
      ColorBlock colorBlock = button.colors;
      // Both button tints become white whatever _marked is; only the suit and background colours
      // below depend on it.
      colorBlock.normalColor = Color.white;
      colorBlock.highlightedColor = Color.white;
      button.colors = colorBlock;
      // Suit
      suit.color = _marked ? Color.black : Color.white;
      background.color = _marked ? Color.white : Color.black;
   }  

   /// <summary>
   /// The right card gets the app colour lightened by 0.1 on a white face, unlike the black used
   /// for a selection.
   /// </summary>
   public void MarkAsRight(bool _marked)
   {
      // Background
      suit.color = _marked ? FenroTor.Values.Colors.LightenColor(FenroTor.Values.Colors.appColors[DataStorage.gameSettings.AppColor], 0.1f) : Color.white;
      background.color = _marked ? Color.white : Color.black;
   }

   public void EnableButton(bool _enable = true)
   {
       button.interactable = _enable;
   }

}
