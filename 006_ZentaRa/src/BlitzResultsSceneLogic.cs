/*
 * Drives a three-tab Blitz results screen, Rank, Results and Stats, laid out side by side in one
 * holder. InitLayout places the panels and records the holder offset for each tab. Start measures
 * the rank row height and opens the tab chosen by sectionId. SetSection then shows one panel,
 * slides the holder to it, recolours the tabs and has LoadSection start that tab's data load
 * through the static references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TMPro;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using System;
using DG.Tweening;

public class BlitzResultsSceneLogic : MonoBehaviour {
    public enum BlitzResultsSections
    {
        Rank,
        Results,
        Stats
    }

    private const int NUMBARS = 25;
    private const float timeChangeSection = 0.3f;

    public RectTransform sectionsHolderRt;
    /// <summary>
    /// Indexed by the enum value (Rank 0, Results 1, Stats 2). Each entry is the negative of its
    /// panel's position, so moving the holder there brings that panel on screen.
    /// </summary>
    private Vector2[] sectionsOffset;

    public RectTransform rankHolderRt;
    public RectTransform resultsHolderRt;
    public RectTransform statsHolderRt;

    public TextMeshProUGUI btnRankLabel, btnResultsLabel, btnStatsLabel;

    private BlitzResultsSections currentSection;
    private int currentDeal = -1;

    /// <summary>
    /// Chooses the tab opened at start (0 Rank, 1 Results, 2 Stats); LoadSection rewrites it with
    /// the current tab on every load.
    /// </summary>
    public int sectionId;

    public Blitz blitz;

    private List<HistoricScore> barsHistogram;

    private int totalBlitzPlayed;

	void Awake () {
        barsHistogram = null;
        blitz = null;

        InitLayout();
    }

    private IEnumerator Start()
    {
        // Waits one frame before measuring the row template.
        yield return null;

        // Row height is the template rect's height, e.g. yMin -60 and yMax 60 give 120.
        BlitzResultsManagerRefs.rankLogic.RankRowHeigth = Mathf.Abs(BlitzResultsManagerRefs.rankLogic.rankRowHeigthTemplate.rect.yMin - BlitzResultsManagerRefs.rankLogic.rankRowHeigthTemplate.rect.yMax);

        // These checks are not chained, but LoadSection writes back the same value, so at most one
        // tab opens; any other value opens none.
        if (sectionId == 0)
        {
            SetSection(BlitzResultsSections.Rank, -1);
        }

        if (sectionId == 1)
        {
            SetSection(BlitzResultsSections.Results, -1);
        }

        if (sectionId == 2)
        {
            SetSection(BlitzResultsSections.Stats, -1);
        }

        NotificationsFullScreenManager.Manager.loadNotifications(ZentaRa.Model.NotificationScene.Blitz);
    }

    private void InitLayout()
    {
        sectionsOffset = new Vector2[3];

        sectionsOffset[0] = Vector2.zero;

        // E.g. a screen 1080 px wide puts Results at x 1620 and Stats at x 3240, giving offsets
        // -1620 and -3240.
        resultsHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x * 1.5f, 0f);
        sectionsOffset[1] = -resultsHolderRt.anchoredPosition;

        statsHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x * 3f, 0f);
        sectionsOffset[2] = -statsHolderRt.anchoredPosition;
    }

    #region Events

    public void SetSectionRank()
    {
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);
        SetSection(BlitzResultsSections.Rank, 0);
    }

    public void SetSectionResults()
    {
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);
        SetSection(BlitzResultsSections.Results, -1);
    }

    public void SetSectionStats()
    {
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);
        SetSection(BlitzResultsSections.Stats, 0);
    }

    #endregion

    #region Sections Logic

    /// <summary>
    /// Changes the section to _section, hiding the one previously active. Specifies the section area to move too
    /// </summary>
    /// <param name="_section">Section.</param>
    public void SetSection(BlitzResultsSections _section, int _idDeal) {
        // Panels switch visibility at once, while the holder slides to the tab's offset with a
        // sine ease-out; the data load starts right after the slide begins.
        currentSection = _section;
        currentDeal = _idDeal;

        switch (_section)
        {
            case BlitzResultsSections.Rank:
                rankHolderRt.gameObject.SetActive(true);
                resultsHolderRt.gameObject.SetActive(false);
                statsHolderRt.gameObject.SetActive(false);

                sectionsHolderRt.DOAnchorPos(sectionsOffset[(int)currentSection], FenroTor.Values.Timing.changeSectionDuration).SetEase(Ease.OutSine);
                LoadSection(_section, -1);
                break;
            case BlitzResultsSections.Results:
                rankHolderRt.gameObject.SetActive(false);
                resultsHolderRt.gameObject.SetActive(true);
                statsHolderRt.gameObject.SetActive(false);

                sectionsHolderRt.DOAnchorPos(sectionsOffset[(int)currentSection], FenroTor.Values.Timing.changeSectionDuration).SetEase(Ease.OutSine);
                LoadSection(_section, _idDeal);
                break;
            case BlitzResultsSections.Stats:
                rankHolderRt.gameObject.SetActive(false);
                resultsHolderRt.gameObject.SetActive(false);
                statsHolderRt.gameObject.SetActive(true);

                sectionsHolderRt.DOAnchorPos(sectionsOffset[(int)currentSection], FenroTor.Values.Timing.changeSectionDuration).SetEase(Ease.OutSine);
                LoadSection(_section, -1);
                break;
        }

        BoldSection(_section);
    }

    // Load the information for the selected section
    private void LoadSection(BlitzResultsSections _section, int _idDeal) {
        currentSection = _section;
        sectionId = (int)_section;

        switch (_section)
        {
            case BlitzResultsSections.Rank:
                // The date is stored before the refresh and the load, because both read
                // selectedDate; LoadRank's today check also reads the stored value.
                BlitzResultsManagerRefs.rankLogic.SelectedDate = DateTime.UtcNow;
                BlitzResultsManagerRefs.rankLogic.RefreshDateNavigation();
                BlitzResultsManagerRefs.rankLogic.LoadRank(DateTime.UtcNow);
                break;
            case BlitzResultsSections.Results:
                BlitzResultsManagerRefs.resultsLogic.LoadResults();
                break;
            case BlitzResultsSections.Stats:
                BlitzResultsManagerRefs.statsLogic.LoadStatsAsync();
                break;
        }
    }

    /// <summary>
    /// Marks the chosen tab by label colour only; the other two labels get the unselected colour.
    /// </summary>
    private void BoldSection(BlitzResultsSections _section) {
        switch (_section)
        {
            case BlitzResultsSections.Rank:
                btnRankLabel.color = FenroTor.Values.Colors.resultsSectionSelected;
                btnResultsLabel.color = btnStatsLabel.color = FenroTor.Values.Colors.resultsSectionUnselected;
                break;
            case BlitzResultsSections.Results:
                btnResultsLabel.color = FenroTor.Values.Colors.resultsSectionSelected;
                btnRankLabel.color = btnStatsLabel.color = FenroTor.Values.Colors.resultsSectionUnselected;
                break;
            case BlitzResultsSections.Stats:
                btnStatsLabel.color = FenroTor.Values.Colors.resultsSectionSelected;
                btnRankLabel.color = btnResultsLabel.color = FenroTor.Values.Colors.resultsSectionUnselected;
                break;
        }
    }
    #endregion
}
