using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ZentaRa.Client;
using ZentaRa.Model;
using System;
using ZentaRa.Utilities;
using ZentaRa;
using ZentaRa.ConnectionManager;
using FenroTor;
using FenroTor.Definitions;
using FenroTor.Scenes;
using FenroTor.Sound;
using DG.Tweening;
using TMPro;
using System.Collections.Generic;
using Debug = ZentaRa.Debug;
using Functions = FenroTor.Functions;

public class LearningConclusion : MonoBehaviour {

	#region CONST
	private const string tracePrefix = "<b>[LEARN CONCLUSION]</b> - ";
	#endregion

	#region VARIABLES
	// Serialized
	public GameObject lessonConclusionHolder; // Lesson conclusion holder (title and text)
	public GameObject lessonConclusionTextHolder; // Holder of lesson conclusion text
	public TextMeshProUGUI lessonConclusionText; // Text holder of lesson's conclusion
	public GameObject conclusionButtons; // Holder of the conlcusion buttons (restart, play this hand and continue)
	#endregion

	#region MONOBEHAVIOUR_FUNCIONS
	/// <summary>
	/// Sizes from the screen are set in Awake. Start then copies rect sizes and enables the layout
	/// groups, in that order.
	/// </summary>
	private void Awake() {
		InitLayout();
	}

	private void Start() {
		InitButtonsLayout();
		ConfigLayout();
	}
	#endregion

	#region PUBLIC_FUNCTIONS FOR INIT
	/// <summary>
	/// Initializes the conclusions layout
	/// </summary>
	public void InitLayout() {
		// Spacing and padding scale with screen width. For example, a width of 1080 gives
		// basePadding 22, holder spacing 54, text parent padding 30 and button spacing 27.
		int basePadding = Convert.ToInt32(ResolutionManager.Instance.ScreenSizePx.x * 0.02f);
		lessonConclusionHolder.GetComponent<VerticalLayoutGroup>().spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.05f;
		lessonConclusionTextHolder.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(basePadding, basePadding, basePadding, basePadding);
		lessonConclusionTextHolder.transform.parent.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(0, 0, Convert.ToInt32(basePadding * 1.35f), Convert.ToInt32(basePadding * 1.35f));

		conclusionButtons.GetComponent<VerticalLayoutGroup>().spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.025f;
		(lessonConclusionText.transform).GetComponentInParent<LayoutElement>().preferredWidth = ResolutionManager.Instance.ScreenSizePx.y * 0.9f;
	}
	#endregion

	#region PRIVATE_FUNCTIONS
	/// <summary>
	/// Initializes the logic of buttons layout
	/// </summary>
	private void InitButtonsLayout() {
		IterateLes(conclusionButtons.transform);
		SetLes(conclusionButtons.transform);
	}

	/// <summary>
	/// Iterates over all the childs
	/// </summary>
	/// <param name="_parent">Parent.</param>
	private void IterateLes(Transform _parent) {
		// Descendants are handled before their parent, so each LayoutElement stores the rect size
		// it has before ConfigLayout enables the layout groups that would resize it.
		foreach (Transform child in _parent) {
			if (child.childCount == 0) {
				SetLes(child);
			} else {
				IterateLes(child);
				SetLes(child);
			}
		}
	}

	/// <summary>
	/// Sets the layout element of a given transform
	/// </summary>
	/// <param name="_element">Element.</param>
	private void SetLes(Transform _element) {
		LayoutElement _les = _element.GetComponent<LayoutElement>();
		if (_les) {
			RectTransform _rt = _les.GetComponent<RectTransform>();
			_les.preferredHeight = _rt.rect.height;
			_les.preferredWidth = _rt.rect.width;
		}
	}

	/// <summary>
	/// Configs the layout to what we need
	/// </summary>
	private void ConfigLayout() {
		// Restart button layout
		HorizontalLayoutGroup restartLayout = conclusionButtons.transform.Find("lessonRestartBtn").GetComponent<HorizontalLayoutGroup>();
		restartLayout.spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.005f;
		restartLayout.enabled = true;

		// Play hand layout
		HorizontalLayoutGroup playLayout = conclusionButtons.transform.Find("lessonPlayHandBtn").GetComponent<HorizontalLayoutGroup>();
		playLayout.spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.005f;
		playLayout.enabled = true;

		// Continue layout
		HorizontalLayoutGroup continueLayout = conclusionButtons.transform.Find("lessonContinueBtn").GetComponent<HorizontalLayoutGroup>();
		continueLayout.spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.005f;
		continueLayout.enabled = true;

		// Compelte buttons layout
		conclusionButtons.GetComponent<VerticalLayoutGroup>().enabled = true;

		// Activate lesson conclusion layout
		lessonConclusionHolder.GetComponent<VerticalLayoutGroup>().enabled = true;
		lessonConclusionHolder.GetComponent<ContentSizeFitter>().enabled = true;
	}
	#endregion

	#region PUBLIC_FUNCTIONS
	/// <summary>
	/// Sets the lesson conclusion
	/// </summary>
	/// <param name="_conclusions">Conclusions.</param>
	/// <param name="_summary">Summary.</param>
	public void SetLessonConclusion(string[] _conclusions, string _summary) {
		// The text block is hidden only when the summary and every conclusion are null or empty.
		bool bAllFalse = false;

		lessonConclusionText.text = string.Empty;
		if (!string.IsNullOrEmpty(_summary)) {
			lessonConclusionText.text += _summary + "\n";
		} else {
			bAllFalse = true;
		}

		for (int i = 0; i < _conclusions.Length; ++i) {
			if (!string.IsNullOrEmpty(_conclusions[i])) {
				bAllFalse = false;
				lessonConclusionText.text += "<margin-left=2em><sprite=0>" + _conclusions[i] + "</margin>";
				// A newline is added only when the next conclusion is non-empty, so an empty entry
				// also removes the break after the entry before it.
				if (i < _conclusions.Length - 1 && !string.IsNullOrEmpty(_conclusions[i + 1])) {
					lessonConclusionText.text += "\n";
				}
			}
		}

		if (bAllFalse) {
			lessonConclusionTextHolder.transform.parent.gameObject.SetActive(false);
		} else {
			// Paragraph spacing equals the font size, which leaves a blank line's gap between
			// conclusions.
			lessonConclusionText.paragraphSpacing = lessonConclusionText.fontSize;
			StartCoroutine(CheckLessonConclusionHeigth());
		}
	}

	/// <summary>
	/// Checks the heigth of the lesson conclusion
	/// </summary>
	/// <returns>The lesson conclusion heigth.</returns>
	private IEnumerator CheckLessonConclusionHeigth() {
		// This waits one frame so preferredHeight reflects the new text. The height is then capped
		// at 0.4 of screen width.
		yield return null;
		if (lessonConclusionText.preferredHeight > ResolutionManager.Instance.ScreenSizePx.x * 0.4f) {
			lessonConclusionText.transform.parent.GetComponent<LayoutElement>().preferredHeight = ResolutionManager.Instance.ScreenSizePx.x * 0.4f;
		}
	}

	/// <summary>
	/// Displays the holder with the lesson's conlcusions
	/// </summary>
	/// <param name="_show">If set to <c>true</c> show.</param>
	public IEnumerator ShowLessonConclusion(bool _show) {
		Debug.Log("<b>[LEARN CONCLUSION]</b> - preferredHeight [" + lessonConclusionText.GetPreferredValues() + "] screenHeight * 0.5 [" + (ResolutionManager.Instance.ScreenSizePx.x * 0.5).ToString() + "]");
		// Yielding on the fade lets callers wait until the conclusion has fully shown or hidden.
		yield return lessonConclusionHolder.GetComponent<CanvasGroup>().DOFade(_show ? 1f : 0f, 0.35f).WaitForCompletion();
	}

	/// <summary>
	/// Activates the lesson conclusion
	/// </summary>
	/// <param name="_activate">If set to <c>true</c> activate.</param>
	public void ActivateLessonConclusion(bool _activate) {
		lessonConclusionHolder.GetComponent<CanvasGroup>().interactable = _activate;
		lessonConclusionHolder.GetComponent<CanvasGroup>().blocksRaycasts = _activate;
	}

	/// <summary>
	/// Restarts the lesson
	/// </summary>
	/// <param name="_rectTransform">Rect transform.</param>
	public void RestartLesson(RectTransform _rectTransform) {
		Functions.Animations.BtnPress(_rectTransform, delegate {
			// The scene reloads only after the button press animation has finished.
			Application.LoadLevel(Scenes.SceneData[SceneBridge.Learning].Name);
		});
	}

	/// <summary>
	/// Plays the lesson hand
	/// </summary>
	/// <param name="_rectTransform">Rect transform.</param>
	public void PlayLessonHand(RectTransform _rectTransform) {
		Functions.Animations.BtnPress(_rectTransform, delegate {
			string sceneName = string.Empty;
			// Bidding modes open the bidding scene and Play opens card play. None throws from
			// inside the press callback.
			if (LearningManagerRefs.learningManager.LessonMode == LessonMode.All || LearningManagerRefs.learningManager.LessonMode == LessonMode.BidMini || LearningManagerRefs.learningManager.LessonMode == LessonMode.BidPlay || LearningManagerRefs.learningManager.LessonMode == LessonMode.BidMiniPlay) {
				sceneName = Scenes.SceneData[SceneBridge.Bidding].Name;
			} else if (LearningManagerRefs.learningManager.LessonMode == LessonMode.Play) {
				sceneName = Scenes.SceneData[SceneBridge.Cardplay].Name;
			} else if (LearningManagerRefs.learningManager.LessonMode == LessonMode.None) {
				throw new Exception("Error on PlayLessonHand(), LessonMode is None.");
			}

			// Mini modes rebuild the deal from the same PBN and vulnerability but set North as
			// dealer.
			if (LearningManagerRefs.learningManager.LessonMode == LessonMode.BidMini || LearningManagerRefs.learningManager.LessonMode == LessonMode.BidMiniPlay) { // Bidding no entire game
				ConnectionHelper<DealManager>.Instance.loadDeal(gamesMode.learningMini, delegate {
					// Do nothing
				}, delegate {
					// Do nothing
				}, new Deal(LearningManagerRefs.learningManager.DealPlayed.getPBN(), LearningManagerRefs.learningManager.DealPlayed.getVulnerability(), Position.N));
			} else { // Entire game
				ConnectionHelper<DealManager>.Instance.loadDeal(gamesMode.learning, delegate {
					// Do nothing
				}, delegate {
					// Do nothing
				}, LearningManagerRefs.learningManager.DealPlayed);
			}
			// The scene loads right after loadDeal is called, without waiting for its callbacks.
			Application.LoadLevel(sceneName);
		});
	}

	/// <summary>
	/// Continue to the lessons
	/// </summary>
	/// <param name="_rectTransform">Rect transform.</param>
	public void Continue(RectTransform _rectTransform) {
		Functions.Animations.BtnPress(_rectTransform, delegate {
			NavigationManager.GoBack();
		});
	}
	#endregion
}
