using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using SmartLocalization;
using TMPro;

/// <summary>
/// The manager of the localization of the Top Bar elements.
/// </summary>
public class TopbarLanguageManager : UnityEngine.MonoBehaviour, ILocalization
{
    #region VARIABLES
    // Log file: 
    private const string tracePrefix = "[TOPBAR LANG.MANAGER] ";

    // Topbar labels:
    public TextMeshProUGUI labelTitle;
    public TextMeshProUGUI labelHome;
    public TextMeshProUGUI labelSystem;
    public TextMeshProUGUI labelHelp;
    public TextMeshProUGUI labelBasicGuide;
    public TextMeshProUGUI labelSocial;
    public TextMeshProUGUI labelHands;
    public TextMeshProUGUI labelLogout;
    #endregion VARIABLES

    #region EVENTS
    /// <summary>
    /// Subscribes and loads in Awake; LocalizationManager.instance must exist before the top bar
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
    /// Loads all the localized text into the topbar.
    /// </summary>
    public void LoadLanguage()
    {
        //Load top bar
        if (!string.IsNullOrEmpty(Scenes.SceneNameToLocalizationTag(UnityEngine.Application.loadedLevelName)) &&
            Scenes.SceneData[Scenes.SceneNameToEnum(UnityEngine.Application.loadedLevelName)].HasTitle)
            LocalizationManager.SetTraslationUpper(labelTitle,
                Scenes.SceneNameToLocalizationTag(UnityEngine.Application.loadedLevelName));
        // The title above is set only when the loaded scene maps to a non-empty localization tag
        // and its SceneData entry has HasTitle. Otherwise labelTitle keeps its previous text, even
        // after a language change.
        LocalizationManager.SetTraslationUpper(labelHome, "topbar.Home");
        // System and basic guide borrow keys from the settings and home tables, so editing those
        // entries changes the top bar too.
        LocalizationManager.SetTraslationUpper(labelSystem, "settings.System");
        LocalizationManager.SetTraslationUpper(labelHelp, "topbar.Help");
        LocalizationManager.SetTraslationUpper(labelBasicGuide, "home.BasicGuide");
        LocalizationManager.SetTraslationUpper(labelSocial, "topbar.Social");
        // labelHands reads the "topbar.Purchase" key.
        LocalizationManager.SetTraslationUpper(labelHands, "topbar.Purchase");
        LocalizationManager.SetTraslationUpper(labelLogout, "topbar.Logout");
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
