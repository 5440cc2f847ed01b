/*
 * Two-button switch between the followed and all ranking filters. The tap handlers play a sound
 * and pass the filter to the rank logic. ActivateFollowedSwitch and ActivateAllSwitch update the
 * visuals: the chosen button is raised and filled with the app colour, and the other is lightened.
 */
using FenroTor.Sound;
using UnityEngine;
using UnityEngine.UI;

public class FilterRank : MonoBehaviour
{
    public GameObject followedBtn;
    public GameObject allBtn;

    public TMPro.TextMeshProUGUI followedLabel;
    public TMPro.TextMeshProUGUI allLabel;

    public Image[] followedBg;
    public Image[] allBg;


    void Start()
    {

    }

    public void ResizeSwitch()
    {
        // Only the first background of each array is resized, so each array needs at least one
        // element.
        followedBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
        allBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
    }

    public void FilterFollowed()
    {
        SoundManager.Instance.PlaySound(Sound.Tap);
        ResultsLeagueManagerRefs.rankLogic.ChangeFilter(LeagueRankFilter.Followed);
    }

    public void FilterAll()
    {
        SoundManager.Instance.PlaySound(Sound.Tap);
        ResultsLeagueManagerRefs.rankLogic.ChangeFilter(LeagueRankFilter.All);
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

    private void ActivateBtn(GameObject _btn, Image[] _btnBg, TMPro.TextMeshProUGUI _label)
    {
        // As the last sibling, the chosen button is drawn above the other one.
        _btn.transform.SetAsLastSibling();
        ActivateBtnBg(true, _btnBg);

    }

    private void ActivateLabel(bool _value, TMPro.TextMeshProUGUI _label)
    {
        Color labelColor = _label.color;
        // Keeps the label's RGB and sets alpha to 1 when active and 0.5 when not.
        labelColor.a = _value ? 1.0f : 0.5f;
        _label.color = labelColor;
    }

    private void ActivateBtnBg(bool _value, Image[] _btnBg)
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
                _btnBg[i].color = LightenColor(FenroTor.Values.Colors.appColors[DataStorage.gameSettings.AppColor], 0.5f);
            }
        }

    }

    private Color LightenColor(Color _c, float _percent)
    {
        // Each channel moves toward white by the given share on a 0 to 255 scale and is rounded,
        // with alpha left at 1. For example, r 0.2 (51) at 0.5 gives 204 × 0.5 + 51 = 153, which
        // is 0.6.
        return new Color(
           (float)System.Math.Round(((255f - _c.r * 255f) * _percent + (_c.r * 255f))) / 255,
            (float)System.Math.Round(((255f - _c.g * 255f) * _percent + (_c.g * 255f))) / 255,
           (float)System.Math.Round(((255f - _c.b * 255f) * _percent + (_c.b * 255f))) / 255);
    }
}
