using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using SmartLocalization;
using TMPro;

/// <summary>
/// The manager of the localization of the Social screen.
/// </summary>
public class SocialLanguageManager : UnityEngine.MonoBehaviour
{
    #region VARIABLES
    // Log file: 
    private const string tracePrefix = "[SOCIAL LANG.MANAGER] ";

    // Panel labels:
    public TextMeshProUGUI playersLabel;
    public TextMeshProUGUI followersLabel;
    public TextMeshProUGUI followingLabel;
    public TextMeshProUGUI shareLabel;

    public TextMeshProUGUI extraDaysLabel;
    public TextMeshProUGUI shareFacebookLabel;
    public TextMeshProUGUI inviteFacebookLabel;
    public TextMeshProUGUI inviteMailLabel;
    public TextMeshProUGUI likeFacebook;
    #endregion VARIABLES

    #region EVENTS
    /// <summary>
    /// Subscribes and loads in Awake. This class does not implement ILocalization, so it is
    /// refreshed only through this event.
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
    /// Loads all the localized text into the Me - Social and Me - Subscription screen.
    /// </summary>
    public void LoadLanguage()
    {
        Debug.Log(tracePrefix + "Loading language...");

        // These keys are shared with ProfileLanguageManager, so one edit changes both screens.
        LocalizationManager.SetTraslationUpper(playersLabel, "profile.Me.Players");
        LocalizationManager.SetTraslationUpper(followersLabel, "profile.Follow.Followers");
        LocalizationManager.SetTraslationUpper(followingLabel, "profile.Follow.Following");

        // "share" is used both as a key by itself and as the prefix of the keys below.
        LocalizationManager.SetTraslationUpper(shareLabel, "share");
        LocalizationManager.SetTraslationUpper(extraDaysLabel, "share.ExtraDays");
        LocalizationManager.SetTraslationUpper(shareFacebookLabel, "share.Post");
        LocalizationManager.SetTraslationUpper(inviteFacebookLabel, "share.InviteTitle");
        // Both invite buttons read "share.InviteTitle", so they always show the same text; one
        // needs its own key to tell them apart.
        LocalizationManager.SetTraslationUpper(inviteMailLabel, "share.InviteTitle");
        LocalizationManager.SetTraslationUpper(likeFacebook, "share.likeFacebook");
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
