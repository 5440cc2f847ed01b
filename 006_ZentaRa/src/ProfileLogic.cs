/*
 * Drives the profile screen: a badge (avatar) picker plus a form for name, surname and optional
 * new password. Start loads the unlocked and blocked sprite sets for all badges. It then builds
 * the form map and calls fillForm, which shows the user's current badge and fields. Next/previous
 * buttons step a 1-based idBadge through the badges in a ring. Each step compares the badge's
 * required score with the user's BanditPoints to show a lock or an unlock message. Saving runs
 * checkAllFields, then sends a partial UserInfo and returns to the previous scene on success.
 * Update shifts the content while the on-screen keyboard is visible.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using ZentaRa;
using FenroTor.Sound;
using FenroTor.Functions;
using FenroTor.Scenes;
using FenroTor.Localization;
using ZentaRa.Client;
using GameAnalyticsSDK;
using UnityEngine.SceneManagement;
using Holoville.HOTween;
using TMPro;
using ZentaRa.ConnectionManager;
using Debug = ZentaRa.Debug;
using Avatar = ZentaRa.Model.Avatar;

public class ProfileLogic : MonoBehaviour, IConnectionCallback {
	private static ErrorConnection cef;
	
	private const float timeChangeSection = 0.3f;
	/// <summary>
	/// Badge count: sprite files are numbered 1..NUMBADGES and stored at index 0..NUMBADGES-1.
	/// </summary>
	private const int NUMBADGES = 29;
	private const string pathSpritesCommon = "Sprites/Common/";	
	private const string pathSprites = pathSpritesCommon + "Badges/";
	private const string pathSpritesBlocked = pathSpritesCommon + "BadgesBlocked/";
	
	/// <summary>
	/// 1-based badge number; every sprite lookup and Avatar cast subtracts one from it.
	/// </summary>
	private int idBadge = 1;
	
	public TextMeshProUGUI txtUserId;
	public TextMeshProUGUI txtUserMail;
	
	/// <summary>
	/// Maps field names to input fields; Name and Surname come from inputs[0] and inputs[1], and
	/// the password fields are found by GameObject name in the scene.
	/// </summary>
	private Dictionary<string, InputField> form;
	
	//Flags for countries
	private bool flagsLoaded;
	private Sprite[] flagsAtlas;
	private string[] flagsNames;	
	
	/// <summary>
	/// Last keyboard state acted on, so the content tween only starts on a change of
	/// TouchScreenKeyboard.visible and not on every frame.
	/// </summary>
	private bool isKeyboardOpen;
	
	//Components to animate
	public RectTransform content;
	public Image badge;
	public flipContainerController flipController;
	public TextMeshProUGUI labelPointsNeeded;
	public Image imgLock;
	public Text loadingText;
	public InputField[] inputs;
	
	private Sprite[] spritesBadges;
	private Sprite[] spritesBadgesBlocked;
	private Sprite imgInputField;
	private Sprite imgInputError;
	
	void Start () {
		this.spritesBadges = new Sprite[NUMBADGES];
		this.spritesBadgesBlocked = new Sprite[NUMBADGES];
		// Loads imgBadge1…imgBadge29 and imgBadgeBlocked1…imgBadgeBlocked29; a missing file leaves
		// a null entry, which the badge display later reports as "Sprite not found".
		for (int i = 1; i <= NUMBADGES ; i++) {
			spritesBadges[i-1] = Resources.Load<Sprite> (pathSprites + "imgBadge" + i);
			spritesBadgesBlocked[i-1] = Resources.Load<Sprite> (pathSpritesBlocked + "imgBadgeBlocked" + i);
		}
		
		this.form = new Dictionary<string, InputField> ();
		this.form.Add ("Name", inputs [0]);
		this.form.Add ("Surname", inputs [1]);
		this.form.Add ("Password", GameObject.Find ("Password").GetComponent<InputField> ());
		this.form.Add ("PasswordConfirm", GameObject.Find ("PasswordConfirm").GetComponent<InputField> ());		
		imgInputField =	Resources.Load<Sprite> (pathSpritesCommon + "imgInputField");
		imgInputError =	Resources.Load<Sprite> (pathSpritesCommon + "imgInputError");
		this.fillForm (); 
	}
	
	/// <summary>
	/// Fills the form.
	/// </summary>
	void fillForm () {
		UserInfo ui = ConnectionHelper<UserHelper>.Instance.userInfo;		
		
		// AvatarID 0 or -1 falls back to badge 1, and a value above NUMBADGES wraps to 1 below;
		// for example, 31 becomes 1.
		idBadge = ui.AvatarID == 0 || ui.AvatarID == -1 ? 1 : ui.AvatarID;
		idBadge--;
		idBadge++;
		if (idBadge > NUMBADGES) {
			idBadge = 1;
		}
		
		// Required score for this badge, looked up by the zero-based Avatar value.
		int points = ConnectionHelper<UserHelper>.Instance.GetAvatarScore ()[(Avatar)(idBadge - 1)];
		
		Sprite itemAvatarSprite = null;		
		
		// When locked, the counter shows the points still missing; for example, a badge needing
		// 500 with 320 BanditPoints shows 180.
		if (points > ui.BanditPoints) { //avatar belocked			
			itemAvatarSprite = spritesBadgesBlocked[idBadge-1];
			imgLock.enabled = true;
			labelPointsNeeded.enabled = true;
			flipController.setInitialNumberCenter(points - ui.BanditPoints , false);			
		} else { //unlocked
			itemAvatarSprite = spritesBadges[idBadge-1];
			imgLock.enabled = false;
			labelPointsNeeded.enabled = false;
			flipController.setInitialStringCenter(LocalizationManager.instance.GetTextValue ("profile.UnlockBadge").ToUpper (), false);
		}
		
		if (itemAvatarSprite) {
			badge.sprite = itemAvatarSprite;
		} else {
			Debug.LogError ("Sprite not found", this);
		}
		
		this.form ["Name"].text = ui.Name == null ? string.Empty : ui.Name;		
		this.form ["Surname"].text = ui.Surname == null ? string.Empty : ui.Surname;
		this.txtUserId.text = ui.Nickname;
		this.txtUserMail.text = ui.Email;
	}		
	
	/// <summary>
	/// The user info is read at click time, and the badge change runs in the callback passed to
	/// Animations.BtnPress.
	/// </summary>
	public void btnNextBadge(RectTransform _rectTransform){
		SoundManager.Instance.PlaySound (Sound.Tap, -1f);
		UserInfo info = ConnectionHelper<UserHelper>.Instance.userInfo;
		
		Animations.BtnPress (_rectTransform, delegate {
			idBadge++;
			// Wraps past the last badge: 29 becomes 1.
			if(idBadge > NUMBADGES){
				idBadge = 1;
			}
			
			int points = ConnectionHelper<UserHelper>.Instance.GetAvatarScore()[(Avatar)(idBadge - 1)];
			
			Sprite itemAvatarSprite = null;		
			
			if (points > info.BanditPoints) { //avatar belocked			
				itemAvatarSprite = spritesBadgesBlocked[idBadge-1];
				imgLock.enabled = true;
				labelPointsNeeded.enabled = true;
				flipController.setInitialNumberCenter(points - info.BanditPoints, false);			
			} else { //unlocked
				itemAvatarSprite = spritesBadges[idBadge-1];
				imgLock.enabled = false;
				labelPointsNeeded.enabled = false;
				flipController.setInitialStringCenter(LocalizationManager.GetText ("profile.UnlockBadge").ToUpper (), false);
			}
			
			if (itemAvatarSprite) {
				badge.sprite = itemAvatarSprite;
			} else {
				Debug.LogError ("Sprite not found", this);
			}
			
		});
	}
	
	public void btnPreviousBadge(RectTransform _rectTransform){
		SoundManager.Instance.PlaySound (Sound.Tap, -1f);
		UserInfo info = ConnectionHelper<UserHelper>.Instance.userInfo;
		
		Animations.BtnPress (_rectTransform, delegate {
			idBadge --;
			// Wraps before the first badge: 0 becomes 29.
			if(idBadge < 1){
				idBadge = NUMBADGES;
			}
			
			int points = ConnectionHelper<UserHelper>.Instance.GetAvatarScore()[(Avatar)(idBadge - 1)];
			
			Sprite itemAvatarSprite = null;		
			
			if (points > info.BanditPoints) { //avatar belocked			
				itemAvatarSprite = spritesBadgesBlocked[idBadge-1];
				imgLock.enabled = true;
				labelPointsNeeded.enabled = true;
				flipController.setInitialNumberCenter(points - info.BanditPoints, false);
			} else { //unlocked
				itemAvatarSprite = spritesBadges[idBadge-1];
				imgLock.enabled = false;
				labelPointsNeeded.enabled = false;
				flipController.setInitialStringCenter(LocalizationManager.GetText ("profile.UnlockBadge").ToUpper (), false);
			}						
			
			if (itemAvatarSprite) {
				badge.sprite = itemAvatarSprite;
			} else {
				Debug.LogError ("Sprite not found", this);
			}
			
		});
	}
	
	void Update () {
		this.moveScreenWhenKeyboard();
	}
	
	/// <summary>
	/// Called every frame from Update; while the keyboard is visible it slides content up by a
	/// quarter of its height (1600 tall gives 400), and slides it back to 0 when the keyboard
	/// closes.
	/// </summary>
	private void moveScreenWhenKeyboard () {
		if (!this.isKeyboardOpen && TouchScreenKeyboard.visible) {
			HOTween.To (content, timeChangeSection, new TweenParms ()
			            .Prop ("anchoredPosition", new Vector2 (0, System.Convert.ToSingle (content.rect.height * 0.25))).Ease (EaseType.EaseOutSine));
			this.isKeyboardOpen = true;
		} else if (this.isKeyboardOpen && !TouchScreenKeyboard.visible) {
			HOTween.To (content, timeChangeSection, new TweenParms ()
			            .Prop ("anchoredPosition", new Vector2 (0, 0)).Ease (EaseType.EaseOutSine));	
			this.isKeyboardOpen = false;
		}
	}
	#region Buttons

	/// <summary>
	/// Tap sound and save only when validation passes; otherwise the error sound plays and the
	/// press animates with no callback.
	/// </summary>
	public void btnSaveProfile (RectTransform _rectTransform) {
		if (this.checkAllFields()) {
			SoundManager.Instance.PlaySound (Sound.Tap, -1f);
			Animations.BtnPress (_rectTransform, delegate {
				asyncSaveProfile ();
			});
		} else {
			SoundManager.Instance.PlaySound (Sound.Error, -1f);
			Animations.BtnPress (_rectTransform);
		}		
	}
	
	/// <summary>
	/// Buttons the cancel profile.
	/// </summary>
	/// <param name="_rectTransform">_rectTransform.</param>
	public void btnCancelProfile (RectTransform _rectTransform) {
		SoundManager.Instance.PlaySound (Sound.Cancel, -1f);
		
		Animations.BtnPress (_rectTransform, Scenes.SceneEnumToName (NavigationManager.BackScene));
	}
	
	#endregion
	

	
	/// <summary>
	/// Checks all fields.	
	/// </summary>
	/// <returns><c>true</c>, if all fields was checked, <c>false</c> otherwise.</returns>
	public bool checkAllFields () {
		// Order matters: each check returns at its first failure, so only the first problem found
		// gets feedback.
		if (!checkAvatar ()) return false;
		if (!checkEmptyFields ()) return false;
		if (!checkPasswords ()) return false;
		return true;
	}
	
	/// <summary>
	/// Rejects saving a badge the user has not yet unlocked, shaking the badge as feedback.
	/// </summary>
	public bool checkAvatar() {
		UserInfo info = ConnectionHelper<UserHelper>.Instance.userInfo;
		int points = ConnectionHelper<UserHelper>.Instance.GetAvatarScore()[(Avatar)(idBadge - 1)];
		
		if (points > info.BanditPoints) { //avatar belocked
			// Six yoyo loops of a small sideways move give a brief shake; the offset is 1% of
			// content width, for example 10.8 for a width of 1080.
			Sequence mySequence = new Sequence(new SequenceParms().Loops(6, LoopType.Yoyo));
			
			mySequence.Append(HOTween.To(badge.transform, 0.025f, new TweenParms().Prop ("localPosition", badge.transform.localPosition + new Vector3(System.Convert.ToSingle(content.rect.width * 0.01), 0f, 0f)).Ease (EaseType.EaseOutSine)));
			mySequence.Append(HOTween.To(badge.transform, 0.05f, new TweenParms().Prop ("localPosition", badge.transform.localPosition - new Vector3(System.Convert.ToSingle(content.rect.width * 0.01), 0f, 0f)).Ease (EaseType.EaseOutSine)));
			mySequence.Play();
			
			return false;			
		} 
		return true;
	}
	
	/// <summary>
	/// Checks the passwords.
	/// </summary>
	/// <returns><c>true</c>, if passwords was checked, <c>false</c> otherwise.</returns>
	public bool checkPasswords () {
		// Both fields empty passes and leaves the password unchanged; if either has text, the two
		// must match exactly.
		if (!string.IsNullOrEmpty(form["Password"].text) || !string.IsNullOrEmpty(form["PasswordConfirm"].text)) {
			if (form["Password"].text != form["PasswordConfirm"].text) {
				PopupManager.Instance.showPopupNormal (TextTag.WrongPassword, PopupCharacter.bandit);
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Checks the empty fields.
	/// </summary>
	/// <returns><c>true</c>, if empty fields was checked, <c>false</c> otherwise.</returns>
	private bool checkEmptyFields () {
		// Every field is reset to the normal sprite first, so only the first empty field found is
		// marked with the error sprite and shaken.
		foreach (InputField iField in inputs) {
			iField.image.sprite = imgInputField;
		}
		foreach (InputField iField in inputs) {
			if (string.IsNullOrEmpty (iField.text))
			{
				this.vibrateInputField(iField);
				return false;	
			}			
		}
		
		return true;
	}
	
	/// <summary>
	/// Sets the error sprite and plays the same six-loop shake used for a locked badge.
	/// </summary>
	private void vibrateInputField (InputField iField) {
		iField.image.sprite = imgInputError;
		Sequence mySequence = new Sequence(new SequenceParms().Loops(6, LoopType.Yoyo));
		
		mySequence.Append(HOTween.To(iField.transform, 0.025f, new TweenParms().Prop ("localPosition", iField.transform.localPosition+ new Vector3(System.Convert.ToSingle(content.rect.width * 0.01), 0f, 0f)).Ease (EaseType.EaseOutSine)));
		mySequence.Append(HOTween.To(iField.transform, 0.05f, new TweenParms().Prop ("localPosition", iField.transform.localPosition- new Vector3(System.Convert.ToSingle(content.rect.width * 0.01), 0f, 0f)).Ease (EaseType.EaseOutSine)));
		mySequence.Play();
	}
	
	/// <summary>
	/// Asyncs the save profile.
	/// </summary>
	private void asyncSaveProfile () {
		// A fresh UserInfo carries only the avatar, the names and, if one was typed, a password;
		// other fields stay at their defaults.
		UserInfo ui = new UserInfo ();
		
		ui.AvatarID = idBadge;	
		ui.Name = string.IsNullOrEmpty(form ["Name"].text) && form ["Name"].text == "Name" ? string.Empty : form ["Name"].text;
		ui.Surname = string.IsNullOrEmpty(form ["Surname"].text) && form ["Surname"].text == "Surname" ? string.Empty : form ["Surname"].text;
		// Password is set only when typed, so an empty field does not overwrite the stored one.
		if (!string.IsNullOrEmpty (form ["Password"].text)) {
			ui.Password = form ["Password"].text;			
		}
		
		PopupManager.Instance.ShowLoading (LoadingSize.Normal, LoadingColor.White, true);
		// On success it logs the chosen badge number as an analytics design event and loads the
		// back scene; on failure it shows the exception in a popup.
		ConnectionHelper<UserHelper>.Instance.updateUserInfo (ui, () => {
			PopupManager.Instance.HideLoading();
			GameAnalytics.NewDesignEvent("Badge", (float) idBadge);
			SceneManager.LoadScene (Scenes.SceneEnumToName (NavigationManager.BackScene));
		}, (Exception e) => {
			PopupManager.Instance.showPopupNormal(e);
		});
		
	}
	
	/// <summary>
	/// IConnectionCallback members: the success and error hooks do nothing here, and the loading
	/// hooks forward to PopupManager.
	/// </summary>
	public void onConnectionSuccess (string functionName) {		
	}
	
	public void onConnectionError (string functionName, Exception e) {}
	
	public void showLoading (string functionName) {
		PopupManager.Instance.ShowLoading (LoadingSize.Normal, LoadingColor.White, true);
	}
	
	public void hideLoading (string functionName) {
		PopupManager.Instance.HideLoading ();
	}
}
