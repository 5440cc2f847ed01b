using UnityEngine;
using TMPro;
using FenroTor.Definitions;
using FenroTor.Values;

/// <summary>
/// Sets the size of the TextMesh Pro label beside it from a named size (Fonts.size) plus the
/// offset of its font type (Fonts.font). fontSize.normal has no entry in Fonts.size: it is the
/// size the label was given in the scene.
/// </summary>
public class FontSize : MonoBehaviour
{
    public fontSize size;
    public fontType font;

    // Labels up to this many characters keep the font's spacing; each further one tightens it.
    private const int charsWithoutSpacing = 4;

    private TMP_Text label;
    private float normalSize;

    private void Awake()
    {
        label = GetComponent<TMP_Text>();
        normalSize = label.fontSize;
        ResetFontSize();
    }

    public void ResetFontSize()
    {
        label.fontSize = (size == fontSize.normal ? normalSize : Fonts.size[size]) + Fonts.font[font];
    }

    /// <summary>
    /// Scales the current size, so two calls scale twice; ResetFontSize goes back to the base.
    /// </summary>
    public void AlterFontSize(float _factor)
    {
        label.fontSize = label.fontSize * _factor;
    }

    /// <summary>
    /// Tightens the letters of a long label, two units per character past charsWithoutSpacing.
    /// </summary>
    public void AlterCharSpacing()
    {
        label.characterSpacing = -2 * Mathf.Max(0, label.text.Length - charsWithoutSpacing);
    }

    /// <summary>
    /// Sets the lines of a long text a tenth of the font size closer.
    /// </summary>
    public void AlterLineSpacing()
    {
        label.lineSpacing = -10;
    }
}
