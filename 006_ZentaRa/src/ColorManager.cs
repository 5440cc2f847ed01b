using UnityEngine;
using UnityEngine.UI;
using FenroTor.Values;

/// <summary>
/// Tints the text or image beside it with the user's app colour. Rows add it to the labels of the
/// user's own row and remove it again; the top bar calls SetColor on every one when the colour
/// changes.
/// </summary>
public class ColorManager : MonoBehaviour
{
    private void OnEnable()
    {
        SetColor();
    }

    public void SetColor()
    {
        GetComponent<Graphic>().color = Colors.appColors[DataStorage.gameSettings.AppColor];
    }
}
