/*
 * Asks the wall logic to reload its comments each time any collider enters this trigger.
 */
using ZentaRa.ConnectionManager;
using ZentaRa.Client;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using FenroTor.Localization;
using FenroTor.Sound;

public class MiniWallReloadCollider : MonoBehaviour
{
	public void OnTriggerEnter(Collider other)
	{
		ResultsMiniManagerRefs.wallLogic.ReloadComments ();
	}
}
