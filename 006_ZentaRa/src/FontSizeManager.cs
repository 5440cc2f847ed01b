/// <summary>
/// Gives every sized label already loaded its named size, once the screen is known.
/// </summary>
public class FontSizeManager : ZentaRa.Singleton<FontSizeManager>
{
    public void Init()
    {
        foreach (FontSize label in FindObjectsOfType<FontSize>())
        {
            label.ResetFontSize();
        }
    }
}
