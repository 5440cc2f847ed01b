/*
 * Colors a two-sided following/followers switch. The active side is moved in front of its siblings
 * and its background images take the app color chosen in the game settings. The other side's
 * backgrounds get that color lightened halfway toward white. ResizeSwitch lets each side's first
 * background image recompute its size.
 */
using System;
using FenroTor.Values;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class FilterPlayers : MonoBehaviour {
    public GameObject followingBtn;
    public GameObject followersBtn;
    public TextMeshProUGUI followingLabel;
    public TextMeshProUGUI followersLabel;
    public Image[] followingBg;
    public Image[] followersBg;

    void Start() {
    }

    /// <summary>
    /// Only element 0 of each background array is resized, so each array needs at least one image,
    /// and that image must carry a SwitchBgResize component.
    /// </summary>
    public void ResizeSwitch() {
        followingBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
        followersBg[0].GetComponent<SwitchBgResize>().UpdateSize(false);
    }

    public void ActivateFollowersSwitch() {
        ActivateBtn(followersBtn, followersBg, followersLabel);
        // The activated side is colored first and the other side dimmed second, so each call
        // leaves exactly one side at full app color.
        ActivateBtnBg(false, followingBg); //When followers is activated, following becomes unactive
    }

    public void ActivateFollowingSwitch() {
        ActivateBtn(followingBtn, followingBg, followingLabel);
        ActivateBtnBg(false, followersBg); //When following is activated, followers becomes unactive
    }

    void ActivateBtn(GameObject _btn, Image[] _btnBg, TextMeshProUGUI _label) {
        // In a UI canvas, later siblings draw on top, so the active button overlaps the inactive
        // one.
        _btn.transform.SetAsLastSibling();
        ActivateBtnBg(true, _btnBg);
    }

    void ActivateLabel(bool _value, TextMeshProUGUI _label) {
        Color tmpColor = _label.color;
        tmpColor.a = _value ? 1 : 0.5f;
        _label.color = tmpColor;
    }

    /// <summary>
    /// The color index is read from the game settings on every call, so a changed app color shows
    /// up the next time the switch is toggled.
    /// </summary>
    void ActivateBtnBg(bool _value, Image[] _btnBg) {
        //Change switch btn color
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
    /// Each RGB channel moves toward white by _percent of its remaining distance and is rounded to
    /// a whole 0-255 step. For example, r = 0.2 with 0.5 gives 255 - 51 = 204, then 204 * 0.5 + 51
    /// = 153, so r becomes 0.6. Alpha becomes 1 because the three-argument Color constructor sets
    /// it to 1.
    /// </summary>
    Color LightenColor(Color _c, float _percent) { // value from 0 to 1
        return new Color(
            (float)(Math.Round((255f - (_c.r * 255f)) * _percent + (_c.r * 255)) / 255),
            (float)(Math.Round((255f - (_c.g * 255f)) * _percent + (_c.g * 255)) / 255),
            (float)(Math.Round((255f - (_c.b * 255f)) * _percent + (_c.b * 255)) / 255)
        );
    }

}
