using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using SmartLocalization;
using TMPro;

/// <summary>
/// The manager of the localization of the Settings screen.
/// </summary>
public class SettingsLanguageManager : UnityEngine.MonoBehaviour, ILocalization
{
    #region VARIABLES
    // Log file: 
    private const string tracePrefix = "[SETTINGS LANG.MANAGER] ";

    // Panel labels:
    public TextMeshProUGUI labelLanguage;
    public TextMeshProUGUI txtLanguage;
    public TextMeshProUGUI labelTableColor;
    public TextMeshProUGUI labelOneTap;
    public TextMeshProUGUI labelVibration;
    public TextMeshProUGUI labelAutoSingleton;
    public TextMeshProUGUI labelAutoTricks;
    public TextMeshProUGUI labelInvertNS;
    public TextMeshProUGUI[] labelOn;
    public TextMeshProUGUI[] labelOff;
    #endregion VARIABLES

    #region EVENTS
    /// <summary>
    /// Subscribes and loads in Awake; LocalizationManager.instance must exist before this panel
    /// wakes.
    /// </summary>
    private void Awake()
    {
        //Listen for the language change
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;

        //Load text
        LoadLanguage();
    }

    /// <summary>
    /// Unsubscribe, or the shared event keeps calling into this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        //Stop listening when we change the scene
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }
    #endregion EVENTS

    #region METHODS
    /// <summary>
    /// Loads all the localized text into the Settings screen.
    /// </summary>
    public void LoadLanguage()
    {
        Debug.Log(tracePrefix + "Loading language...");

        // Labels:
        LocalizationManager.SetTraslation(labelLanguage, "settings.Language");
        // Each label must be assigned in the inspector; the calls run in order, so an earlier
        // failure leaves later labels untranslated.
        LocalizationManager.SetTraslation(labelTableColor, "settings.TColor");
        LocalizationManager.SetTraslation(labelOneTap, "settings.OneTap");
        LocalizationManager.SetTraslation(labelVibration, "settings.Vibration");
        LocalizationManager.SetTraslation(labelAutoSingleton, "settings.AutoSingleton");
        LocalizationManager.SetTraslation(labelAutoTricks, "settings.AutoTricks");
        LocalizationManager.SetTraslation(labelInvertNS, "settings.InvertNS");
        // Every entry in labelOn and labelOff gets the same key, so one translation covers all
        // toggles. An empty array just skips the loop, but an unassigned (null) array throws here
        // and stops the rest.
        foreach (TextMeshProUGUI label in labelOn)
            LocalizationManager.SetTraslation(label, "settings.On");
        foreach (TextMeshProUGUI label in labelOff)
            LocalizationManager.SetTraslation(label, "settings.Off");
    }

    /// <summary>
    /// Call to load the correct langauge when the user changes the language.
    /// </summary>
    /// <param name="languagueManager"></param>
    public void OnChangeLanguage(LanguageManager languagueManager)
    {
        LoadLanguage();
    }
    #endregion METHODS
}
