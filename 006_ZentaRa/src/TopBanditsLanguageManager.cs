using TMPro;

/// <summary>
/// The manager of the localization of the Top Bandits screens.
/// </summary>
public class TopBanditsLanguageManager : UnityEngine.MonoBehaviour, FenroTor.Localization.ILocalization
{
    #region VARIABLES
    // Log file: 
    private const string tracePrefix = "[TOPBANDITS LANG.MANAGER] ";

    // Script specific:
    public TextMeshProUGUI errorLabel;
    #endregion VARIABLES

    #region EVENTS
    /// <summary>
    /// Names are fully qualified because this file imports only TMPro.
    /// </summary>
    private void Awake()
    {
        //Listen for the language change
        FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;

        //Load text
        LoadLanguage();
    }

    /// <summary>
    /// Unsubscribe, or the shared event keeps calling into this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        //Stop listening when we change the scene
        FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }
    #endregion EVENTS

    #region METHODS
    /// <summary>
    /// Loads all the localized text into the corresponding variables.
    /// </summary>
    public void LoadLanguage()
    {
        // Two lines: the load error, then the retry hint, the same pair PlayersLanguageManager
        // uses.
        errorLabel.text = FenroTor.Localization.LocalizationManager.GetText("error.NotDataLoad") + "\n" +
                      FenroTor.Localization.LocalizationManager.GetText("error.TapRetry");
    }

    /// <summary>
    /// Call to load the correct langauge when the user changes the language.
    /// </summary>
    /// <param name="languageManager"></param>
    public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager)
    {
        LoadLanguage();
    }
    #endregion METHODS
}
