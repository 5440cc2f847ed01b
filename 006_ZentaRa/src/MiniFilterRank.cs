/*
 * Drives the two-way Followed/All switch of the mini rank screen. The tap handlers play a sound
 * and pass the chosen filter to the rank logic held in ResultsMiniManagerRefs. The Activate
 * methods recolour the two halves, so the chosen half uses the app colour and the other a
 * lightened copy of it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

using FenroTor;
using FenroTor.Values;
using FenroTor.Sound;

using FenroTor.Localization;

public class MiniFilterRank : MonoBehaviour {

	public GameObject followedBtn;
	public GameObject allBtn;
	public TextMeshProUGUI followedLabel;
	public TextMeshProUGUI allLabel;
	public Image[] followedBg;
	public Image[] allBg;


	// Use this for initialization
	void Start () {

	}

	public void ResizeSwitch()
	{
		// Only the first background image of each half is resized.
		followedBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
		allBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
	}


	public void FilterFollowed()
	{
		SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);
		ResultsMiniManagerRefs.rankLogic.ChangeFilter (MiniRankFilter.Followed);
	}
	public void FilterAll()
	{
		SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);
		ResultsMiniManagerRefs.rankLogic.ChangeFilter (MiniRankFilter.All);
	}


	public void ActivateFollowedSwitch()
	{
		ActivateBtn(followedBtn, followedBg, followedLabel);
		ActivateBtnBg(false, allBg);
	}
	public void ActivateAllSwitch()
	{
		ActivateBtn(allBtn, allBg, allLabel);
		ActivateBtnBg(false, followedBg);
	}

	private void ActivateBtn(GameObject _btn, Image[] _btnBg, TextMeshProUGUI _label)
	{
		// Moving the button to the last sibling draws it above the other half.
		_btn.transform.SetAsLastSibling();
		ActivateBtnBg (true, _btnBg);
	}
	private void ActivateLabel(bool _value, TextMeshProUGUI _label)
	{
		var _color = _label.color;
		_color.a = (_value) ? 1 : 0.5f;
		_label.color = _color;
	}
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
		// Mixes each channel towards white by _percent and rounds to whole 0–255 steps. Red 0.2 at
		// 0.5 gives (255 - 51) * 0.5 + 51 = 153, i.e. 0.6. The three-argument constructor leaves
		// alpha at 1.
		return new Color
		  ((float)(Math.Round((255 - _c.r * 255) * _percent + _c.r * 255) / 255),
		   (float)(Math.Round((255 - _c.g * 255) * _percent + _c.g * 255) / 255),
		   (float)(Math.Round((255 - _c.b * 255) * _percent + _c.b * 255) / 255));
	}
}
