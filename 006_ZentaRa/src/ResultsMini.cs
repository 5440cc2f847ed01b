/*
 * Runs a three-tab results screen with rank, results and stats sections, where only one holder is
 * active at a time and a shared parent is slid so the chosen holder lands at the origin. Awake
 * picks Rank as the default and lays the holders out at multiples of the screen width. Start waits
 * one frame, passes row heights to the rank and results logic, then opens the tab chosen by
 * sectionId. SetSection switches the holders, starts the slide, asks that tab's logic (reached
 * through the ResultsMiniManagerRefs statics) to load, and recolours the tab labels.
 */
using DG.Tweening;
using GameUtils;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ResultsMini : MonoBehaviour {

    public enum MiniResultsSections {
        Rank = 0,
        Results = 1,
        Stats = 2
    }

    // Sections
    public RectTransform sectionsHolderRt;
    /// <summary>
    /// Indexed by the enum's int value. Each entry is the negative of that holder's anchored
    /// position, so moving sectionsHolderRt there brings the holder to the origin; with a 1080 px
    /// screen the results holder sits at x = 1620 and its offset is -1620.
    /// </summary>
    private Vector2[] sectionsOffset;
    public RectTransform rankHolderRt;
    public RectTransform resultsHolderRt;
    public RectTransform statsHolderRt;
    public Button btnRank, btnResults, btnStats;
    public TMPro.TextMeshProUGUI btnRankLabel, btnResultsLabel, btnStatsLabel;

    private MiniResultsSections currentSection;
    /// <summary>
    /// Read by Start to choose the opening tab, and overwritten by LoadSection with the index of
    /// every tab it loads.
    /// </summary>
    public int sectionId;

    //Results
    private int currentDeal = -1;

    #region Properties
    public MiniResultsSections CurrentSection {
        get {
            return currentSection;
        }
    }
    #endregion

    private void Awake() {
        currentSection = MiniResultsSections.Rank;
        InitLayout();
    }

    // Use this for initialization
    private IEnumerator Start() {
        // Resumes on the next frame, after the Awake calls (including the one that fills the
        // ResultsMiniManagerRefs statics) and the first Start calls have run.
        yield return null;
        //We need to pass this row height to the scrolls
        ResultsMiniManagerRefs.rankLogic.RankRowHeigth = Mathf.Abs(ResultsMiniManagerRefs.rankLogic.rankRowHeigthTemplate.rect.yMin - ResultsMiniManagerRefs.rankLogic.rankRowHeigthTemplate.rect.yMax);
        ResultsMiniManagerRefs.resultsLogic.RankRowHeigth = Mathf.Abs(ResultsMiniManagerRefs.resultsLogic.rankRowHeigthTemplate.rect.yMin - ResultsMiniManagerRefs.resultsLogic.rankRowHeigthTemplate.rect.yMax);

        // These checks are separate ifs; a sectionId outside 0–2 opens no tab, but the review
        // panel below is still set up.
        if (sectionId == 0) {
            SetSection(MiniResultsSections.Rank, -1);
        }
        if (sectionId == 1) {
            // In replayMini mode the results tab opens on the session's current deal number
            // instead of the latest deal.
            if (DataStorage.gameDataSession.getGameMode() == FenroTor.Definitions.gamesMode.replayMini) {
                SetSection(MiniResultsSections.Results, DataStorage.gameDataSession.DealNum);
            } else {
                SetSection(MiniResultsSections.Results, -1);
            }
        }
        if (sectionId == 2) {
            SetSection(MiniResultsSections.Stats, -1);
        }

        // The review panel is initialised and then both deactivated and hidden after the opening
        // tab is chosen.
        ResultsMiniManagerRefs.reviewLogic.InitLayout();
        ResultsMiniManagerRefs.reviewLogic.ActivateReview(false);
        ResultsMiniManagerRefs.reviewLogic.ShowReview(false);
    }

    /// <summary>
    /// Inits the layout
    /// </summary>
    private void InitLayout() {
        // Offsets are computed once from the screen width at Awake. The rank holder is not moved,
        // so its zero offset relies on it already sitting at the origin.
        sectionsOffset = new Vector2[3];

        sectionsOffset[0] = Vector2.zero;

        // Results is placed 1.5 screen widths to the right and stats 3 widths, so the tabs lie
        // side by side in the holder.
        resultsHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x * 1.5f, 0);
        sectionsOffset[1] = -resultsHolderRt.anchoredPosition;

        statsHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x * 3, 0);
        sectionsOffset[2] = -statsHolderRt.anchoredPosition;
    }


    /// <summary>
    /// Rank and Stats handlers pass 0 as the deal, which is only stored in currentDeal, since those
    /// tabs load with -1.
    /// </summary>
    public void SetSectionRank() {
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);
        // Must run before SetSection changes currentSection, because DeactivateWall tests whether
        // Results is the tab being left.
        DeactivateWall();
        SetSection(MiniResultsSections.Rank, 0);
    }

    public void SetSectionResults() {
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);
        SetSection(MiniResultsSections.Results, -1);
    }

    public void SetSectionStats() {
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);
        DeactivateWall();
        SetSection(MiniResultsSections.Stats, 0);
    }
    /// <summary>
    /// When leaving the Results tab while its filter is Wall, switches that filter back to Name.
    /// </summary>
    private void DeactivateWall() {
        if (currentSection == MiniResultsSections.Results && ResultsMiniManagerRefs.resultsLogic.Filter == ResultsFilter.Wall)
            ResultsMiniManagerRefs.resultsLogic.ChangeFilter(ResultsFilter.Name);
    }

    /// <summary>
    /// Stores the tab and deal first, so ResetSection and the CurrentSection property reflect this
    /// call even before loading finishes.
    /// </summary>
    public void SetSection(MiniResultsSections _section, int _idDeal) {
        currentSection = _section;
        currentDeal = _idDeal;
        switch (_section) {
            case MiniResultsSections.Rank:
                rankHolderRt.gameObject.SetActive(true);
                resultsHolderRt.gameObject.SetActive(false);
                statsHolderRt.gameObject.SetActive(false);
                // Each call starts a fresh DOTween move of the shared parent to the tab's offset,
                // eased with OutSine.
                sectionsHolderRt.DOAnchorPos(sectionsOffset[(int)currentSection], FenroTor.Values.Timing.changeSectionDuration).SetEase(Ease.OutSine);
                LoadSection(_section, -1);
                break;
            case MiniResultsSections.Results:
                rankHolderRt.gameObject.SetActive(false);
                resultsHolderRt.gameObject.SetActive(true);
                statsHolderRt.gameObject.SetActive(false);
                sectionsHolderRt.DOAnchorPos(sectionsOffset[(int)currentSection], FenroTor.Values.Timing.changeSectionDuration).SetEase(Ease.OutSine);
                LoadSection(_section, _idDeal);
                break;
            case MiniResultsSections.Stats:
                rankHolderRt.gameObject.SetActive(false);
                resultsHolderRt.gameObject.SetActive(false);
                statsHolderRt.gameObject.SetActive(true);
                sectionsHolderRt.DOAnchorPos(sectionsOffset[(int)currentSection], FenroTor.Values.Timing.changeSectionDuration).SetEase(Ease.OutSine);
                LoadSection(_section, -1);
                break;
        }

        // Label colours are updated after the load request has been sent.
        BoldSection(_section);
    }


    /// <summary>
    /// Sends the request to the server depending on the section 
    /// </summary>
    /// <param name="_section"></param>
    /// <param name="_idDeal"></param>
    private void LoadSection(MiniResultsSections _section, int _idDeal) {
        // Repeats the assignment from SetSection and also keeps sectionId in step, so a later
        // Start or ResetSection sees the last loaded tab.
        currentSection = _section;
        sectionId = (int)_section;

        switch (_section) {
            case MiniResultsSections.Rank:
                ResultsMiniManagerRefs.rankLogic.LoadRank();
                break;
            case MiniResultsSections.Results:
                if (_idDeal == -1) //If -1 we load the last done deal
                    ResultsMiniManagerRefs.resultsLogic.ReloadToLastDeal();
                else
                    ResultsMiniManagerRefs.resultsLogic.ChangeDeal(_idDeal);
                break;
            case MiniResultsSections.Stats:
                ResultsMiniManagerRefs.statsLogic.loadStats();
                break;
        }
    }

    /// <summary>
    /// Resets the current section
    /// </summary>
    public void ResetSection() {
        // Replays SetSection with the stored tab and deal; for Results with currentDeal -1 this
        // reloads the last done deal, and the slide tween runs again.
        this.SetSection(currentSection, this.currentDeal);
    }


    /// <summary>
    /// Marks the active tab by label colour only: the selected tab gets the selected colour, the
    /// other two get the unselected one.
    /// </summary>
    private void BoldSection(MiniResultsSections _section) {
        switch (_section) {
            case MiniResultsSections.Rank:
                btnRankLabel.color = FenroTor.Values.Colors.resultsSectionSelected;
                btnResultsLabel.color = FenroTor.Values.Colors.resultsSectionUnselected;
                btnStatsLabel.color = FenroTor.Values.Colors.resultsSectionUnselected;
                break;

            case MiniResultsSections.Results:
                btnRankLabel.color = FenroTor.Values.Colors.resultsSectionUnselected;
                btnResultsLabel.color = FenroTor.Values.Colors.resultsSectionSelected;
                btnStatsLabel.color = FenroTor.Values.Colors.resultsSectionUnselected;
                break;

            case MiniResultsSections.Stats:
                btnRankLabel.color = FenroTor.Values.Colors.resultsSectionUnselected;
                btnResultsLabel.color = FenroTor.Values.Colors.resultsSectionUnselected;
                btnStatsLabel.color = FenroTor.Values.Colors.resultsSectionSelected;
                break;

        }

    }

}
