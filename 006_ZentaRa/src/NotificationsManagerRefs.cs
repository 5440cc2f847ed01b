/*
 * Exposes the scene's NotificationsLogic through a static field filled in Awake, so other scripts
 * can reach it.
 */
using UnityEngine;

public class NotificationsManagerRefs : MonoBehaviour {

	public GameObject notificationsManager;

	public static NotificationsLogic notificationsLogic;

	void Awake () {
		notificationsLogic = notificationsManager.GetComponent<NotificationsLogic> ();
	}
}
