/*
 * Handles the account-creation panel. On each enable it clears every input, every error state and
 * the terms checkbox. Each frame it hides field errors once the user focuses any input, and tints
 * the focused field. Pressing accept validates the fields in a fixed order and stops at the first
 * problem, which it shows in a single shared error bubble beside the failing field. When every
 * check passes, a registration request is queued with ConnectionManagerServer, and this object
 * receives the result through its IConnectionCallback methods. On success the panel tells the user
 * to activate their mail and then returns MainLogic to the Home section.
 */
#region

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using FenroTor.Sound;
using FenroTor.Functions;
using FenroTor.Localization;
using FenroTor.Scenes;
using FenroTor.Values;
using ZentaRa.ConnectionManager;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

/** This class performs the functionality of the register section
 *
 *  RegisterLogic is the controller class of the register section. It represents the view to create a new account in
 *  the application. Is possible to go back to the home section using the cancel button.
 */

public class RegisterLogic : MonoBehaviour, IConnectionCallback
{
	//DEFINE/
	private const float timeChangeSection = 0.3f;
	private const string pathSprites = "Sprites/Scenes/Login/";
	private const string pathSpritesCommon = "Sprites/Common/";
	private const string tracePrefix = "[REGISTER] - ";

	public RectTransform content;

	public Text loadingText;
	public Image checkBox;

	public InputField[] inputs;
	public GameObject error;
	public TextMeshProUGUI errorText;

	public RectTransform acceptBtnRt;
	public RectTransform cancelBtnRt;


	/// <summary>
	/// Maps field keys to entries of inputs. Start builds it from indices 0 to 6, so inputs must
	/// hold at least seven fields in the order Nickname, Name, Surname, Email, EmailConfirm,
	/// Password, PasswordConfirm.
	/// </summary>
	private Dictionary<string, InputField> form;

	private Sprite imgInputFieldLeft;
	private Sprite imgInputFieldCenter;
	private Sprite imgInputFieldRight;
	private Sprite imgInputErrorLeft;
	private Sprite imgInputErrorCenter;
	private Sprite imgInputErrorRight;


	private bool isKeyboardOpen;
	/// <summary>
	/// Set only by CheckTerms and reset to false on each enable. checkAllFields requires it as its
	/// last check.
	/// </summary>
	private bool termsChecked;


	private void Start()
	{
		// Register
		form = new Dictionary<string, InputField>();

		form.Add("Nickname", inputs[0]);
		form.Add("Name", inputs[1]);
		form.Add("Surname", inputs[2]);
		form.Add("Email", inputs[3]);
		form.Add("EmailConfirm", inputs[4]);
		form.Add("Password", inputs[5]);
		form.Add("PasswordConfirm", inputs[6]);

		termsChecked = false;

		// Sprites
		imgInputFieldLeft = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "InputFields/inputLeftBg");
		imgInputFieldCenter = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "InputFields/inputCenterBg");
		imgInputFieldRight = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "InputFields/inputRightBg");
		imgInputErrorLeft = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "InputFields/inputErrorLeftBg");
		imgInputErrorCenter = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "InputFields/inputErrorCenterBg");
		imgInputErrorRight = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "InputFields/inputErrorRightBg");
	}

	private void Update()
	{
		// Make disappear the error when we are writing
		bool isAnyFocused = false;
		// The first loop only finds out whether some field has focus. Then every field in an error
		// state is cleared, not just the focused one.
		foreach (InputField i in inputs)
		{
			if (i.isFocused)
			{
				isAnyFocused = true;
				break;
			}
		}
		foreach (var i in inputs)
		{
			if (isAnyFocused && IsErrorInputField(i))
				ActivateErrorInputField(i, false, false);
		}

		CheckInputColor();
	}

	private void OnEnable()
	{
		ResetRegister();
	}


	/********** REGISTER ************/

	/* Method to reset the Register panel
     * 
     */
	private void ResetRegister()
	{
		foreach (InputField i in inputs)
		{
			if (!string.IsNullOrEmpty(i.text))
				i.text = string.Empty;

			if (IsErrorInputField(i))
				ActivateErrorInputField(i, false, false);
		}

		termsChecked = false;
		checkBox.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "General/checkbox");
	}

	public void GoToNextInput()
	{
		// Selects the first empty field in form order. For example, with Nickname and Name filled,
		// Surname gets focus. Nothing happens when all seven are filled.
		if(string.IsNullOrEmpty(form["Nickname"].text))
		{
			form["Nickname"].Select();
		}
		else if(string.IsNullOrEmpty(form["Name"].text))
		{
			form["Name"].Select();
		}
		else if(string.IsNullOrEmpty(form["Surname"].text))
		{
			form["Surname"].Select();
		}
		else if(string.IsNullOrEmpty(form["Email"].text))
		{
			form["Email"].Select();
		}
		else if(string.IsNullOrEmpty(form["EmailConfirm"].text))
		{
			form["EmailConfirm"].Select();
		}
		else if(string.IsNullOrEmpty(form["Password"].text))
		{
			form["Password"].Select();
		}
		else if(string.IsNullOrEmpty(form["PasswordConfirm"].text))
		{
			form["PasswordConfirm"].Select();
		}
	}

	/* Method to check the focused input and changing the color of the focused input field
	 * to UI colors
	 */
	private void CheckInputColor()
	{
		for (int i = 0; i < inputs.Length; i++)
		{
			if (inputs[i].isFocused)
			{
				// Each child of the field's "bgHolder" object must carry an Image. Every child is
				// tinted with the selected color while the field has focus and set back to white
				// otherwise.
				foreach (Transform c in inputs[i].transform.FindChild("bgHolder"))
				{
					c.GetComponent<Image>().color = Colors.IFieldSelectedColor;
				}
			}
			else
			{
				foreach (Transform c in inputs[i].transform.FindChild("bgHolder"))
				{
					c.GetComponent<Image>().color = Color.white;
				}
			}
		}
	}

	/* Function that check if the terms and conditions are accepted and change the
	 * status of the checkBox
	 * 
	 */
	public void CheckTerms()
	{
		// The sprite is chosen from the old state before the flag flips. An unchecked box
		// therefore gets the checked sprite, and the flag becomes true.
		if (!termsChecked)
			checkBox.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "General/checkboxChecked");
		else
			checkBox.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "General/checkbox");

		termsChecked = !termsChecked;
	}

	/* Function to do the register
	 * 
	 */
	public void DoRegisterButton()
	{
		// Validation runs before the press animation. A failed check plays the error sound and
		// animates the button with no callback.
		if (checkAllFields())
		{
			SoundManager.Instance.PlaySound(Sound.Tap);

			Animations.BtnPress(acceptBtnRt, () =>
			{
				PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White);
				// Queues asyncRegisterUser under the label "do register button", with this object
				// as the callback target.
				ConnectionManagerServer.Manager.addConnection(10, "do register button", this, asyncRegisterUser);
			});
		}
		else
		{
			SoundManager.Instance.PlaySound(Sound.Error);

			Animations.BtnPress(acceptBtnRt);
		}
	}

	public void CancelRegisterButton()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);

		Animations.BtnPress(cancelBtnRt, () => { GameObject.Find("SceneManager").GetComponent<MainLogic>().SetSection(SceneSection.Home); });
	}

	public void openUrlTermsConditions()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		Application.OpenURL("http://www.guide-host.example/general-conditions/");
	}

	public bool checkAllFields()
	{
		// The checks run in order: empty fields, email format, email match, password match, terms.
		// The method returns at the first failure, so only one error is shown at a time.
		if (!checkEmptyFields())
			return false;

		if (!IsValidEmail(form["Email"].text))
		{
			ActivateErrorInputField(form["Email"]);
			return false;
		}

		if (form["Email"].text != form["EmailConfirm"].text)
		{
			ActivateErrorInputField(form["EmailConfirm"]);
			return false;
		}

		if (form["Password"].text != form["PasswordConfirm"].text)
		{
			ActivateErrorInputField(form["PasswordConfirm"]);
			return false;
		}

		if (!termsChecked)
		{
			PopupManager.Instance.showPopupNormal(TextTag.AcceptTerms, PopupCharacter.bandit);
			return false;
		}

		return true;
	}

	private bool checkEmptyFields()
	{
		foreach (InputField i in inputs)
		{
			// Fields are scanned in array order. Only the first empty one is flagged, with the
			// empty-field message.
			if (string.IsNullOrEmpty(i.text))
			{
				ActivateErrorInputField(i, true, true);
				return false;
			}
		}
		return true;
	}

	/* Function to check if the email match with the syntaxis of email format
     * @strIn: String with the content of the email to check */

	private bool IsValidEmail(string strIn)
	{
		return Regex.IsMatch(strIn, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
	}

	private bool IsErrorInputField(InputField _iField)
	{
		// A field counts as in error while its "errorBg" child is active, so each field must have
		// a child with that name.
		return _iField.transform.FindChild("errorBg").gameObject.activeSelf;
	}

	private void ActivateErrorInputField(InputField _iField, bool _isActive = true, bool _isEmptyError = false)
	{
		ActivateErrorMessage(_iField, _isActive, _isEmptyError);
		ActivateErrorBgInputField(_iField, _isActive);

		if (_isActive)
			VibrateInputField(_iField);
	}

	private void ActivateErrorMessage(InputField _iField, bool _isActive, bool _isEmptyError)
	{
		if (_isEmptyError)
		{
			// The message is chosen by the field's GameObject name, not by its form key, so the
			// input objects must carry these exact names. Both email fields share one empty-field
			// message, and so do both password fields.
			switch (_iField.name)
			{
				case "Nickname":
					LocalizationManager.SetTraslationUpper(errorText, "login.Error.EmptyUser");
					break;
				case "Name":
					LocalizationManager.SetTraslationUpper(errorText, "register.Error.EmptyName");
					break;
				case "Surname":
					LocalizationManager.SetTraslationUpper(errorText, "register.Error.EmptySurname");
					break;
				case "Email":
					LocalizationManager.SetTraslationUpper(errorText, "register.Error.EmptyMail");
					break;
				case "EmailConfirm":
					LocalizationManager.SetTraslationUpper(errorText, "register.Error.EmptyMail");
					break;
				case "Password":
					LocalizationManager.SetTraslationUpper(errorText, "login.Error.EmptyPass");
					break;
				case "PasswordConfirm":
					LocalizationManager.SetTraslationUpper(errorText, "login.Error.EmptyPass");
					break;
			}
		}
		else
		{
			// Only Email, EmailConfirm and PasswordConfirm have format messages here. For any
			// other name the text stays as it was. Update and ResetRegister also pass through this
			// branch when they hide errors.
			switch (_iField.name)
			{
				case "Email":
					LocalizationManager.SetTraslationUpper(errorText, "register.Error.InvalidMail");
					break;
				case "EmailConfirm":
					LocalizationManager.SetTraslationUpper(errorText, "register.Error.MailMismatch");
					break;
				case "PasswordConfirm":
					LocalizationManager.SetTraslationUpper(errorText, "register.Error.PassMismatch");
					break;
			}
		}

		error.SetActive(_isActive);
		// The bubble keeps its own x and z and moves to the field's y, so it lines up with the
		// failing row.
		error.transform.position = new Vector3(error.transform.position.x, _iField.transform.position.y, error.transform.position.z);
		if (_isActive)
			error.GetComponentInChildren<SwitchBgResize>().UpdateSize();
	}

	private void ActivateErrorBgInputField(InputField _iField, bool _isActive)
	{
		_iField.transform.FindChild("errorBg").gameObject.SetActive(_isActive);
	}

	private void VibrateInputField(InputField _iField)
	{
		// Shakes horizontally only, by 7.5 units for 0.5 s, with 25 vibrations and zero
		// randomness.
		_iField.transform.DOShakePosition(0.5f, new Vector3(7.5f, 0.0f, 0.0f), 25, 0.0f, false);
	}

	private void asyncRegisterUser()
	{
		// Reads the field texts when the queued call runs, not when the button was pressed. The
		// order passed is email, password, nickname, name, surname.
		ZentaRa.Client.User.createUser(form["Email"].text, form["Password"].text, form["Nickname"].text, form["Name"].text, form["Surname"].text);
	}

	/**********/
	/* Callbacks RegEp */
	public void onConnectionSuccess(string functionName)
	{
		// Once the user confirms the popup, it is hidden and MainLogic, found on the
		// "SceneManager" object, brings the scene back to Home.
		PopupManager.Instance.showPopupNormal(TextTag.activatemail, PopupCharacter.bandit, () =>
		{
			PopupManager.Instance.hidePopUp();
			GameObject.Find("SceneManager").GetComponent<MainLogic>().SetSection(SceneSection.Home);
		});
		// Go back
	}

	public void onConnectionError(string functionName, Exception e)
	{
		// Shows the exception from the failed registration in the standard popup. The form keeps
		// its contents.
		PopupManager.Instance.showPopupNormal(e);
	}

	public void showLoading(string functionName)
	{
		PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White);
	}

	public void hideLoading(string functionName)
	{
		PopupManager.Instance.HideLoading();
	}
}
