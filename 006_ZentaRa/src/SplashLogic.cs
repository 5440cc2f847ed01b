/*
 * Runs the startup sequence. Resolution, app values and font size are initialised first, then the
 * key text is loaded, then the app either logs in automatically or opens the Main scene.
 */
using UnityEngine;
using PathologicalGames;
using UnityEngine.SceneManagement;

using System.Collections;
using System;
using System.IO;


using ZentaRa;
using ZentaRa.ConnectionManager;
using ZentaRa.Client;

using FenroTor.Values;
using FenroTor.Scenes;
using FenroTor.Functions;
using DG.Tweening;

public class SplashLogic : MonoBehaviour
{
    private const string tracePrefix = "[SPLASH] - ";

    /// <summary>
    /// These Init calls run before the coroutine starts, so they complete before the keys are read.
    /// </summary>
    void Start()
    {
        // Inicializamos el manager y borramos Info Screen
        ResolutionManager.Instance.Init();
        ResolutionManager.Instance.DeleteInfoScreen();

        // Inicializamos el pin maestro
        AppValuesManager.Instance.Init();
        AppValuesManager.Instance.DeleteRefs();

        // Inicializamos FontSize Manager
        FontSizeManager.Instance.Init();

        // Cargar y configurar la encriptación
        StartCoroutine(configCrypto());
    }

    /// <summary>
    /// When streamingAssetsPath is a URL (it contains "://"), each file is fetched with WWW, and
    /// the coroutine yields until the fetch completes; otherwise the file is read directly from
    /// disk.
    /// </summary>
    public IEnumerator configCrypto()
    {
        // Carga claves estáticas
        string resultPrivate = string.Empty;
        string resultPublic = string.Empty;
        string urlPrivate = Application.streamingAssetsPath + "/keys/private.asc";
        if (urlPrivate.Contains("://"))
        {
            WWW www = new WWW(urlPrivate);
            yield return www;
            resultPrivate = www.text;
        }
        else
        {
            resultPrivate = File.ReadAllText(urlPrivate);
        }

        string urlPublic = Application.streamingAssetsPath + "/keys/publicServer.asc";
        if (urlPublic.Contains("://"))
        {
            WWW www = new WWW(urlPublic);
            yield return www;
            resultPublic = www.text;
        }
        else
        {
            resultPublic = File.ReadAllText(urlPublic);
        }

        // Se inicializan los datos de la Crypto con las claves cargadas
        Crypto.getInstance().setPaths(resultPrivate, resultPublic, Application.persistentDataPath);

        // Simulación de pantalla de carga
        yield return new WaitForSeconds(0.5f);
        
        // Ejecutamos la aplicación
        startApp();
    }

    /// <summary>
    /// Auto login needs both the stored flag and AutoLogInData() to be true. If either is false,
    /// the Main scene loads instead.
    /// </summary>
    void startApp()
    {
        if (DataStorage.appInit.AutoLogIn && DataStorage.appInit.AutoLogInData())
        {
            DataStorage.appInit.LogIn();
        }
        else
        {
            SceneManager.LoadScene(Scenes.SceneData[SceneBridge.Main].Name);
        }
    }
}
