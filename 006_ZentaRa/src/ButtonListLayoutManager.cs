/*
 * Sets a vertical list's spacing to a fraction of the normal button height: 0.5 in the Purchase
 * scene and 0.35 elsewhere. Child buttons check SpacingSet so that only the first one to start
 * applies it.
 */
using UnityEngine;
using ZentaRa;
using UnityEngine.UI;
using FenroTor.Scenes;

public class ButtonListLayoutManager : MonoBehaviour {

	public VerticalLayoutGroup buttonListLe;

	private bool spacingSet;

	public bool SpacingSet {
		get {
			return spacingSet;
		}
	}

	// Use this for initialization
	void Awake () {
		spacingSet = false;
	}

	public void SetSpacing() {
		float spacing = 0f;

		SceneBridge scene = NavigationManager.ActualScene;
		if(scene == SceneBridge.Purchase) {
			spacing = 0.5f;
		} else {
			spacing = 0.35f;
		}

		spacingSet = true;
		buttonListLe.spacing = AppValuesManager.Instance.NormalButtonHeight * spacing;
	}
}
