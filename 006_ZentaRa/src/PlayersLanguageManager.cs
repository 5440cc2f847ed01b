using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using SmartLocalization;
using TMPro;

/// <summary>
/// The manager of the localization of the Play Games screens.
/// </summary>
public class PlayersLanguageManager : UnityEngine.MonoBehaviour, ILocalization
{
    #region VARIABLES
    // Log file: 
    private const string tracePrefix = "[PLAYERS LANG.MANAGER] ";

    // Panel labels:
    public TextMeshProUGUI totalLabel;
    public TextMeshProUGUI followingLabel;
    public TextMeshProUGUI followersLabel;
    public TextMeshProUGUI findLabel;
    public TextMeshProUGUI followingErrorLabel; // This label is used for both cases - not following or network error
    public TextMeshProUGUI followersErrorLabel; // This label is used for both cases - not following or network error
    #endregion VARIABLES

    #region EVENTS
    /// <summary>
    /// Only subscribes here. The first load waits for Start because LoadLanguage reads
    /// PlayersManagerRefs.playersSceneLogic, which may be set up in another component's Awake.
    /// </summary>
    private void Awake()
    {
        //Listen for the language change
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
    }

    private void Start()
    {
        //Load text
        LoadLanguage();
    }

    private void OnDestroy()
    {
        //Stop listening when we change the scene
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }
    #endregion EVENTS

    #region METHODS
    /// <summary>
    /// Loads all the localized text into the Players Screen screens.
    /// </summary>
    public void LoadLanguage()
    {
        //Generic text:
        LocalizationManager.SetTraslationUpper(totalLabel, "play.Score.Total"); // "Total" label at the Bandit Points summary
        LocalizationManager.SetTraslationUpper(followingLabel, "profile.Follow.Following");
        LocalizationManager.SetTraslationUpper(followersLabel, "profile.Follow.Followers");
        LocalizationManager.SetTraslationUpper(findLabel, "profile.Follow.FindPlayers");

        // The same label shows either the empty-list message or the two-line load error, chosen by
        // the flag at call time, so a language change picks the message again.
        if (PlayersManagerRefs.playersSceneLogic.notFollowing)
            LocalizationManager.SetTraslation(followingErrorLabel, "profile.Follow.NotFollowing");
        else
            followingErrorLabel.text = LocalizationManager.GetText("error.NotDataLoad") + "\n" +
                                       LocalizationManager.GetText("error.TapRetry");

        // Same choice as for the following list, driven by notFollowers.
        if (PlayersManagerRefs.playersSceneLogic.notFollowers)
            LocalizationManager.SetTraslation(followersErrorLabel, "profile.Follow.NotFollowers");
        else
            followersErrorLabel.text = LocalizationManager.GetText("error.NotDataLoad") + "\n" +
                                       LocalizationManager.GetText("error.TapRetry");

        // The switch and filter are resized after the new text is set, because their size follows
        // the strings. Calling them earlier would size to the previous language.
        PlayersManagerRefs.playersSceneLogic.switchPlayersResizeLogic.UpdateSwitchSize();
        PlayersManagerRefs.playersSceneLogic.filterPlayersLogic.ResizeSwitch();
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
