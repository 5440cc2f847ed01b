/*
 * Bid card for the convention minigame. It starts turned edge-on and is filled either with a level
 * plus a suit icon or with a pass/double/redouble letter. It is always drawn white on black and
 * flips into view when ShowCard is called.
 */
using UnityEngine;
using UnityEngine.UI;
using ZentaRa;
using DG.Tweening;

public class ConventionGameBidcard : Bidcard {
    
   private ConventionGame gameLogic;

   public ConventionGameBidcard() {
    }

   private void Awake() 
   {
      bidcardType = BidcardType.Played;
      // A 90° turn on Y hides the card edge-on until ShowCard rotates it back to 0°.
      rectTransform.localRotation = Quaternion.Euler(new Vector3(0,90,0));
   }

   public void SetSize(Vector2 _size)
   {
      base.SetSize(_size);
   }

   public void SetValue(ConventionGame _gameLogic, ZentaRa.Model.BidSuit _bidsuit, int _value = 0)
   {
      gameLogic = _gameLogic;
      // The suit is an inline TextMeshPro sprite tag taken from the atlas, so level 3 gives
      // "3<sprite=N>", where N is that suit's atlas id.
      value.text = _value.ToString()+"<sprite="+FenroTor.Tools.Atlas.BidSuitToAtlasId(_bidsuit, true)+">";
      // Adjust value size by vertalign state
      AlterValueSize();  
      ForceBlackAndWhite();
   }

   public void SetValue(ConventionGame _gameLogic, ZentaRa.Model.Special _special)
   {
      gameLogic = _gameLogic;

      switch(_special)
      {
         case ZentaRa.Model.Special.PASS:
            value.text = "P";
            break;
         case ZentaRa.Model.Special.X:
            value.text = "X";
            break;
         case ZentaRa.Model.Special.XX:
            value.text = "XX";
            break;
      }
      // Adjust value size by vertalign state
      AlterValueSize();   
      ForceBlackAndWhite();
   }

   public void ShowCard()
   {
      rectTransform.DOLocalRotate(new Vector3(0,0,0), 0.3f).SetEase(Ease.OutBack);
   }

   private void ForceBlackAndWhite()
   {
      value.color = Color.white;
      background.color = Color.black;
   }

}
