/*
 * Button feedback tweens built with DOTween. A press scales the button to 92.5% of its current
 * scale over 0.07s and yoyos back. Overloads then load a scene by name or invoke an afterPress
 * callback. An error tween instead shakes the button sideways before invoking its callback.
 */
using UnityEngine;
using DG.Tweening;

namespace FenroTor.Functions {
	public class Animations {
		private const float btnPressDuration = 0.07f;
		private const float btnErrorDuration = 0.01f;
		private const float btnSizePercentage = 0.925f;

		private const string tracePrefix = "[ANIMATIONS] - ";

		public Animations () {
		}

		public static void BtnPress(RectTransform _rectTrans) {
			// Two yoyo loops play shrink then return, so a press lasts about 0.14s. The target is
			// computed from the scale at call time.
			_rectTrans.DOScale(_rectTrans.localScale * btnSizePercentage, btnPressDuration).SetEase(Ease.OutSine).SetLoops(2, LoopType.Yoyo);
		}
		
		public static void BtnPress(RectTransform _rectTrans, string _level) {
			BtnPress(_rectTrans, false, _level);
		}

		public static void BtnPress(RectTransform _rectTrans, bool _doColor, string _level) {
			_rectTrans.DOScale(_rectTrans.localScale * btnSizePercentage, btnPressDuration).SetEase(Ease.OutSine).SetLoops(2, LoopType.Yoyo).OnComplete(() => Application.LoadLevel(_level));
		}
		
		public static void BtnPress(RectTransform _rectTrans, afterPress _doafter) {
			BtnPress(_rectTrans, false, _doafter);
		}
		public static void BtnPress(RectTransform _rectTrans, bool _doColor, afterPress _doafter) {
			_rectTrans.DOScale(_rectTrans.localScale * btnSizePercentage, btnPressDuration).SetEase(Ease.OutSine).SetLoops(2, LoopType.Yoyo).OnComplete(() => _doafter());
		}
		
		public static void BtnError(RectTransform _rectTrans, afterPress _doafter) {
			// Shakes for 0.01s along x only, with strength 1, vibrato 10 and randomness 90, with
			// snapping off. It runs the callback when done.
			_rectTrans.DOShakePosition(btnErrorDuration, new Vector3(1,0,0), 10, 90, false).SetEase(Ease.OutSine).OnComplete(() => _doafter());
		}
	}
}
