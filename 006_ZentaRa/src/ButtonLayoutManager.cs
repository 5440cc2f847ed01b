/*
 * Sizes one button from the app-wide normal button height. Small buttons use 75% of it, the holder
 * grows a further 25% in the Purchase scene, and the sprite becomes a square of the base height.
 * On Start it also asks the parent list, if there is one, to set its spacing, which happens at
 * most once.
 */
using UnityEngine;
using UnityEngine.UI;
using ZentaRa;
using ZentaRa.Model;
using FenroTor.Scenes;

public class ButtonLayoutManager : MonoBehaviour {

	private ButtonListLayoutManager buttonList;

	public ButtonSize buttonSize;

	public LayoutElement buttonHolderLe;
	public HorizontalLayoutGroup horizontalHolderHlg;
	public LayoutElement buttonSpriteLe;


	void Awake () {
	}
	
	void Start () {
		InitLayout();
		
		buttonList = transform.parent.GetComponent<ButtonListLayoutManager>();
		if(buttonList != null && buttonList.SpacingSet == false) {
			buttonList.SetSpacing();
		}
	}
	
	private void InitLayout() {
		float height = AppValuesManager.Instance.NormalButtonHeight;
		if(buttonSize == ButtonSize.Small) {
			height *= 0.75f;
		}
		buttonHolderLe.preferredHeight = height;
		
		SceneBridge scene = NavigationManager.ActualScene;
		if(scene == SceneBridge.Purchase) {
			buttonHolderLe.preferredHeight *= 1.25f;
		}
		
		// Spacing and sprite size use the base height, not the Purchase-scaled holder height. For
		// example, with a normal height of 100 a small button gets height 75, holder 93.75 in
		// Purchase, spacing 7.5 and a 75×75 sprite.
		horizontalHolderHlg.spacing = height * 0.1f;
		
		buttonSpriteLe.minWidth = height;
		buttonSpriteLe.preferredHeight = height;
		buttonSpriteLe.preferredWidth = height;
	}

	public enum ButtonSize {
		Normal, Small
	}
}
