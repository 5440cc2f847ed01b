/*
 * Runs a popup that switches between a claim section and a surrender section that share one accept
 * button. InitPopup stores both callbacks on PopupManager.Instance and fills the localized texts.
 * It opens on the claim side when a claim callback exists, otherwise on the surrender side. Each
 * switch rebinds the accept button so it calls either ExecuteClaim with the selected claim number
 * or ExecuteSurrender.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using FenroTor.Localization;

public class PopupSurrenderClaimLogic : MonoBehaviour {

    public TextMeshProUGUI titleClaimTxt;
    public TextMeshProUGUI titleSurrenderTxt;
    public TextMeshProUGUI bodyClaimTxt;
    public TextMeshProUGUI bodySurrenderTxt;
    public Image[] claimButtons;
    public Image iconCharacter;
    public Button cancelBtn;
    public Button acceptBtn;
    public RectTransform contentHolder;

    public void InitPopup(PopupManager.execute _codeSurrender, PopupManager.codeClaim _codeClaim, PopupManager.execute _codeNo)
    {
		// The accept listeners read these through PopupManager.Instance when clicked, so they must
		// stay set while the popup is open.
		PopupManager.Instance.ExecuteSurrender = _codeSurrender;
		PopupManager.Instance.ExecuteClaim = _codeClaim;

		bodyClaimTxt.text = LocalizationManager.instance.GetTextValue("play.Claim.Ask") + "\n<i>" + LocalizationManager.instance.GetTextValue("play.Claim.Reminder") + "</i>";
		bodySurrenderTxt.text = LocalizationManager.instance.GetTextValue("play.Surrender.Ask");

		if (_codeClaim != null) {
			setActiveSection (true);
			setActiveBtnClaim (0);
		} else {
			setActiveSection (false);
			titleClaimTxt.gameObject.SetActive (false);
		}
        
		cancelBtn.onClick.AddListener(() => {
			_codeNo.Invoke();
		});

		SetPopupSize ();

		transform.DOScale (Vector3.zero, 0.5f).From ().SetEase (Ease.OutBounce);
	}

	void SetPopupSize() {
		RectTransform bg = transform.FindChild("Pop").GetComponent<RectTransform>();
		bg.sizeDelta = new Vector2(0f, contentHolder.rect.height + iconCharacter.GetComponent<RectTransform>().rect.height*0.25f);
	}
		
	public void setActiveSection(bool active){
		Color tmpColor = titleClaimTxt.color;
			// The inactive title is dimmed to 0.7 alpha, while the inactive body's CanvasGroup is
			// hidden and made non-interactive.
			tmpColor.a = (active ? 1f : 0.7f);
		titleClaimTxt.color = tmpColor;

		tmpColor = titleSurrenderTxt.color;
			tmpColor.a = (!active ? 1f : 0.7f);
		titleSurrenderTxt.color = tmpColor;

		CanvasGroup cg = bodyClaimTxt.GetComponentInParent<CanvasGroup> ();
			cg.alpha = (active ? 1f : 0f);
			cg.interactable = active;

		cg = bodySurrenderTxt.GetComponentInParent<CanvasGroup> ();
			cg.alpha = (!active ? 1f : 0f);
			cg.interactable = !active;

		if (active) {
			setActiveBtnClaim (0);
		} else {
			setYesBehaviour (false, 0);
		}
	}

	public void setActiveBtnClaim(int numclaim){
		for (int i = 0; i < claimButtons.Length; i++) {
			// Every button is reset to btnClaimN and then the chosen one gets the White variant,
			// e.g. numclaim 2 loads btnClaim2White. numclaim must be a valid index into
			// claimButtons.
			claimButtons [i].sprite = Resources.Load<Sprite> ("Sprites/Common/Popups/btnClaim"+ i.ToString()) as Sprite;
		}
		claimButtons [numclaim].sprite = Resources.Load<Sprite> ("Sprites/Common/Popups/btnClaim"+ numclaim.ToString() + "White") as Sprite;

		setYesBehaviour (true, numclaim);
	}

	private void setYesBehaviour(bool active, int numClaim){

		// Clearing first keeps exactly one accept action bound after each switch.
		acceptBtn.onClick.RemoveAllListeners ();

		if (active) {
			acceptBtn.onClick.AddListener (() => {
				ZentaRa.Debug.Log("LOSERS: "+numClaim);
				PopupManager.Instance.ExecuteClaim(numClaim);
			});
		} else {
			acceptBtn.onClick.AddListener (() => {
				PopupManager.Instance.ExecuteSurrender();
			});
		}
	}
}
