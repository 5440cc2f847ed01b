using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using SmartLocalization;
using TMPro;

/// <summary>
/// The manager of the localization of the Profile Menu screens.
/// </summary>
public class ProfileLanguageManager : UnityEngine.MonoBehaviour, ILocalization
{
    #region VARIABLES
    // Log file: 
    private const string tracePrefix = "[PROFILE LANG.MANAGER] ";
    
    // labels:
    public TextMeshProUGUI banditPoints;
    /// <summary>
    /// Hands played reads a "buyextras" key, so editing that purchase entry also changes this
    /// label.
    /// </summary>
    public TextMeshProUGUI handsPlayed;
    public TextMeshProUGUI editPersonalDetails;
    public TextMeshProUGUI playersLabel;
    public TextMeshProUGUI followingLabel;
    public TextMeshProUGUI followersLabel;
    public TextMeshProUGUI leagueLabel;
    public TextMeshProUGUI currentLeague;
    public TextMeshProUGUI bestLeague;
    public TextMeshProUGUI blitzLabel;
    public TextMeshProUGUI currentBlitz;
    public TextMeshProUGUI bestBlitz;
    #endregion VARIABLES

    #region EVENTS
    /// <summary>
    /// Subscribes and loads in Awake; LocalizationManager.instance must exist first.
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
    /// Loads all the localized text into the Profile Menu screens.
    /// </summary>
    public void LoadLanguage()
    {
        Debug.Log(tracePrefix + "Loading language...");

        //User stats:
        LocalizationManager.SetTraslationUpper(banditPoints, "profile.Me.BanditPoints");

        //Hands played:
        LocalizationManager.SetTraslationUpper(handsPlayed, "buyextras.Hands");

        //Buttons:
        LocalizationManager.SetTraslation(editPersonalDetails, "profile.Me.Edit");
        // The edit button above uses the plain setter, while these buttons use the Upper one;
        // these keys are also used by SocialLanguageManager.
        LocalizationManager.SetTraslationUpper(playersLabel, "profile.Me.Players");
        LocalizationManager.SetTraslationUpper(followingLabel, "profile.Follow.Following");
        LocalizationManager.SetTraslationUpper(followersLabel, "profile.Follow.Followers");

        //Stats section:
        LocalizationManager.SetTraslationUpper(leagueLabel, "home.League");
        // League and Blitz cards share the "profile.Card.Current" and "profile.Card.Best" keys,
        // and only the heading key differs. Changing one entry changes both cards.
        LocalizationManager.SetTraslationUpper(currentLeague, "profile.Card.Current");
        LocalizationManager.SetTraslationUpper(bestLeague, "profile.Card.Best");
        LocalizationManager.SetTraslationUpper(blitzLabel, "home.Blitz");
        LocalizationManager.SetTraslationUpper(currentBlitz, "profile.Card.Current");
        LocalizationManager.SetTraslationUpper(bestBlitz, "profile.Card.Best");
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
