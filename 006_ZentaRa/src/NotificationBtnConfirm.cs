/*
 * Button handlers for full-screen notification confirmations. Each plays the tap sound and runs
 * the press animation on its own RectTransform. It then hands the matching
 * NotificationsFullScreenManager action to Animations.BtnPress as a callback, so the notification
 * work belongs to the animation call and does not run directly in the handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZentaRa;
using UnityEngine.SceneManagement;
using FenroTor;
using FenroTor.Scenes;
using FenroTor.Functions;
using FenroTor.Sound;
using UnityEngine.UI;
using Map = System.Collections.Generic.Dictionary<string, string>;
using Console = ZentaRa.Debug;


public class NotificationBtnConfirm : MonoBehaviour
{
	
	public void confirmNotification ()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		
		Animations.BtnPress(GetComponent <RectTransform>(), () => 
		{
			NotificationsFullScreenManager.Manager.markAsReadLast();
		});
	}

	public void confirmChangeAvatarNotification ()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		
		Animations.BtnPress(GetComponent <RectTransform>(), () =>
		                    {
			// The avatar change is requested before the last notification is marked read.
			NotificationsFullScreenManager.Manager.changeBandit ();
			                    	NotificationsFullScreenManager.Manager.markAsReadLast();
		});
	}

	public void ConfirmNoveltiesNotification ()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);

		Animations.BtnPress(GetComponent <RectTransform>(), () =>
		{
			// Novelty and master-range notifications use their own marking calls instead of
			// markAsReadLast.
			NotificationsFullScreenManager.Manager.MarkNoveltiesAsRead();
		});
	}

	public void ConfirmMasterRangeNotification ()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);

		Animations.BtnPress(GetComponent <RectTransform>(), () =>
		                    {
			NotificationsFullScreenManager.Manager.MarkMasterRangeAsRead();
		});
	}
}
