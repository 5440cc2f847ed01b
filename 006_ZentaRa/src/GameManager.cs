/*
 * Boots the app once per process: the first GameManager to wake survives scene loads as the shared
 * Instance, and later copies destroy themselves. Start initializes resolution and app-value
 * settings. A coroutine then loads two key files from streaming assets and hands them to Crypto.
 * Only afterwards does it either auto-log in or load the main scene.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using ZentaRa.Client;
using FenroTor.Scenes;

public class GameManager : MonoBehaviour
{
	public static GameManager Instance = null;
    public static bool dataInitiated = false;

	void Awake()
	{
        if(!dataInitiated)
        {			
			DontDestroyOnLoad(this);
			
			dataInitiated = true;
			Instance = this;
			
			
        }
        else
        {
            Destroy(gameObject);
        }
	}
	
	void Start () 
	{
        ResolutionManager.Instance.Init();
        ResolutionManager.Instance.DeleteInfoScreen();
        AppValuesManager.Instance.Init();
        AppValuesManager.Instance.DeleteRefs();
        StartCoroutine(ConfigCrypto());
    }

    public IEnumerator  ConfigCrypto()
    {
        string resultPrivate = string.Empty;
        string resultPublic = string.Empty;
        string urlPrivate = Application.streamingAssetsPath + "/keys/private.asc";
        // Where the streaming assets path is a URL rather than a file path, File.ReadAllText
        // cannot open it, so the text is fetched through WWW and the coroutine waits for it.
        if (urlPrivate.Contains("://"))
        {
            WWW www = new WWW(urlPrivate);
            yield return www;
            resultPrivate = www.text;
        }
        else resultPrivate = System.IO.File.ReadAllText(urlPrivate);
        
        string urlPublic = Application.streamingAssetsPath + "/keys/publicServer.asc";
        if (urlPublic.Contains("://"))
        {
            WWW www = new WWW(urlPublic);
            yield return www;
            resultPublic = www.text;
        }
        else resultPublic = System.IO.File.ReadAllText(urlPublic);
       
        Crypto.getInstance().setPaths(resultPrivate, resultPublic, Application.persistentDataPath);

        StartApp();
    }
	
    private void StartApp()
    {
		if ((DataStorage.appInit.AutoLogIn) && (DataStorage.appInit.AutoLogInData()))
		{
			DataStorage.appInit.LogIn();
		}
		else
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.SceneData[SceneBridge.Main].Name);
		}
        
    }
}
