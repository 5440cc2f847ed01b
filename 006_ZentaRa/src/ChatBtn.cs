/*
 * Places a chat button per scene when it wakes, and lets other code move it, fade it in or out
 * with DOTween, turn its clicks on or off, and open the send-message notification. Showing
 * activates the object before the fade, while hiding deactivates it only after the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FenroTor;
using FenroTor.Functions;
using FenroTor.Scenes;
using Console = ZentaRa.Debug;


public class ChatBtn : MonoBehaviour
{
	public GameObject chatBtn;
	public Image chatImg;

	private void Awake()
	{
		PlaceChatBtn(Scenes.SceneNameToEnum(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name));
	}

	private void PlaceChatBtn(SceneBridge _scene)
	{
		Console.Log("placing elements for scene " + _scene);

		RectTransform tmpRectTransform = chatBtn.GetComponent<RectTransform>();

		Vector2 tmpMax = Vector2.zero;
		Vector2 tmpMin = Vector2.zero;

		// Scenes other than these three leave both anchors at zero, so the button is anchored to
		// the lower-left corner of its parent.
		switch (_scene)
		{
			case SceneBridge.MasterLobby:
				tmpMax = new Vector2(0.575f, 0.385f);
				tmpMin = new Vector2(0.425f, 0.315f);

				break;

			case SceneBridge.Bidding:
				tmpMax = new Vector2(0.815f, 0.5481f);
				tmpMin = new Vector2(0.700f, 0.4831f);
				break;

			case SceneBridge.Cardplay:
				tmpMax = new Vector2(0.815f, 0.393f);
				tmpMin = new Vector2(0.700f, 0.329f);
				break;
		}

		tmpRectTransform.anchorMax = tmpMax;
		tmpRectTransform.anchorMin = tmpMin;
		// Clearing the offset makes the button sit exactly where the new anchors put it, dropping
		// any earlier displacement.
		tmpRectTransform.anchoredPosition = Vector2.zero;
	}

	public void MoveChatBtn(float _displacementX, float _displacementY)
	{
		RectTransform tmpRectTransform = chatBtn.GetComponent<RectTransform>();

		// The offset is absolute and is not added to the current one, so calling this twice with
		// (10, 0) leaves the button 10 units from its anchors, not 20.
		tmpRectTransform.anchoredPosition = new Vector2(_displacementX, _displacementY);
	}

	public void ShowChatButton(bool _show, float _duration = 1f, bool _immediately = false)
	{		
		if (_show)
			chatBtn.gameObject.SetActive(true);

		// Only chatImg is faded. With _immediately the duration is 0, and on hide the object is
		// deactivated in OnComplete so the fade-out stays visible first.
		chatImg.DOFade(_show ? 1f : 0f, _immediately ? 0f : _duration).OnComplete(() =>
			{
				if (!_show)
					chatBtn.gameObject.SetActive(false);
			});
	}

	public void EnableChatButton(bool _enable)
	{
		chatBtn.GetComponent<Button>().interactable = _enable;
	}

	public void ShowSendMessage()
	{
		NotificationsMasterManager.Instance.ShowSendMessage();
	}
}
