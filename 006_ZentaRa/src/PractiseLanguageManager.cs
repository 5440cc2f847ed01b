using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using SmartLocalization;
using TMPro;
using UnityEngine;

/// <summary>
/// The manager of the localization of the Practise screens.
/// </summary>
public class PractiseLanguageManager : MonoBehaviour, ILocalization
{
    #region VARIABLES
    // Log file: 
    private const string tracePrefix = "[PRACTISE LANG.MANAGER] ";

    // Menu labels:
    public TextMeshProUGUI labelMini;
    public TextMeshProUGUI labelDeclarer;
    public TextMeshProUGUI labelDefence;
    public TextMeshProUGUI labelSlams;
    public TextMeshProUGUI labelUnusual;
    #endregion VARIABLES

    #region EVENTS
    /// <summary>
    /// Loads in Awake rather than Start, since nothing here reads other scene objects; only the
    /// labels and LocalizationManager.instance must exist.
    /// </summary>
    private void Awake()
    {
        //Listen for the language change
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;

        //Load text
        LoadLanguage();
    }

    /// <summary>
    /// Must mirror the subscription in Awake, or the shared event keeps calling into this destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        //Stop listening when we change the scene
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }
    #endregion EVENTS

    #region METHODS
    /// <summary>
    /// Loads all the localized text into the Practise screens.
    /// </summary>
    public void LoadLanguage()
    {
        // labelMini reuses the home screen key "home.Mini", so editing that entry changes both
        // screens.
        LocalizationManager.SetTraslationUpper(labelMini, "home.Mini");
        LocalizationManager.SetTraslationUpper(labelDeclarer, "practise.Declarer");
        LocalizationManager.SetTraslationUpper(labelDefence, "practise.Defence");
        LocalizationManager.SetTraslationUpper(labelSlams, "practise.Slam");
        LocalizationManager.SetTraslationUpper(labelUnusual, "practise.Unusual");
    }

    /// <summary>
    /// Call to load the correct langauge when the user changes the language.
    /// </summary>
    /// <param name="languageManager"></param>
    public void OnChangeLanguage(LanguageManager languageManager)
    {
        LoadLanguage();
    }
    #endregion METHODS
}
