using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

using ZentaRa;
using ZentaRa.Bidding;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.Play;

using DG.Tweening;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using FenroTor;
using FenroTor.Functions;
using FenroTor.Scenes;

using Debug = ZentaRa.Debug;

/// <summary>
/// Scipt that adds behaviour to the report button.
/// </summary>
public class reportBtnBehaviour : MonoBehaviour {
    public GameObject reportBtn;

    public Image reportImg;

    private static afterPress dac;

    private string emailFrom = "report@reports.example";
	private string emailsTo = "report@reports.example, report.copy@reports.example";

    private string rootpath = "/rules/";

    private void Awake() {
        this.Init();
    }

    // Initialize.
    private void Init(){
        // Shown only to logged-in testers (the test bidding systems once named here are no systems of the model).
        // Everyone else has the object deactivated in Awake.
        if ( DataStorage.IsLoggedIn && ( 
            ConnectionHelper<ZentaRa.ConnectionManager.UserHelper>.Instance.userInfo.IsTester
        ) ) {
            this.PlaceReportBtn( Scenes.SceneNameToEnum( SceneManager.GetActiveScene().name ) );
        } else {
            // Otherwise, hide the button.
            this.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Anchors are fractions of the parent rect. Scenes other than Bidding and Cardplay keep both
    /// anchors at zero.
    /// </summary>
    private void PlaceReportBtn( SceneBridge _scene ) {
        Debug.Log( "placing report button for scene " + _scene );

        RectTransform rect = reportBtn.GetComponent<RectTransform>();
        Vector2 anchorMax = Vector2.zero;
        Vector2 anchorMin = Vector2.zero;

        switch( _scene ) {
            case SceneBridge.Bidding:
                anchorMax = new Vector2( 0.3f, 0.5481f );
                anchorMin = new Vector2( 0.185f, 0.4831f );
                break;
            case SceneBridge.Cardplay:
                anchorMax = new Vector2( 0.3f, 0.393f );
                anchorMin = new Vector2( 0.185f, 0.329f );
                break;
        }

        rect.anchorMax = anchorMax;
        rect.anchorMin = anchorMin;
        // Zero offset, so the rect fills exactly the area between the anchors.
        rect.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Sets the offset from the anchors absolutely. It does not add to the current position.
    /// </summary>
    public void MoveReportBtn(float _displacementX, float _displacementY) {
        reportBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(_displacementX, _displacementY);
    }

    public void ShowReportBtn( bool _show, float _duration = 1f, bool _immediately = false ) {
        if ( _show ) {
            // Activate before fading in so the fade is visible. Hiding deactivates only once the
            // fade completes.
            reportBtn.SetActive( true );
        }

        reportImg.DOFade(_show ? 1f : 0f, _immediately ? 0f : _duration).OnComplete(() => {
            if ( !_show ) {
                reportBtn.SetActive( false );
            }
        });
    }

    public void EnableReportBtn(bool _enabled) {
        reportBtn.GetComponent<Button>().interactable = _enabled;
    }

    // Launch report popup.
    public void launchReportPopup(){
        SoundManager.Instance.PlaySound( FenroTor.Sound.Sound.Tap, -1 );

        // The popup opens from the press-animation callback, after the button animation.
        Animations.BtnPress(
            reportBtn.GetComponent<RectTransform>(),
            () => { PopupManager.Instance.showPopupErrorReport(); } );
    }

    //Once user has written the user comment, calls this function.
    public void sendEmail(string _comment) {
        Bidding bidding = null;
        Play playing = null;
        Deal deal = null;

        Debug.Log( "Reportando mano" );

        // The deal source depends on scene and mode. Practice modes read the session deal, others
        // the scene's manager. playing is set only in Cardplay and stays null in Bidding.
        if ( SceneManager.GetActiveScene().name == Scenes.SceneData[SceneBridge.Bidding].Name ) {
            // If practise or miniPractise mode,
            if( DataStorage.gameDataSession.getGameMode() == FenroTor.Definitions.gamesMode.practise || DataStorage.gameDataSession.getGameMode() == FenroTor.Definitions.gamesMode.practiseMini  ) {
				deal = DataStorage.gameDataSession.DealToPlay;
			} else {
                // Else, it's a MP mode.
				deal = BidManagerRefs.bidManager.deal;
			}
        } else if ( SceneManager.GetActiveScene().name == Scenes.SceneData[SceneBridge.Cardplay].Name ) {
            // If practise or miniPractise mode,
            if( DataStorage.gameDataSession.getGameMode() == FenroTor.Definitions.gamesMode.practise || DataStorage.gameDataSession.getGameMode() == FenroTor.Definitions.gamesMode.practiseMini  ) {
				deal = DataStorage.gameDataSession.DealToPlay;
			} else {
                // Else it's a MP mode.
                deal = PlayManagerRefs.playManager.DealPlayed;
			}

            // In any case it's a cardplay.
            playing = PlayManagerRefs.playManager.Play;
        }

        // The BidManager doesn't live in default scene (two_player), default to fake bidding.
        try {
            bidding = BidManagerRefs.bidManager.bidding;
        } catch {
            BidSystemPreferences bsPreferences = BidSystemPreferences.Instance;

            XElement DEFAULT_bidRules = null;
            XElement bidRules = null;
            XElement secondaryBidRules = null;

            // Hasta que se solucione el cambio de sistema de bidding, si venimos directamente de play y no pasamos por la escena de bidding no tendremos las reglas de puja y al visualizar las manos para ver el reporte la aplicación daría exception. 
			// Cargamos de manera local las reglas de puja en este caso.
            DEFAULT_bidRules = loadXML( BidSystemPreferences.DefaultInstance.System.ToString() + "/map.xml" );
			// Rules come from StreamingAssets: the default system, the current one, and the
			// secondary one only if configured.
			bidRules = loadXML( bsPreferences.System.ToString() + "/map.xml" );
			if( bsPreferences.HasSecondarySystem ){
                secondaryBidRules = loadXML( bsPreferences.SecondarySystem.ToString() + "/map.xml" );
			}
            // Built from the deal's hand, vulnerability and dealer, so deal must be set by this
            // point.
            bidding = new Bidding( deal.getHand(), bidRules, secondaryBidRules, DEFAULT_bidRules, deal.getVulnerability(), deal.getDealer(), bsPreferences );
        }

        // 1. Send email.
        this.sendReport( ConnectionHelper<ZentaRa.ConnectionManager.UserHelper>.Instance.User, _comment, deal, bidding, playing, null /* Attachments */ );
        // Hidden as soon as the send call returns.
        PopupManager.Instance.hidePopUp();
    }

    private void sendReport(User user, string comment, Deal d, Bidding b, Play play,  List<string> attachments = null) {
        // Specifications.
        // Send.
        string os = SystemInfo.operatingSystem;
        string model = SystemInfo.deviceModel;
        string version = DataStorage.bundleVersion;

        UserInfo userInfo = ConnectionHelper<ZentaRa.ConnectionManager.UserHelper>.Instance.userInfo;

        // Title is the tester's name, surname and local time.
        string reportTitle = userInfo.Name + " " + userInfo.Surname + " - " + DateTime.Now;

        string reportBody = ReportSender.generateBody(
           d,
            user,
            version,
            model,
            os,
            DataStorage.gameDataSession.getGameType(),
            play,
            b,
            comment
        );
        ReportHelper.SendEmail( reportTitle, reportBody, emailFrom, emailsTo, attachments );
    }

    /// <summary>
    /// Paths containing "map" get "/rules/" prepended, e.g. "X/map.xml" becomes
    /// ".../rules/X/map.xml". Other paths get "/rules" with no slash, so they must begin with one.
    /// </summary>
    private XElement loadXML( string path ) {
        string fullPath;
        if( path.Contains("map")) {
            fullPath = Application.streamingAssetsPath + rootpath + path;
        } else {
            fullPath = Application.streamingAssetsPath + "/rules" + path;
        }

        // On Android, StreamingAssets live inside the package and cannot be opened by file path,
        // so WWW reads them. The loop blocks the frame until it finishes.
        if( Application.platform == RuntimePlatform.Android ) {
            var loadDB = new WWW( fullPath );
            while ( !loadDB.isDone ) { }

            return XElement.Parse( loadDB.text );
        } else {
            return XElement.Load( fullPath );
        }
    }
}
