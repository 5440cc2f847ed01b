/*
 * Shows, posts, deletes and reports comments on the wall of the selected deal, in either the
 * league or the mini results scene. Every server call goes through
 * ConnectionManagerServer.addConnection under a name string: loadComments, uploadComment,
 * deleteComment or reportComment. The outcome comes back through onConnectionSuccess or
 * onConnectionError, which branch on that same name. Loading fills allComments in the delegate,
 * and only the success callback clears the list and builds one row per comment from the
 * WallResultRow prefab. A deletion keeps its target row in commentRowToDelete between the request
 * and its callback. An error message mode is remembered so that a language change can rewrite the
 * visible error text.
 */
using System;
using System.Collections.Generic;
using ZentaRa.ConnectionManager;
using FenroTor.Definitions;
using FenroTor.Localization;
using FenroTor.Scenes;
using FenroTor.Sound;
using FenroTor.Values;
using ZentaRa;
using ZentaRa.Client;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;

public class WallLogic : MonoBehaviour, ILocalization, IConnectionCallback
{
    /// <summary>
    /// Prepended to every log line from this wall.
    /// </summary>
    private const string tracePrefix = "[LEAGUE WALL] ";

    public GameObject wallRefRow;
    public RectTransform refRowDataHolderRt;

    public TextMeshProUGUI userNameRef, messageRef, abuseLabelRef, wallError;

    public InputField auxiliarIF;

    public Transform wallVerticalList;

    public BoxCollider reloadCollider, reloadRowCollider;

    /// <summary>
    /// Row prefab loaded once in Start. PrintRowComment needs Start to have run first.
    /// </summary>
    private GameObject loadedRow;
    private List<Comment> allComments;
    /// <summary>
    /// Set only inside the delete delegate, and cleared after a successful delete or when the retry
    /// popup is cancelled.
    /// </summary>
    private GameObject commentRowToDelete;

    private ErrorMessageMode errorMode;

    /// <summary>
    /// The language handler is subscribed in Awake and removed in OnDestroy, so the manager holds
    /// no reference to a destroyed wall.
    /// </summary>
    private void Awake() {
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
    }

    private void OnDestroy() {
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

	//Load prefab and hide error label
    private void Start() {
        errorMode = ErrorMessageMode.none;
        wallError.gameObject.SetActive(false);
        loadedRow = Resources.Load(FenroTor.Paths.prefabsFolder + "Results/WallResultRow") as GameObject;
        ResizeReloadCollider();
    }

    private void ResizeReloadCollider() {
        // X spans the screen height while y and z are 5% of the width. On a 1080×1920 screen both
        // colliders become 1920 × 54 × 54.
        reloadCollider.size = new Vector3(ResolutionManager.Instance.ScreenSizePx.y, 
                                          ResolutionManager.Instance.ScreenSizePx.x * 0.05f, 
                                          ResolutionManager.Instance.ScreenSizePx.x * 0.05f);

        reloadRowCollider.size = new Vector3(ResolutionManager.Instance.ScreenSizePx.y, 
                                             ResolutionManager.Instance.ScreenSizePx.x * 0.05f, 
                                             ResolutionManager.Instance.ScreenSizePx.x * 0.05f);
    }

    public void StartComment() {
        // Selecting the input only when it lacks focus avoids re-selecting a field the user is
        // already typing in.
        if (!auxiliarIF.isFocused) {
            auxiliarIF.Select();
            Debug.Log(tracePrefix + "Auxiliar inputField not focused, selecting it.");
        }
    }

    public void LoadComments() {
        wallError.gameObject.SetActive(false);

        // The mode is resolved from the active scene name before the request. -1 means neither
        // results scene, and then the delegate leaves allComments unchanged.
        int modePos = -1;

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.league])) {
            modePos = 0;
        } else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.mini])) {
            modePos = 1;
        }

        // The delegate only fetches and stores the list. Rows are rebuilt in
        // onConnectionSuccess("loadComments") so that a failed load leaves the current rows in
        // place.
        ConnectionManagerServer.Manager.addConnection("loadComments", this, delegate {
            if (modePos == 0) {
                allComments = ResultsLeagueManagerRefs.resultsLogic.GetDealSelected().getListComments();
            } else if (modePos == 1) {
                allComments = ResultsMiniManagerRefs.resultsLogic.GetDealSelected().getListComments();
            }

            // The fetched order is reversed in place before printing.
            allComments.Reverse();
            Debug.Log(tracePrefix + "Wall has " + allComments.Count + " comments.");
        });
    }

    public void ReloadComments() {
        Debug.Log(tracePrefix + "Reloading comments.");
        // The loading indicator shows at once, while clearing and reloading are both deferred by
        // half a second through Invoke by method name.
        PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.Black, false);
        Invoke("ResetRowComments",0.5f);
        Invoke("LoadComments",0.5f);
    }

	//Print all comments of a deal
    public void PrintComments() {
        // Needs allComments to have been filled by a prior successful load.
        foreach (Comment item in allComments) {
            PrintRowComment(item);
        }
    }

	//Print a comment
    private void PrintRowComment(Comment _comment) {
        GameObject row = Instantiate(loadedRow) as GameObject;
        row.transform.SetParent(wallVerticalList,false);
        // The layout is initialised before SetData fills the row with the comment.
        row.GetComponent<LeagueWallRowLogic>().InitRowLayout();

        row.GetComponent<LeagueWallRowLogic>().SetData(_comment);
    }

    public void ResetRowComments() {

        List<GameObject> rowsToRemove = new List<GameObject>();

        // Rows are gathered first and destroyed afterwards, because detaching children while
        // indexing through them would shift the remaining indices and skip rows. The child named
        // reloadRow is always kept.
        for (int i = 0; i < wallVerticalList.childCount; i++) {
            if (wallVerticalList.GetChild(i).name != "reloadRow") {
                rowsToRemove.Add(wallVerticalList.GetChild(i).gameObject);
            }
        }

        foreach (GameObject row in rowsToRemove) {
            // Detaching first removes the row from the list immediately, since Destroy only takes
            // effect at the end of the frame.
            row.transform.SetParent(null);
            Destroy(row);
        }
    }

    public void AddComment() {
        // Empty input sends nothing, and no callback fires.
        if (!String.IsNullOrEmpty(auxiliarIF.text)) {

            int modePos = -1;

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.league])) {
                modePos = 0;
            } else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.mini])) {
                modePos = 1;
            }

            // The text is read from the input when the delegate runs, and the input is cleared
            // only after a successful upload. A failed upload therefore keeps the text for a
            // retry.
            ConnectionManagerServer.Manager.addConnection("uploadComment", this, delegate {
                if (modePos == 0) {
                    ResultsLeagueManagerRefs.resultsLogic.GetDealSelected().publishComment(auxiliarIF.text);
                } else if (modePos == 1) {
                    ResultsMiniManagerRefs.resultsLogic.GetDealSelected().publishComment(auxiliarIF.text);
                }
            });
        }
    }

    public void DeleteComment(Comment _comment, GameObject _commentRow) {
        ConnectionManagerServer.Manager.addConnection("deleteComment", this, delegate {
            Debug.Log(tracePrefix + "Deleting comment [" + _comment.IdComment + "] with deal id [" + _comment.IdDeal + "]");
            // The row is stored so the success callback can remove it and the error popup can
            // retry with the same row.
            commentRowToDelete = _commentRow;
            _comment.removeComment();
        });
    }

    public void ReportComment(Comment _comment) {
        ConnectionManagerServer.Manager.addConnection("reportComment", this, delegate {
            Debug.Log(tracePrefix + "Reporting comment [" + _comment.IdComment + "] with deal id [" + _comment.IdDeal + "]");
            // The value returned by reportComment is written straight to the log.
            Debug.Log(_comment.reportComment());
        });
    }

    private void ResetAuxiliarIF() { auxiliarIF.text = string.Empty; }

    #region Callbacks
    public void onConnectionSuccess(String functionName) {
        // A successful upload clears the input and the existing rows, reloads the wall and
        // refreshes the comment count of the current scene's results logic.
        if (functionName == "uploadComment") {

            Debug.Log(tracePrefix + "Comment uploaded.");
            wallError.gameObject.SetActive(false);
            ResetAuxiliarIF();
            ResetRowComments();
            LoadComments();

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.league])) {
                ResultsLeagueManagerRefs.resultsLogic.LoadNumComments();
            } else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.mini])) {
                ResultsMiniManagerRefs.resultsLogic.LoadNumComments();
            }
            

        } else if (functionName == "deleteComment") {
            // Only the stored row is removed. allComments is not reloaded, and the count is
            // refreshed from the scene's results logic.
            Debug.Log(tracePrefix + "Comment deleted.");
            
            //Remove row
            commentRowToDelete.transform.SetParent(null);
            Destroy(commentRowToDelete);
            commentRowToDelete = null;

            PopupManager.Instance.showPopupNormal(TextTag.CommentDeleteOk, PopupCharacter.scientist);

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.league])) {
                ResultsLeagueManagerRefs.resultsLogic.LoadNumComments();
            } else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.mini])) {
                ResultsMiniManagerRefs.resultsLogic.LoadNumComments();
            }

        } else if (functionName == "reportComment") {
            Debug.Log(tracePrefix + "Comment reported.");
            PopupManager.Instance.showPopupNormal(TextTag.CommentReportOk, PopupCharacter.scientist);
        } else if (functionName == "loadComments") {
            // The clear is skipped when the list is empty. Otherwise every row except reloadRow is
            // removed before the new ones are printed.
            if (wallVerticalList.childCount != 0) {
                ResetRowComments();
            }
            
            // An empty wall shows the no-comments text in wallError and records the mode so a
            // language change can redraw it.
            if (allComments.Count == 0) {
                errorMode = ErrorMessageMode.noComments;
                wallError.text = LocalizationManager.GetText("results.League.Wall.NoComments");
                wallError.gameObject.SetActive(true);
            } else {
                wallError.gameObject.SetActive(false);
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.league])) {
                    // With comments present, the results scene's own error label is hidden as well
                    // as the wall's.
                    ResultsLeagueManagerRefs.resultsLogic.errorLabel.gameObject.SetActive(false);
                } else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.mini])) { 
                    ResultsMiniManagerRefs.resultsLogic.errorLabel.gameObject.SetActive(false);
                }
                PrintComments();
            }
        }
    }

    public void onConnectionError(String functionName, Exception e) {
        if (functionName == "uploadComment") {
            Debug.Log(tracePrefix + "Error while uploadging comment to the server.");

            PopupManager.Instance.showPopupYesNo(LocalizationManager.instance.GetTextValue("popup.Title.CommentUploadError"),
                                                 LocalizationManager.instance.GetTextValue("popup.Body.CommentUploadError"),
                                                 PopupCharacter.scientist,
                                                 delegate {
                                                     // Retrying calls AddComment again, which re-reads
                                                     // the input text and skips the request if the text
                                                     // has since been emptied.
                                                     AddComment();
                                                     PopupManager.Instance.hidePopUp();
                                                 },
                                                 delegate {
                                                     PopupManager.Instance.hidePopUp();
                                                 });

        } else if (functionName == "deleteComment") {
            Debug.Log(tracePrefix + "Error deleting the comment.");

            PopupManager.Instance.showPopupYesNo(LocalizationManager.instance.GetTextValue("popup.Title.CommentDeleteError"),
                                                 LocalizationManager.instance.GetTextValue("popup.Body.CommentDeleteError"),
                                                 PopupCharacter.scientist,
                                                 delegate {
                                                     // The retry rebuilds the request from the stored
                                                     // row's LeagueWallRowLogic.Comment, so
                                                     // commentRowToDelete must still be set here.
                                                     DeleteComment(commentRowToDelete.GetComponent<LeagueWallRowLogic>().Comment, commentRowToDelete);
                                                 },
                                                 delegate {
                                                     commentRowToDelete = null;
                                                     PopupManager.Instance.hidePopUp();
                                                 });

        } else if (functionName == "reportComment") {
            Debug.Log(tracePrefix + "Error reporting the comment.");

            // A duplicate report is recognised by the error text containing both "403" and
            // "Already exist". Any other failure shows the generic report error.
            if (e.ToString().Contains("403") && e.ToString().Contains("Already exist")) {
                PopupManager.Instance.showPopupNormal(TextTag.CommentReportExist, PopupCharacter.scientist);
            } else {
                PopupManager.Instance.showPopupNormal(TextTag.CommentReportError, PopupCharacter.scientist);
            }

        } else if (functionName == "loadComments") {
            Debug.Log(tracePrefix + "Error while loading comments from the server.");

            errorMode = ErrorMessageMode.notDataLoadTapRetry;
            // Listeners are cleared before adding the retry, so repeated load failures leave a
            // single LoadComments call on the button.
            wallError.GetComponent<Button>().onClick.RemoveAllListeners();
            wallError.GetComponent<Button>().onClick.AddListener(delegate { LoadComments(); });
            wallError.text = LocalizationManager.GetText("error.NotDataLoad") + "\n" + LocalizationManager.GetText("error.TapRetry");
            wallError.gameObject.SetActive(true);
        }
    }

    public void showLoading(string functionName) {
        PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.Black, false);
    }

    public void hideLoading(string functionName) {
        PopupManager.Instance.HideLoading();
    }
    #endregion

    #region Localization Functions
    public void LoadLanguage(){
        // Only a visible error is re-translated. The none mode leaves the text as it is.
        if (wallError.gameObject.activeSelf) {
            switch (errorMode) {
                case ErrorMessageMode.noComments:
                    wallError.text = LocalizationManager.GetText("results.League.Wall.NoComments");
                    break;
                case ErrorMessageMode.notDataLoadTapRetry:
                    wallError.text = LocalizationManager.GetText("error.NotDataLoad") + "\n" + LocalizationManager.GetText("error.TapRetry");
                    break;
                default:
                    break;
            }
        }
    }

    // El evento para el cambio de idioma
    public void OnChangeLanguage(SmartLocalization.LanguageManager languagueManager) {
        LoadLanguage();
    }

    #endregion
}
