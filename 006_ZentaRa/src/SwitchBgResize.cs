using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Fits the three-piece background (left cap, stretched centre, right cap) behind a label to the
/// label's text: the centre takes the text's width, the caps keep theirs.
/// </summary>
public class SwitchBgResize : MonoBehaviour
{
    public Image leftBg;
    public Image centerBg;
    public TMP_Text label;

    /// <summary>
    /// With _nextFrame the label is measured one frame later, once its new text is laid out.
    /// </summary>
    public void UpdateSize(bool _nextFrame = false)
    {
        if (_nextFrame)
            StartCoroutine(ResizeNextFrame());
        else
            centerBg.rectTransform.sizeDelta = new Vector2(label.preferredWidth, centerBg.rectTransform.sizeDelta.y);
    }

    private IEnumerator ResizeNextFrame()
    {
        yield return null;
        UpdateSize();
    }
}
