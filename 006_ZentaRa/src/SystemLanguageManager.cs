using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using SmartLocalization;
using TMPro;

/// <summary>
/// Fills the labels of the Settings - system panel and refreshes them when the language changes.
/// </summary>
public class SystemLanguageManager : UnityEngine.MonoBehaviour, ILocalization
{
    #region VARIABLES
    // Log file: 
    private const string tracePrefix = "[SYSTEM LANG.MANAGER] ";

    // Settings - system panel
    public TextMeshProUGUI labelDefine;
    public TextMeshProUGUI labelHeader;
    public TextMeshProUGUI labelReset;
    public TextMeshProUGUI labelSystemName;
    public TextMeshProUGUI dowloadLabelBook;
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

        //Additional details:
        LocalizationManager.SetTraslation(labelDefine, "system.Define");
        LocalizationManager.SetTraslation(labelHeader, "system.Opening");
        LocalizationManager.SetTraslation(labelReset, "system.Reset");
        // The field name is used as it stands; it is filled from the "system.Download" key.
        LocalizationManager.SetTraslation(dowloadLabelBook, "system.Download");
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
