using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using SmartLocalization;
using TMPro;

/// <summary>
/// The manager of the localization of the Surrender / Claim screen.
/// </summary>
public class SurrenderClaimLanguageManager : UnityEngine.MonoBehaviour, ILocalization
{
    #region VARIABLES
    // Log file: 
    private const string tracePrefix = "[SURRENDER/CLAIM LANG.MANAGER] ";

    // Panel labels:
    public TextMeshPro btnClaim;
    /// <summary>
    /// These are TextMeshPro mesh labels, not TextMeshProUGUI, so the setter calls here take that
    /// type.
    /// </summary>
    public TextMeshPro btnSurrender;
    public TextMeshPro labelClaimDesc;
    public TextMeshPro labelSurrenderDesc;
    public TextMeshPro labelDoingSurrender;
    public TextMeshPro labelClaimResponse;
    #endregion VARIABLES

    #region EVENTS
    /// <summary>
    /// Subscribes and loads in Awake; LocalizationManager.instance must exist before this screen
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
    /// Loads all the localized text into the Surrender / Claim screen.
    /// </summary>
    public void LoadLanguage()
    {
        Debug.Log(tracePrefix + "Loading language...");

        LocalizationManager.SetTraslationUpper(btnClaim, "play.Claim");
        LocalizationManager.SetTraslationUpper(btnSurrender, "play.Surrender");
        // Two keys: the question, then the reminder on a new line wrapped in <i> rich-text tags.
        // It shows in italics only if rich text is on for the label.
        labelClaimDesc.text = LocalizationManager.GetText("play.Claim.Ask") + "\n<i>" +
                              LocalizationManager.GetText("play.Claim.Reminder") + "</i>";
        LocalizationManager.SetTraslation(labelSurrenderDesc, "play.Surrender.Ask");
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
