/*
 * Answer button of the convention minigame, holding one convention string. A tap locks every
 * answer button and bolds this one, and after the press animation it passes its string to
 * ConventionGame.SelectAnswer, which can later highlight the right button through MarkAsRight.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConventionGameBtn : MonoBehaviour {

   public TextMeshProUGUI value;

   private ConventionGame gameLogic;

   private RectTransform buttonRt;
   private LayoutElement buttonLe;

   private string answer;

   public ConventionGameBtn() {
    }

    public string Convention
    {
        get { return answer; }
    }

   private void Awake() 
   {
      buttonRt = GetComponent<RectTransform>();
      buttonLe = GetComponent<LayoutElement>();
   }

   /// <summary>
   /// Only the height is set; the width is left to the layout.
   /// </summary>
   public void SetSize(Vector2 _size)
   {
       buttonLe.preferredHeight = _size.y;
   }

   public void SetValue(ConventionGame _gameLogic, string _convention)
   {
      gameLogic = _gameLogic;
      answer = _convention;
      value.text = _convention.ToString();
   }

   /// <summary>
   /// SetValue must have run first, since the press callback uses gameLogic and answer.
   /// </summary>
   public void SelectConvention()
   {
      // Bip
      SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);
      // Mark as selected
      MarkAsSelected(true);
      // Block further taps on the answers while the press animation runs
      foreach (Transform btn in transform.parent)
      {
         // Every sibling under the same parent must carry a ConventionGameBtn, or GetComponent
         // returns null and this throws.
         btn.GetComponent<ConventionGameBtn>().EnableButton(false);
      }
      // Press
      FenroTor.Functions.Animations.BtnPress(buttonRt, () => 
      {
         // Select answer
         gameLogic.SelectAnswer(answer);
      });
   }

   private void MarkAsSelected(bool _marked)
   {
      value.fontStyle = _marked ? FontStyles.Bold : FontStyles.Normal;
   }

   public void MarkAsRight(bool _marked)
   {
      value.fontStyle = _marked ? FontStyles.Bold : FontStyles.Normal;
      // Passing false restores normal weight and white text.
      value.color = _marked ? FenroTor.Values.Colors.LightenColor(FenroTor.Values.Colors.appColors[DataStorage.gameSettings.AppColor], 0.35f) : Color.white;
   }

   public void EnableButton(bool _enable = true)
   {
       gameObject.GetComponent<Button>().interactable = _enable;
   }

}
