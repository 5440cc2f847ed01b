/*
 * Numbered answer button of the points minigame. A tap locks all answer buttons and highlights
 * this one, and after the press animation it passes its number to PointsGame.SelectAnswer, which
 * compares Answer with the hand's total to find and mark the right button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PointsGameBtn : MonoBehaviour {

   public TextMeshProUGUI value;
   public GameObject background;

   private PointsGame gameLogic;

   private RectTransform buttonRt;
   private LayoutElement buttonLe;

   private int answer;

   public PointsGameBtn() {
    }

   public int Answer
   {
       get { return answer; }
   }

   private void Awake() 
   {
      buttonRt = GetComponent<RectTransform>();
      buttonLe = GetComponent<LayoutElement>();
   }

   public void SetSize(Vector2 _size)
   {
       buttonLe.preferredHeight = _size.y;
       buttonLe.preferredWidth = _size.x;
   }

   public void SetValue(PointsGame _gameLogic, int _value)
   {
      gameLogic = _gameLogic;
      answer = _value;
      value.text = _value.ToString();
   }

   public void SelectCard()
   {
      // Bip
      SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);

      // Mark as selected
      MarkAsSelected(true);

      // Block further taps on the answers while the press animation runs
      foreach (Transform btn in transform.parent)
      {
         // Each sibling must carry a PointsGameBtn, or this throws on a null component.
         btn.GetComponent<PointsGameBtn>().EnableButton(false);
      }

      // Press
      FenroTor.Functions.Animations.BtnPress(buttonRt, () => 
      {
         // Select answer
         gameLogic.SelectAnswer(answer);
      });
   }

   public void EnableButton(bool _enable = true)
   {
       GetComponent<Button>().interactable = _enable;
   }

   private void MarkAsSelected(bool _marked)
   {
      // A selection shows the background and turns the number black so it stands out on it.
      value.color = _marked ? Color.black : Color.white;
      background.SetActive(_marked);
   }

   public void MarkAsRight(bool _marked)
   {
       // The right answer's background takes the app colour lightened by 0.2; false hides the
       // background again.
       background.GetComponent<Image>().color = _marked ? FenroTor.Values.Colors.LightenColor(FenroTor.Values.Colors.appColors[DataStorage.gameSettings.AppColor], 0.2f) : Color.white;
       background.SetActive(_marked);
   }

}
