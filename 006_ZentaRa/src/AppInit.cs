using System;
using UnityEngine.SceneManagement;
using FenroTor.Scenes;
using ZentaRa.ConnectionManager;

/// <summary>
/// What the app keeps between runs (appi.bb): language, bundle version, novelties read and the
/// stored log-in.
/// </summary>
[Serializable]
public class AppInit
{
    public string AppLanguage = "en-US";
    public string BundleVersion = string.Empty;
    public bool NoveltiesRead;
    public bool AutoLogIn;
    public string Nck = string.Empty;
    public string Password = string.Empty;

    public bool AutoLogInData()
    {
        return !string.IsNullOrEmpty(Nck) && !string.IsNullOrEmpty(Password);
    }

    /// <summary>
    /// Logs in with the stored nick and password, then opens home; a failed log-in opens the main
    /// screen.
    /// </summary>
    public void LogIn()
    {
        ConnectionHelper<UserHelper>.Instance.LogIn(Nck, Password, AutoLogIn,
            () => { SceneManager.LoadScene(Scenes.SceneData[SceneBridge.Home].Name); },
            (e) => { SceneManager.LoadScene(Scenes.SceneData[SceneBridge.Main].Name); });
    }

    public void LogOut()
    {
        ConnectionHelper<UserHelper>.Instance.LogOut();
        AutoLogIn = false;
        DataStorage.saveAppInit();
    }
}
