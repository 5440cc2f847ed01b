/*
 * Controls the master results screen. Its rank, results and stats sections sit side by side in one
 * holder, which slides to show one section at a time. Awake lays out the sections and refreshes
 * the user's info to detect a master range change. Start waits a frame, measures row heights from
 * templates, opens the section given by sectionId and loads the rank bar. SetSection switches
 * sections and asks the matching logic object, reached through ResultsMasterManagerRefs' static
 * fields, to load its data.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ZentaRa.ConnectionManager;
using ZentaRa;
using ZentaRa.UNET;
using TMPro;
using FenroTor.Values;
using FenroTor.Functions;
using FenroTor.Sound;
using FenroTor.Definitions;
using DG.Tweening;
using ZentaRa.Client;

public class ResultsMaster : MonoBehaviour
{
    public enum MasterResultsSections
    {
        Rank,
        Results,
        Stats
    }
    /// <summary>
    /// Section to open in Start, given as the enum's integer value; LoadSection updates it to the
    /// last section loaded.
    /// </summary>
    public int sectionId;

    private const float timeChangeSection = 0.3f;

    public RectTransform sectionsHolderRt;
    /// <summary>
    /// Holder positions for each section, indexed by the MasterResultsSections value, so the enum
    /// order must match the layout order.
    /// </summary>
    private Vector2[] sectionsOffset;

    public RectTransform rankHolderRt;
    public RectTransform resultsHolderRt;
    public RectTransform statsHolderRt;

    public GameObject findButtonBlock;

    public RectTransform findHolderRt;

    public MasterRankBar masterRankBar;

    public TextMeshProUGUI btnRankLabel;
    public TextMeshProUGUI btnResultsLabel;
    public TextMeshProUGUI btnStatsLabel;

    private MasterResultsSections currentSection;
    private int currentDeal = -1;
    public MasterResultsSections CurrentSection { get { return currentSection; } }

    void Awake()
	{
		InitLayout();
        UserHelper.Instance.forceUpdateUserInfo();
        UserHelper.Instance.getUserInfo(delegate (UserInfo info)
        {
            int points = UserHelper.Instance.userInfo.MasterPoints;
            MasterRange range = FenroTor.Tools.Master.MasterPointsToRange(points);
            // The range worked out from the fresh points is compared with the one stored for the
            // session. A rise shows the full-screen range notification; either way the stored
            // range is updated, so a drop changes it without notice.
            if (range != DataStorage.gameDataSession.MasterRangeActual)
            {
                if (range > DataStorage.gameDataSession.MasterRangeActual)
                {
                    NotificationsFullScreenManager.Manager.LoadMasterRangeNotification(range);
                    Camera thisCamera = GameObject.Find("canvasCamera").GetComponent<Camera>();
                    float newAux = thisCamera.depth;
                    thisCamera.depth = newAux;
                    DataStorage.gameDataSession.MasterRangeActual = range;
                }
                else DataStorage.gameDataSession.MasterRangeActual = range;
            }
        }, delegate (System.Exception e){
            ZentaRa.Debug.Log(e.ToString());
        });

        
    }

    void Update()
    {
        // The blocker over the find button is shown while disconnected and hidden while connected;
        // SetActive is called only when the state actually differs.
        if (!UnetManager.Instance.isConnected && !findButtonBlock.activeSelf)
        {
            findButtonBlock.SetActive(true);
        }
        else if(UnetManager.Instance.isConnected && findButtonBlock.activeSelf)
        {
            findButtonBlock.SetActive(false);
        }
    }

    IEnumerator Start()
    {
        // Waiting one frame lets every Awake and Start run first. By then
        // ResultsMasterManagerRefs' static references and MasterRankBar's width shares are set.
        yield return null;

        // Row height is the absolute distance between the template rect's bottom and top edges.
        ResultsMasterManagerRefs.rankLogic.RankRowHeigth = Mathf.Abs(ResultsMasterManagerRefs.rankLogic.rankRowHeigthTemplate.rect.yMin - ResultsMasterManagerRefs.rankLogic.rankRowHeigthTemplate.rect.yMax);
        ResultsMasterManagerRefs.resultsLogic.ResultRowHeigth = Mathf.Abs(ResultsMasterManagerRefs.resultsLogic.resultRowHeigthTemplate.rect.yMin - ResultsMasterManagerRefs.resultsLogic.resultRowHeigthTemplate.rect.yMax);

        // A sectionId outside 0–2 opens no section.
        if(sectionId == 0)
            this.SetSection(MasterResultsSections.Rank, -1);
        if (sectionId == 1)
            this.SetSection(MasterResultsSections.Results, -1);
        if (sectionId == 2)
            this.SetSection(MasterResultsSections.Stats, -1);

        masterRankBar.LoadData();
    }

    void InitLayout()
    {
        this.sectionsOffset = new Vector2[3];

        this.sectionsOffset[0] = Vector2.zero;

        // Results sits 1.5 screen widths to the right of the rank section, and stats 3 widths to
        // the right. Each offset is the negated position, so moving the holder there brings that
        // section to the origin. On a 1080 px wide screen, stats is at 3240 and the holder moves
        // to -3240.
        this.resultsHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x * 1.5f, 0);
        this.sectionsOffset[1] = -this.resultsHolderRt.anchoredPosition;

        this.statsHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x * 3.0f, 0);
        this.sectionsOffset[2] = -this.statsHolderRt.anchoredPosition;
    }

    /// <summary>
    /// Acción click en el boton de rank
    /// </summary>
    public void SetSectionRank()
    {
        SoundManager.Instance.PlaySound(Sound.Tap);
        this.SetSection(MasterResultsSections.Rank, 0);
    }

    /// <summary>
    /// Acción click en el boton de results
    /// </summary>
    public void SetSectionResults()
    {
        SoundManager.Instance.PlaySound(Sound.Tap);
        this.SetSection(MasterResultsSections.Results, -1);
    }

    /// <summary>
    /// Acción click en el boton de stats
    /// </summary>
    public void SetSectionStats()
    {
        SoundManager.Instance.PlaySound(Sound.Tap);
        this.SetSection(MasterResultsSections.Stats, 0);
    }

    /// <summary>
    /// Cambia de seccion
    /// </summary>
    public void SetSection(MasterResultsSections _section, int _idDeal)
    {
        // Only the chosen section's holder stays active while the sections holder tweens to its
        // offset; the section's data is then loaded and its button label highlighted.
        this.currentSection = _section;
        this.currentDeal = _idDeal;
        switch (_section)
        {
            case MasterResultsSections.Rank:
                this.rankHolderRt.gameObject.SetActive(true);
                this.resultsHolderRt.gameObject.SetActive(false);
                this.statsHolderRt.gameObject.SetActive(false);
                this.sectionsHolderRt.DOAnchorPos(this.sectionsOffset[(int)this.currentSection], Timing.changeSectionDuration).SetEase(Ease.OutSine);
                this.LoadSection(_section, -1);
                break;
            case MasterResultsSections.Results:
                this.rankHolderRt.gameObject.SetActive(false);
                this.resultsHolderRt.gameObject.SetActive(true);
                this.statsHolderRt.gameObject.SetActive(false);
                this.sectionsHolderRt.DOAnchorPos(this.sectionsOffset[(int)this.currentSection], Timing.changeSectionDuration).SetEase(Ease.OutSine);
                this.LoadSection(_section, _idDeal);
                break;
            case MasterResultsSections.Stats:
                this.rankHolderRt.gameObject.SetActive(false);
                this.resultsHolderRt.gameObject.SetActive(false);
                this.statsHolderRt.gameObject.SetActive(true);
                this.sectionsHolderRt.DOAnchorPos(this.sectionsOffset[(int)this.currentSection], Timing.changeSectionDuration).SetEase(Ease.OutSine);
                this.LoadSection(_section, -1);
                break;
        }
        this.BoldSection(_section);
    }
    /// <summary>
    /// Carga los datos de la seccion indicada.
    /// </summary>
    private void LoadSection(MasterResultsSections _section, int _idDeal)
    {
        currentSection = _section;
        sectionId = (int)_section;
        switch (_section)
        {
            case MasterResultsSections.Rank:
                ResultsMasterManagerRefs.rankLogic.LoadRank();
                break;
            case MasterResultsSections.Results:
                ResultsMasterManagerRefs.resultsLogic.LoadResults();
                break;
            case MasterResultsSections.Stats:
                ResultsMasterManagerRefs.statsLogic.LoadStats();
                break;
        }
    }

    private void BoldSection(MasterResultsSections _section)
    {
        switch (_section)
        {
            // The selected section's label gets the selected color, and the other two labels get
            // the unselected color.
            case MasterResultsSections.Rank:
                this.btnRankLabel.color = Colors.resultsSectionSelected;
                this.btnResultsLabel.color = Colors.resultsSectionUnselected;
                this.btnStatsLabel.color = Colors.resultsSectionUnselected;
                break;
            case MasterResultsSections.Results:
                this.btnRankLabel.color = Colors.resultsSectionUnselected;
                this.btnResultsLabel.color = Colors.resultsSectionSelected;
                this.btnStatsLabel.color = Colors.resultsSectionUnselected;
                break;
            case MasterResultsSections.Stats:
                this.btnRankLabel.color = Colors.resultsSectionUnselected;
                this.btnResultsLabel.color = Colors.resultsSectionUnselected;
                this.btnStatsLabel.color = Colors.resultsSectionSelected;
                break;
        }
    }

    public void GoToLobby()
    {
        SoundManager.Instance.PlaySound(Sound.Tap);
        // After the button animation, the lobby opens only when there is a live connection, with
        // the matchmaking data connection first set to UNET; otherwise the client's error popup is
        // shown.
        Animations.BtnPress(this.findHolderRt, delegate()
        {
            if(UnetManager.Instance.isConnected)
            {
                mmHelper.Instance.dataConnection = DataConnection.UNET;

                SceneManager.LoadScene(FenroTor.Scenes.Scenes.SceneData[FenroTor.Scenes.SceneBridge.MasterLobby].Name);
            }
            else
            {
                UnetManager.Instance.client.showErrorPopup();
            }
        });
    }
}
