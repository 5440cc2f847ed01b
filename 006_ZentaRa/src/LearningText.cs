using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

/// <summary>
/// Shows one lesson hint at a time, fading both the text and its holder in and out together.
/// </summary>
public class LearningText : MonoBehaviour {
	private const string tracePrefix = "<b>[LEARN TEXT]</b> - ";

	public GameObject lessonTextHolder;
	public TextMeshProUGUI lessonText;

	Sequence lessonTextSequence;

	void Start() {
		InitLayout();
	}

	// Init the component layout
	public void InitLayout() {
		// Padding is 3.5% of screen height on every side, e.g. a 1920 px tall screen gives
		// (int)67.2 = 67 px.
		int _borders = (int)(ResolutionManager.Instance.ScreenSizePx.y * 0.035f);
		lessonTextHolder.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(_borders, _borders, _borders, _borders);
	}

	// Set the text with a string as a parameter
	public void SetLessonText(string _text = "") {
		lessonText.text = _text;
	}

	// Show the text for the specified duration
	public void ShowLessonText(float _duration = 5f, bool _immediately = false) {
		// With the default 5 s, the fade-in runs 0–0.25 s and the fade-out runs 4.5–4.75 s. With
		// _immediately, every fade takes 0 s.
		if (lessonTextSequence != null && lessonTextSequence.IsActive()) lessonTextSequence.Kill();
		lessonTextSequence = DOTween.Sequence();
		lessonTextSequence.Insert(0f, lessonText.DOFade(1f, _immediately ? 0f : 0.25f));
		lessonTextSequence.Insert(0f, lessonTextHolder.GetComponent<CanvasGroup>().DOFade(1f, _immediately ? 0f : 0.25f));
		// The text is cleared only once the fade-out ends, so it never goes blank while still
		// visible.
		lessonTextSequence.Insert(_duration - 0.5f, lessonText.DOFade(0f, _immediately ? 0f : 0.25f).OnComplete(() => {
			SetLessonText();
		}));
		lessonTextSequence.Insert(_duration - 0.5f, lessonTextHolder.GetComponent<CanvasGroup>().DOFade(0f, _immediately ? 0f : 0.25f));
	}

	// Hide the text instantly
	public void HideLessonText() {
		// Completing jumps to the sequence's end state, so the text ends up faded out and cleared.
		if (lessonTextSequence.IsPlaying() || !lessonTextSequence.IsComplete()) {
			lessonTextSequence.Complete();
		}
	}

	// Return in visibility status of the lesson text
	public bool IsLessonTextVisible() {
		// Only exact full alpha counts, so a hint that is mid-fade reports as not visible.
		return lessonText.alpha == 1f && lessonTextHolder.GetComponent<CanvasGroup>().alpha == 1f;
	}

	// Alters the position of the control text, so it wont overlap with some panels
	public void AlterPosition(bool _moveDown) {
		RectTransform _rt = lessonTextHolder.GetComponent<RectTransform>();
		// Both anchors get the same y, pinning the holder at 45% or 60% of its parent's height.
		_rt.anchorMax = new Vector2(_rt.anchorMax.x, _moveDown ? 0.45f : 0.6f);
		_rt.anchorMin = new Vector2(_rt.anchorMin.x, _moveDown ? 0.45f : 0.6f);
	}
}
