/*
 * Runs the two-option switch that filters the master ranking between followed players and
 * everyone. The tap handlers only play a tap sound and pass the chosen filter to the shared rank
 * logic. The Activate*Switch methods repaint the switch. The chosen button is moved to the end of
 * its siblings so it draws on top, and its backgrounds take the current app color. The other
 * button's backgrounds take that color lightened halfway toward white.
 */
using System;
using FenroTor.Sound;
using FenroTor.Values;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MasterFilterRank : MonoBehaviour {

    public GameObject followedBtn, allBtn;
    public TextMeshProUGUI followedLabel, allLabel;
    public Image[] followedBg, allBg;

    /// <summary>
    /// Each array is resized through its first image only, so followedBg and allBg each need at
    /// least one element, and that element must carry a SwitchBgResize.
    /// </summary>
    public void ResizeSwitch() {
        followedBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
        allBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
    }

    public void FilterFollowed() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        ResultsMasterManagerRefs.rankLogic.ChangeFilter(MasterRankFilter.Followed);
    }

    public void FilterAll() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        ResultsMasterManagerRefs.rankLogic.ChangeFilter(MasterRankFilter.All);    
    }

    public void ActivateFollowedSwitch() {
        ActivateBtn(followedBtn, followedBg, followedLabel);
        ActivateBtnBg(false, allBg);
    }

    public void ActivateAllSwitch() {
        ActivateBtn(allBtn, allBg, allLabel);
        ActivateBtnBg(false, followedBg);
    }

    /// <summary>
    /// The label argument does not affect the result. Only the sibling order and the background
    /// color change here.
    /// </summary>
    private void ActivateBtn(GameObject _btn, Image[] _btnBg, TextMeshProUGUI _label) {
        _btn.transform.SetAsLastSibling();
        ActivateBtnBg(true, _btnBg);
    }

    private void ActivateLabel(bool _value, TextMeshProUGUI _label) {
        Color aux = _label.color;
        aux.a = _value ? 1 : 0.5f;

        _label.color = aux;
    }

    private void ActivateBtnBg(bool _value, Image[] _btnBg) {
        if (_value) {
            for (int i = 0; i < _btnBg.Length; i++) {
                _btnBg[i].color = Colors.appColors[DataStorage.gameSettings.AppColor];
            }
        } else {
            for (int i = 0; i < _btnBg.Length; i++) {
                _btnBg[i].color = LightenColor(Colors.appColors[DataStorage.gameSettings.AppColor], 0.5f);
            }
        }
    }

    /// <summary>
    /// Moves each channel the given fraction toward white on a 0–255 scale and rounds to a whole
    /// step. The three-argument constructor sets alpha to 1. Example: r = 0.2 is 51, (255 − 51) ×
    /// 0.5 + 51 = 153, which gives 0.6.
    /// </summary>
    private Color LightenColor(Color _c, float _percent) {
        return new Color((float)Math.Round((255f - _c.r * 255f) * _percent + _c.r * 255f) / 255f,
                         (float)Math.Round((255f - _c.g * 255f) * _percent + _c.g * 255f) / 255f,
                         (float)Math.Round((255f - _c.b * 255f) * _percent + _c.b * 255f) / 255f);
    }

}
