using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using SmartLocalization;
using TMPro;

/// <summary>
/// The manager of the localization of the Play screens.
/// </summary>
public class PlayLanguageManager : UnityEngine.MonoBehaviour, ILocalization
{
    #region VARIABLES
    // Log file: 
    private const string tracePrefix = "[PLAYERS LANG.MANAGER] ";

    // Score panel labels:
    public TextMeshProUGUI labelResult;
    public TextMeshProUGUI labelTricksContracts;
    public TextMeshProUGUI labelShowCards;
    public TextMeshProUGUI labelContinue;
    #endregion VARIABLES

    #region EVENTS
    /// <summary>
    /// Subscribes first, then fills the labels right away in Awake. LocalizationManager.instance
    /// must already exist when this screen wakes, or this throws.
    /// </summary>
    private void Awake()
    {
        //Listen for the language change
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;

        //Load text
        LoadLanguage();
    }

    /// <summary>
    /// The handler list lives on the shared LocalizationManager instance. Without this, the event
    /// would keep calling LoadLanguage on this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        //Stop listening when we change the scene
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }
    #endregion EVENTS

    #region METHODS
    /// <summary>
    /// Loads all the localized text into the Play screens.
    /// </summary>
    public void LoadLanguage()
    {
        Debug.Log(tracePrefix + "Loading language...");

        // Each label must be assigned in the inspector; nothing here checks for null before the
        // key lookup.
        LocalizationManager.SetTraslationUpper(labelResult, "play.Score.Result");
        LocalizationManager.SetTraslationUpper(labelTricksContracts, "play.Score.MaxTricks");
        LocalizationManager.SetTraslationUpper(labelShowCards, "play.Score.ShowCards");
        LocalizationManager.SetTraslationUpper(labelContinue, "play.Score.Continue");
    }

    /// <summary>
    /// Call to load the correct langauge when the user changes the language.
    /// </summary>
    /// <param name="languagueManager"></param>
    public void OnChangeLanguage(LanguageManager languagueManager)
    {
        // The LanguageManager argument is ignored; the text is always re-read through
        // LocalizationManager.
        LoadLanguage();
    }
    #endregion METHODS
}
