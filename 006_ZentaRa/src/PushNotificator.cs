/*
 * Registers with Pushwoosh at start and logs the token or the registration error. Each received
 * notification's title is pushed onto a shared stack. After a scene loads, one pending title is
 * shown as a normal popup unless the new active scene is the splash scene.
 */
using System.Collections.Generic;
using UnityEngine;
using FenroTor.Localization;

public class PushNotificator : MonoBehaviour
{
    private string notificationText = "Pushwoosh is not initialized";
    /// <summary>
    /// Static, so titles survive scene loads and are shared by all instances. Because it is a
    /// stack, the newest title is shown first.
    /// </summary>
    private static Stack<string> pendingNotifications = new Stack<string>();

    void Start()
    {
        // set push notifications callbacks
        Pushwoosh.ApplicationCode = "PUSHWOOSH_APPLICATION_CODE";
        Pushwoosh.GcmProjectNumber = "GCM_PROJECT_NUMBER";
        Pushwoosh.Instance.OnRegisteredForPushNotifications += OnRegisteredForPushNotifications;
        Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += OnFailedToRegisteredForPushNotifications;
        Pushwoosh.Instance.OnPushNotificationsReceived += OnPushNotificationsReceived;
        //register for push notifications!
        Pushwoosh.Instance.RegisterForPushNotifications();

    }

	void OnLevelWasLoaded(int level)
	{
		// Only one title is popped per scene load, and the rest wait for later loads.
		if (pendingNotifications.Count > 0)
	    {
	        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != FenroTor.Scenes.Scenes.SceneData[FenroTor.Scenes.SceneBridge.Splash].Name)
	        {
	            string title = pendingNotifications.Pop();
	            PopupManager.Instance.showPopupNormal(LocalizationManager.GetText("popup.Title.NewNotification"), title, PopupCharacter.bandit);
	        }
	    }
	}

    private void OnRegisteredForPushNotifications(string token)
    {
		ZentaRa.Debug.Log("Received pushwoosh token: \n" + token);
    }

    private void OnFailedToRegisteredForPushNotifications(string error)
    {
		ZentaRa.Debug.Log("Error ocurred while registering to pushwoosh notifications: \n" + error);
    }

    private void OnPushNotificationsReceived(string payload)
    {
        // The payload must be a JSON object with a title key. The title is only queued here and is
        // shown at the next scene load.
        Dictionary<string, object> p = Facebook.MiniJSON.Json.Deserialize(payload) as Dictionary<string, object>;
        string title = p["title"].ToString();
        pendingNotifications.Push(title);
		ZentaRa.Debug.Log("Received pushwoosh notification: \n" + payload);
    }
}
