using UnityEngine;
using UnityEngine.UI;
using TMPro;
using FenroTor.Values;

/// <summary>
/// Sizes and colours a filter switch; it sits on the same object as the filter (FilterRank,
/// MasterFilterStats, ...). Each button takes the width of its label, and the switch's
/// background takes the user's app colour.
/// </summary>
public class SwitchResize : MonoBehaviour
{
    public RectTransform[] buttons;
    public TextMeshProUGUI[] labels;
    public Image switchBg;

    public void UpdateSwitchSize()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].sizeDelta = new Vector2(labels[i].preferredWidth, buttons[i].sizeDelta.y);
        }
    }

    public void SetSwitchBgColor()
    {
        switchBg.color = Colors.appColors[DataStorage.gameSettings.AppColor];
    }
}
