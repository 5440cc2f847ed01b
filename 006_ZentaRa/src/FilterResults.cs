/*
 * Drives the three-way filter switch on the results screen: name, contract and wall. The Filter*
 * methods are button handlers. Each plays a tap sound and passes the chosen filter to the shared
 * results logic. The Activate*Switch methods restyle the switch: the chosen button moves to the
 * top of its siblings and its backgrounds take the full app colour, while the other two sets get a
 * half-lightened version of it. Colours are read from the current app colour setting on every
 * call, so restyling after a colour change picks up the new colour.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FilterResults : MonoBehaviour
{
    public GameObject nameBtn;
    public GameObject contractBtn;
    public GameObject wallBtn;

    public TextMeshProUGUI nameLabel;
    public TextMeshProUGUI contractLabel;
    public TextMeshProUGUI wallLabel;

    public Image[] nameBg;
    public Image[] contractBg;
    public Image[] wallBg;

    private void Start()
    {

    }

    public void ResizeSwitch()
    {
        // Each set's first Image must carry a SwitchBgResize component, or GetComponent returns
        // null and the call throws.
        nameBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
        contractBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
        wallBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
    }

    public void FilterName()
    {
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);

        ResultsLeagueManagerRefs.resultsLogic.ChangeFilter(ResultsFilter.Name);
    }

    public void FilterContract()
    {
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);

        ResultsLeagueManagerRefs.resultsLogic.ChangeFilter(ResultsFilter.Contract);
    }

    public void FilterWall()
    {
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);

        ResultsLeagueManagerRefs.resultsLogic.ChangeFilter(ResultsFilter.Wall);
    }

    public void ActivateNameSwitch()
    {
        ActivateBtn(nameBtn, nameBg, nameLabel);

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

    void ActivateBtn(GameObject _btn, Image[] _btnBg, TextMeshProUGUI _label)
    {
        // Moving the button last among its siblings makes it draw over the other two, so the
        // active switch overlaps them.
        _btn.transform.SetAsLastSibling();

        ActivateBtnBg(true, _btnBg);
    }

    void ActivateLabel(bool _value, TextMeshProUGUI _label)
    {
        Color _color = _label.color;
        _color.a = _value ? 1f : 0.5f;
        _label.color = _color;
    }

    void ActivateBtnBg(bool _value, Image[] _btnBg)
    {
        if (_value)
        {
            for (int i = 0; i < _btnBg.Length; i++)
            {
                _btnBg[i].color = FenroTor.Values.Colors.appColors[DataStorage.gameSettings.AppColor];
            }
        }
        else
        {
            for (int i = 0; i < _btnBg.Length; i++)
            {
                // Inactive backgrounds use the same app colour moved halfway towards white by
                // LightenColor.
                _btnBg[i].color = LightenColor(FenroTor.Values.Colors.appColors[DataStorage.gameSettings.AppColor], 0.5f);
            }
        }
    }

    private Color LightenColor(Color _c, float _percent)
    {
        // Each channel moves the given fraction of the way to white on a 0–255 scale and is
        // rounded to a whole step. A channel of 0.2 is 51, and (255 − 51) × 0.5 + 51 = 153, giving
        // 0.6. No alpha is passed, so the result is opaque.
        return new Color(
            /* R */(float)Math.Round((255 - (_c.r * 255)) * _percent + (_c.r * 255)) / 255,
            /* G */(float)Math.Round((255 - (_c.g * 255)) * _percent + (_c.g * 255)) / 255,
            /* B */(float)Math.Round((255 - (_c.b * 255)) * _percent + (_c.b * 255)) / 255);
    }
}
