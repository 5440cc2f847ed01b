/*
 * Face card of the points minigame that shows its letter as text, takes its size from the
 * manager's measurements and flips into view.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class PointsGameCard : MonoBehaviour {

   public TextMeshProUGUI value;

   private RectTransform cardRt;
   private LayoutElement cardLe;

   public PointsGameCard() {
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

   public void SetValue(string _value)
   {
      value.text = _value;        
   }

   public void ShowCard()
   {
      // Turns from the edge-on 90° set in Awake to face-on in 0.3 s with an overshooting ease.
      cardRt.DOLocalRotate(new Vector3(0,0,0), 0.3f).SetEase(Ease.OutBack);
   }

}
