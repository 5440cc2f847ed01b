using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using SmartLocalization;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// The manager of the localization of the Edit Personal Data screen.
/// </summary>
public class ProfileEditLanguageManager : UnityEngine.MonoBehaviour, ILocalization
{
    #region VARIABLES
    // Log file: 
    private const string tracePrefix = "[PROFILE EDIT LANG.MANAGER] ";

    // Stats labels:
    public TextMeshProUGUI labelPointsNeeded;

    // Edit profile screen:
    public TextMeshProUGUI labelAccept;
    /// <summary>
    /// These four are Unity UI Text fields, not TextMeshPro; SetTraslation is called with both
    /// kinds in this method.
    /// </summary>
    public Text labelName;
    public Text labelSurname;
    public Text labelNewPass;
    public Text labelPassConfirmation;

    #endregion VARIABLES

    #region EVENTS
    /// <summary>
    /// Subscribes and loads in Awake, so LocalizationManager.instance must exist before this screen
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
    /// Loads all the localized text into the Edit Personal Data screen.
    /// </summary>
    public void LoadLanguage()
    {
        Debug.Log(tracePrefix + "Loading language...");

        //Stats section:
        LocalizationManager.SetTraslation(labelPointsNeeded, "profile.UnlockPoints");

        //Edit profile screen:
        LocalizationManager.SetTraslation(labelName, "profile.Edit.Name");
        LocalizationManager.SetTraslation(labelSurname, "profile.Edit.Surname");
        LocalizationManager.SetTraslation(labelNewPass, "profile.Edit.NewPass");        
        // This label has no key of its own. It joins two register keys, e.g. "Password" and
        // "Confirmation" give "Password (Confirmation)".
        labelPassConfirmation.text = LocalizationManager.GetText("register.Password") + " (" +
                                     LocalizationManager.GetText("register.Confirmation") + ")";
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
