/*
 * Shows the player's notifications as a list of rows. LoadNotifications clears the list and
 * requests every notification from the server. On success it instantiates one NotificationRowLogic
 * per notification under notificationsVerticalList and raises checkNotifications. Update then
 * polls each frame until every row reports IsLoaded. Only then does it hide the loading popup,
 * stripe and number the rows, and activate them. DeleteRow removes a single row and re-stripes the
 * rest.
 */
using ZentaRa;
using System;
using System.Collections.Generic;
using FenroTor.Sound;
using FenroTor.Functions;
using FenroTor.Scenes;
using ZentaRa.Client;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine;
using ZentaRa.ConnectionManager;
using Debug = ZentaRa.Debug;

public class NotificationsLogic : MonoBehaviour {
	
	#region Variables
	public Transform notificationsVerticalList;
	public TextMeshProUGUI errorLabel;
	public TextMeshProUGUI noNewNotifications;
	public RectTransform templateHeight;
	
	/// <summary>
	/// Rows created by the latest load, in creation order; DeleteRow and the error callback keep it
	/// in step with the children of notificationsVerticalList.
	/// </summary>
	private List<NotificationRowLogic> notificationsRows;
	/// <summary>
	/// Raised when a load has built its rows and Update should start polling CheckNotifications;
	/// cleared once all rows are loaded.
	/// </summary>
	private bool checkNotifications;
	
	#endregion		
	
	#region UnityMethods
	void Start () {
		this.notificationsRows = new List<NotificationRowLogic> ();	
		this.checkNotifications = false;
		this.LoadNotifications ();
	}
	
	/// <summary>
	/// Keeps loading visible until rows finish loading; with zero notifications the check passes on
	/// the next frame and SetRowsBackgrounds shows the empty label.
	/// </summary>
	void Update () {
		if (checkNotifications && CheckNotifications ()) {			
			PopupManager.Instance.HideLoading ();
			SetRowsBackgrounds ();
			foreach (NotificationRowLogic row in notificationsRows)
				row.ActivateRow (true);
			checkNotifications = false;
		}
	}
	#endregion
	
	#region PublicMethods

	public void LoadNotifications () {		
		//destroy current notifications list instantiated
		foreach (Transform notification in notificationsVerticalList)
			GameObject.Destroy (notification.gameObject);

		// Destroy only takes effect at the end of the frame, so detaching makes childCount drop to
		// zero at once for later row counting.
		notificationsVerticalList.DetachChildren();
		this.notificationsRows.Clear ();

		//Reseting labels
		errorLabel.gameObject.SetActive (false);
		noNewNotifications.gameObject.SetActive (false);
		
		//loading
		PopupManager.Instance.ShowLoading (LoadingSize.Normal, LoadingColor.Black, false);

		Debug.Log ("Intento notificaciones");

		ConnectionHelper<NotificationsHelper>.Instance.getAllNotifications(
			(List<Notification> notifications) =>
			{
				Debug.Log("consiguio notificaciones");
				GameObject notificationRow = null;
				if (notifications.Count == 0) {					
					noNewNotifications.gameObject.SetActive(true);
				}
				else {
					notificationRow = (GameObject) Resources.Load(FenroTor.Paths.prefabsFolder + "Notifications/NotificationRow");
				}

				int notificationIndex = 0;
				foreach (Notification notification in notifications) {
					// The index passed to SetData is zero-based; SetRowsBackgrounds later
					// overwrites each row's index with a one-based position.
					notificationRow = GameObject.Instantiate(notificationRow);
					notificationRow.transform.SetParent (notificationsVerticalList, false);

					NotificationRowLogic notRow = notificationRow.GetComponent<NotificationRowLogic> ();
					notRow.SetLogicReference (this);
					notRow.SetData (notificationIndex, notification);

					this.notificationsRows.Add (notRow);
					notificationRow.name = "notificationRow_" + notification.NotificationID;
					
					++notificationIndex;
				}
				
				checkNotifications = true;

			},
			
			
			(Exception e) =>
			{
				Debug.Log(e);
				PopupManager.Instance.HideLoading();
				errorLabel.gameObject.SetActive(true);
				
				// Clears any rows already built so the list and the error label are not shown
				// together.
				foreach (NotificationRowLogic notification in this.notificationsRows) {					
					GameObject.Destroy (notification.gameObject);
				}
				
				this.notificationsRows.Clear ();
				this.notificationsVerticalList.transform.DetachChildren();
			}
		);
	}
	
	public void DeleteRow (NotificationRowLogic _notificationRow) {
		notificationsRows.Remove (_notificationRow);
		// Unparenting first removes the row from childCount right away, so the re-striping below
		// skips it even though Destroy is deferred.
		_notificationRow.transform.SetParent (null);
		GameObject.Destroy (_notificationRow.gameObject);
		SetRowsBackgrounds ();
	}
	
	public void SetRowsBackgrounds () {
		// Reached from DeleteRow when the last row goes, and after an empty load.
		if (notificationsVerticalList.childCount == 0)
			noNewNotifications.gameObject.SetActive (true);
		for (int i = 0; i < this.notificationsVerticalList.childCount; ++i) {
			Transform childRow = notificationsVerticalList.GetChild(i);
			// Positions 0, 2, 4… get a background, giving alternate stripes; for example, after
			// deleting the second of three rows, the remaining two get positions 0 and 1 and
			// numbers 1 and 2.
			childRow.GetComponent<NotificationRowLogic> ().ShowBackground (i%2 == 0);
			childRow.GetComponent<NotificationRowLogic> ().SetIndex (i+1);						
		}
	}

	#endregion

	/// <summary>
	/// Returns true only when no remaining row is still loading, and re-arms the polling flag when
	/// one is; rows destroyed in the meantime compare equal to null and are skipped.
	/// </summary>
	private bool CheckNotifications () {
		this.checkNotifications = false;
		foreach (NotificationRowLogic row in this.notificationsRows) {			
			if (row != null && !row.IsLoaded) {
				this.checkNotifications = true;
				return false;
			}
		}
		return true;
	}	
}
