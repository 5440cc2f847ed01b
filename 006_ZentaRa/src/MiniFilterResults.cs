/*
 * Drives the three-way Name/Contract/Wall switch of the mini results screen. Each tap handler
 * plays a sound and passes its filter to the results logic in ResultsMiniManagerRefs. Each
 * Activate method paints the chosen option in the app colour and fades the other two to a
 * half-lightened copy, so one option at a time looks selected.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

using FenroTor;
using FenroTor.Values;
using FenroTor.Sound;

using FenroTor.Localization;

public class MiniFilterResults : MonoBehaviour {

	public GameObject nameBtn;
	public GameObject contractBtn;
	public GameObject wallBtn;
	public TextMeshProUGUI nameLabel;
	public TextMeshProUGUI contractLabel;
	public TextMeshProUGUI wallLabel;
	public Image[] nameBg;
	public Image[] contractBg;
	public Image[] wallBg;

	// Use this for initialization
	void Start () {

    }

	public void ResizeSwitch()
	{
		// Only the first background image of each of the three options is resized.
		nameBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
		contractBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
		wallBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
	}


	public void FilterName()
	{
		SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);
		ResultsMiniManagerRefs.resultsLogic.ChangeFilter (ResultsFilter.Name);
	}
	public void FilterContract()
	{
		SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);
		ResultsMiniManagerRefs.resultsLogic.ChangeFilter (ResultsFilter.Contract);
	}
	public void FilterWall()
	{
		SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);
		ResultsMiniManagerRefs.resultsLogic.ChangeFilter (ResultsFilter.Wall);
	}


	public void ActivateNameSwitch()
	{
		ActivateBtn(nameBtn, nameBg, nameLabel);
		// The other two options are dimmed here explicitly, because ActivateBtn recolours only the
		// chosen one.
		ActivateBtnBg(false, contractBg);
		ActivateBtnBg(false, wallBg);
	}
	public void ActivateContractSwitch()
	{
		ActivateBtn(contractBtn, contractBg, contractLabel);
		ActivateBtnBg(false, nameBg);
		ActivateBtnBg(false, wallBg);
	}
	public void ActivateWallSwitch()
	{
		ActivateBtn(wallBtn, wallBg, wallLabel);
		ActivateBtnBg(false, nameBg);
		ActivateBtnBg(false, contractBg);
	}

	private void ActivateBtn(GameObject _btn, Image[] _btnBg, TextMeshProUGUI _label)
	{
		// Making the chosen button the last sibling draws it above its neighbours.
		_btn.transform.SetAsLastSibling();
		ActivateBtnBg (true, _btnBg);
	}
	private void ActivateLabel(bool _value, TextMeshProUGUI _label)
	{
		var _color = _label.color;
		_color.a = (_value) ? 1 : 0.5f;
		_label.color = _color;
	}
	/// <summary>
	/// The colour comes from the app palette indexed by the user's AppColor setting, so the switch
	/// follows a changed theme the next time an option is activated.
	/// </summary>
	private void ActivateBtnBg (bool _value, Image[] _btnBg)
	{
		if (_value) {
			for (int i = 0; i < _btnBg.Length; i++) {
				_btnBg [i].color = Colors.appColors[DataStorage.gameSettings.AppColor];
			}
		} else {
			for (int i = 0; i < _btnBg.Length; i++) {
				_btnBg [i].color = LightenColor(Colors.appColors[DataStorage.gameSettings.AppColor],0.5f);
			}
		}
	}
	private Color LightenColor(Color _c, float _percent)
	{
		// Blends each channel towards white and rounds to 1/255 steps. At 0.5, blue 0.4 (102)
		// becomes (255 - 102) * 0.5 + 102 = 178.5, which Math.Round's default mode rounds to the
		// even 178.
		return new Color
		  ((float)(Math.Round((255 - _c.r * 255) * _percent + _c.r * 255) / 255),
		   (float)(Math.Round((255 - _c.g * 255) * _percent + _c.g * 255) / 255),
		   (float)(Math.Round((255 - _c.b * 255) * _percent + _c.b * 255) / 255));
	}
}
