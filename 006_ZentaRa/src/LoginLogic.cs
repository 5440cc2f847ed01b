/*
 * Drives the sign-in screen. Start restores the remember checkbox, the stored nick and, when auto
 * login is on, the stored password. Update recolours the focused field every frame and hides error
 * markers once a field gets focus. SignInButton clears old errors, then loginDataSend checks that
 * neither field is empty and calls LogIn. Success loads the Home scene; on failure it marks the
 * user or password field, or shows a popup. Error state is the active flag of each field's
 * "errorBg" child, plus the errorUserId/errorUserPass message objects, which are chosen by the
 * field's name.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

using UnityEngine.SceneManagement;

using System.Security.Cryptography;

using ZentaRa.ConnectionManager;
using ZentaRa.Client;

using FenroTor.Values;
using FenroTor.Scenes;
using FenroTor.Functions;
using FenroTor.Localization;

public class LoginLogic : MonoBehaviour
{
    private const float timeChangeSection = 0.3f;

    private const string tracePrefix = "[LOGIN] ";

    [Header("INPUT FIELDS & BETS")]
    public InputField inputUserId;
    public InputField inputUserPass;
    public GameObject errorUserId;
    public GameObject errorUserPass;
    public TextMeshProUGUI errorUserIdText;
    public TextMeshProUGUI errorUserPassText;
    /// <summary>
    /// CheckInputColor recolours these fields every frame, so each field needs a "bg" child whose
    /// children all carry an Image.
    /// </summary>
    public InputField[] sceneIFields;
    public Image imgCheckbox;

    [Header("RECTS")]
    public RectTransform content;
    public RectTransform signInRt;
    public RectTransform forgotPassRt;

    /// <summary>
    /// Set from AutoLogIn in Start and flipped by RememberPassButton. The value is passed to LogIn
    /// at sign-in.
    /// </summary>
    private bool rememberPass;

    void Awake()
    {
        ZentaRa.Debug.Log(tracePrefix + "Awake()");
    }

    // Use this for initialization
    void Start()
    {
        ZentaRa.Debug.Log(tracePrefix + "Start()");
        // Cargamos el estado de rememberPass
        rememberPass = DataStorage.appInit.AutoLogIn;

        // A remembered login also pre-fills the stored password; otherwise only the nick below is
        // restored.
        if (rememberPass)
        {
            imgCheckbox.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "General/checkboxChecked");
            inputUserPass.text = DataStorage.appInit.Password;
        }
        else
        {
            imgCheckbox.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "General/checkbox");
        }

        // Si tenemos nick, se cargar en el input text usuario
        if (!string.IsNullOrEmpty(DataStorage.appInit.Nck))
        {
            inputUserId.text = DataStorage.appInit.Nck;
        }
    }

    /// <summary>
    /// Focusing either text field hides the errors on both fields, so a marker from a failed
    /// attempt goes away as soon as the user starts correcting.
    /// </summary>
    void Update()
    {
        // Actualizar el color de los inputs, que validan lo que ves, dependiendo del estado
        CheckInputColor();

        // Compruebo si estoy seleccionando alguno de los inputField de texto
        if (inputUserId.isFocused || inputUserPass.isFocused)
        {
            // Compruebo si no esta visible el error de UserID
            if (IsErrorInputField(inputUserId)) { ActivateErrorInputField(inputUserId, false, false); }

            // Compruebo si no esta visible el error de Password
            if (IsErrorInputField(inputUserPass)) { ActivateErrorInputField(inputUserPass, false, false); }
        }
    }

    /// <summary>
    /// Unity calls OnEnable before Start, and again each time the object is re-enabled, so errors
    /// left from an earlier visit are cleared.
    /// </summary>
    void OnEnable()
    {
        // Si el error del input de ID está activo
        if (IsErrorInputField(inputUserId)) { ActivateErrorInputField(inputUserId, false, false); }

        // Si el error del input de Password está activo
        if (IsErrorInputField(inputUserPass)) { ActivateErrorInputField(inputUserPass, false, false); }
    }

    public bool getRememberPass() { return rememberPass; }
    public void setRememberPass(bool value) { rememberPass = value; }

    /// <summary>
    /// Selects the first empty field, user id first. If both fields are filled, it does nothing.
    /// </summary>
    public void GoToNextInput()
    {
        // Indicamos cuál es el siguiente elemento Selectable
        if (string.IsNullOrEmpty(inputUserId.text)) { inputUserId.Select(); return; }
        if (string.IsNullOrEmpty(inputUserPass.text)) { inputUserPass.Select(); return; }
    }

    private void CheckInputColor()
    {
        for (int i = 0; i < sceneIFields.Length; i++)
        {
            if(sceneIFields[i].isFocused)
            {
                foreach (Transform child in sceneIFields[i].transform.FindChild("bg"))
                {
                    child.GetComponent<Image>().color = Colors.IFieldSelectedColor;
                }
            }
            else
            {
                foreach (Transform child in sceneIFields[i].transform.FindChild("bg"))
                {
                    child.GetComponent<Image>().color = Color.white;
                }
            }
        }
    }

    #region Situaciones de Error de Input Field
    /// <summary>
    /// A field counts as in error exactly when its "errorBg" child is active;
    /// ActivateErrorBgInputField sets that flag.
    /// </summary>
    private bool IsErrorInputField(InputField _iField) { return _iField.transform.FindChild("errorBg").gameObject.activeSelf; }
    /// <summary>
    /// Showing an error plays the error sound, sets the message, turns the red background on and
    /// shakes the field. Hiding (_isActive false) is silent and does not shake.
    /// </summary>
    private void ActivateErrorInputField(InputField _iField, bool _isActive, bool _isEmptyError)
    {
        if (_isActive) { SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Error); }
        ActivateErrorMessage(_iField, _isActive, _isEmptyError);
        ActivateErrorBgInputField(_iField, _isActive);
        if (_isActive) { VibrateInputField(_iField); }
    }
    /// <summary>
    /// "ID" is tested before "Pass", so a name containing both is treated as the user field.
    /// _isEmptyError picks the empty-field text; otherwise the server-rejection text is used.
    /// </summary>
    private void ActivateErrorMessage(InputField _iField, bool _isActive, bool _isEmptyError)
    {
        if (_iField.name.Contains("ID"))
        {
            errorUserId.SetActive(_isActive);
            if (_isActive)
            {
                if (_isEmptyError) { LocalizationManager.SetTraslationUpper(errorUserIdText, "login.Error.EmptyUser"); }
                else { LocalizationManager.SetTraslationUpper(errorUserIdText, "login.Error.UserNotFound"); }
                // Resized after the text is set, so the bubble fits the newly translated message.
                errorUserId.GetComponentInChildren<SwitchBgResize>().UpdateSize(false);
            }
        }
        else if (_iField.name.Contains("Pass"))
        {
            errorUserPass.SetActive(_isActive);
            if (_isActive)
            {
                if (_isEmptyError) { LocalizationManager.SetTraslationUpper(errorUserPassText, "login.Error.EmptyPass"); }
                else { LocalizationManager.SetTraslationUpper(errorUserPassText, "login.Error.WrongPass"); }
                errorUserPass.GetComponentInChildren<SwitchBgResize>().UpdateSize(false);
            }
        }
    }
    private void ActivateErrorBgInputField(InputField _iField, bool _isActive)
    {
        _iField.transform.FindChild("errorBg").gameObject.SetActive(_isActive);
    }
    private void VibrateInputField(InputField _iField)
    {
        // Shakes for 0.5 s, 7.5 units along x only, 25 times. Randomness 0 keeps the motion on the
        // horizontal axis.
        _iField.transform.DOShakePosition(0.5f, new Vector3(7.5f, 0f, 0f), 25, 0f, false);
    }
    #endregion
    
    // MARK: - Botones por evento
    #region Eventos Botones
    public void ForgotPassButton()
    {
        // Reproducimos sonido de cerrado
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);

        // Boton con animación
        Animations.BtnPress(forgotPassRt, () => PopupManager.Instance.showPopupForgotPass());
    }

    /// <summary>
    /// Only flips the flag and the checkbox sprite. The choice takes effect through the
    /// rememberPass argument of the next LogIn.
    /// </summary>
    public void RememberPassButton()
    {
        rememberPass = !rememberPass;
        if(rememberPass) { imgCheckbox.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "General/checkboxChecked"); }
        else { imgCheckbox.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "General/checkbox"); }
    }

    public void SignInButton()
    {
        // Reproducimos sonido de cerrado
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);

        // Boton con animación
        Animations.BtnPress(signInRt, true, () =>
        {
            // Comprobamos si tenemos algún error de input field
            if (IsErrorInputField(inputUserId)) { ActivateErrorInputField(inputUserId, false, false); }
            // Errors are cleared before validation, so a marker left on one field does not stay
            // when the other field is now the problem.
            if (IsErrorInputField(inputUserPass)) { ActivateErrorInputField(inputUserPass, false, false); }

            loginDataSend();
        });
    }
    #endregion

    void loginDataSend()
    {
        // Solicitar datos e inicializar la animación de loading
        bool everything_ok = true;

        // The else-if flags only the first empty field. If both are empty, only the user id is
        // marked, and the password error appears on the next try.
        if (string.IsNullOrEmpty(inputUserId.text)) { ActivateErrorInputField(inputUserId, true, true); everything_ok = false; }
        else if (string.IsNullOrEmpty(inputUserPass.text)) { ActivateErrorInputField(inputUserPass, true, true); everything_ok = false; }

        if (everything_ok)
        {
            // The loading overlay is shown only once validation passes. The failure callback hides
            // it before any error is shown.
            PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);

            ConnectionHelper<UserHelper>.Instance.LogIn(inputUserId.text, inputUserPass.text, rememberPass,
            () => { SceneManager.LoadScene(Scenes.SceneData[SceneBridge.Home].Name); },
            (e) =>
            {
                PopupManager.Instance.HideLoading();

                // Only WrongPassword and UserNotFound server errors map to a field. Any other
                // exception, including non-server ones, goes to a generic popup.
                if (e is ServerException && ((ServerException)e).ExceptionType == ExceptionEnum.WrongPassword)
                {
                    ActivateErrorInputField(inputUserPass, true, false);
                }
                else if (e is ServerException && ((ServerException)e).ExceptionType == ExceptionEnum.UserNotFound)
                {
                    ActivateErrorInputField(inputUserId, true, false);
                }
                else { PopupManager.Instance.showPopupNormal(e); } // Otros errores
            });
        }
    }
}
