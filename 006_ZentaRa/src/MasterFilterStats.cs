/*
 * Same switch pattern as the rank filter, applied to the master stats and choosing between the
 * last 50 games and all of them. Tapping a side plays a tap sound and hands
 * MasterStatsFilter.Last50 or All to the shared stats logic. Whichever Activate*Switch method is
 * called next brings that button to the front and paints its backgrounds in the current app color.
 * The opposite side's backgrounds are washed halfway to white.
 */
using System;
using FenroTor.Sound;
using FenroTor.Values;
using ZentaRa.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MasterFilterStats : MonoBehaviour
{
    public GameObject last50Btn, allBtn;
    public TextMeshProUGUI last50Label, allLabel;
    public Image[] last50Bg, allBg;

    private void Start() {
        
    }

    /// <summary>
    /// Only the first background of each side is resized, so both arrays need at least one element
    /// carrying a SwitchBgResize component.
    /// </summary>
    public void ResizeSwitch() {
        last50Bg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
        allBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
    }

    public void FilterLast50() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        ResultsMasterManagerRefs.statsLogic.ChangeFilter(MasterStatsFilter.Last50);
    }

    public void FilterAll() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        ResultsMasterManagerRefs.statsLogic.ChangeFilter(MasterStatsFilter.All);
    }

    public void ActivateLast50Switch() {
        ActivateBtn(last50Btn, last50Bg, last50Label);
        ActivateBtnBg(false, allBg);
    }

    public void ActivateAllSwitch() {
        ActivateBtn(allBtn, allBg, allLabel);
        ActivateBtnBg(false, last50Bg);
    }

    private void ActivateBtn(GameObject _btn, Image[] _btnBg, TextMeshProUGUI _label){
        _btn.transform.SetAsLastSibling();
        ActivateBtnBg(true, _btnBg);
    }

    private void ActivateLabel(bool _value, TextMeshProUGUI _label) {
        Color aux = _label.color;
        aux.a = _value ? 1 : 0.5f;

        _label.color = aux;
    }

    /// <summary>
    /// Both branches read the app color fresh on every call, so a changed AppColor setting shows up
    /// the next time a switch is activated.
    /// </summary>
    private void ActivateBtnBg(bool _value, Image[] _btnBg){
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
    /// Each channel is blended halfway (for 0.5) toward 255 and rounded, with alpha fixed at 1.
    /// Example: g = 0.4 is 102, (255 − 102) × 0.5 + 102 = 178.5, which rounds to 178 and gives
    /// about 0.698.
    /// </summary>
    private Color LightenColor(Color _c, float _percent) {
        return new Color((float)Math.Round((255f - _c.r * 255f) * _percent + _c.r * 255f) / 255f,
                         (float)Math.Round((255f - _c.g * 255f) * _percent + _c.g * 255f) / 255f,
                         (float)Math.Round((255f - _c.b * 255f) * _percent + _c.b * 255f) / 255f);
    }
}
