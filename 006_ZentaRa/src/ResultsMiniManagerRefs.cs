/*
 * Gives static access to the mini results components. Inspector-assigned GameObjects are read once
 * in Awake, and the component found on each is copied into a static field, so other scripts reach
 * them through the class name. The statics stay null until this Awake runs, and a second instance
 * would overwrite them. Each filter object supplies both its filter logic and its SwitchResize.
 * The review bidding holder is looked up lazily by name, while the review bidding logic is not set
 * here and must be assigned by other code.
 */
using UnityEngine;

public class ResultsMiniManagerRefs : MonoBehaviour {

    public GameObject miniResultsManager;
    public static ResultsMini miniResultsLogic;


    public GameObject rankManager;
    public static ResultsMiniRank rankLogic;

    public GameObject filterRankManager;
    public static MiniFilterRank filterRankLogic;
    public static SwitchResize switchRankResizeLogic;


    public GameObject resultsManager;
    public static ResultsMiniResults resultsLogic;

    public GameObject filterResultsManager;
    public static MiniFilterResults filterResultsLogic;
    public static SwitchResize switchResultsResizeLogic;


    public GameObject wallManager;
    public static WallLogic wallLogic;

    public GameObject reviewManager;
    public static ReviewHandLogic reviewLogic;

    private static GameObject reviewBiddingHolder;
    /// <summary>
    /// Calls GameObject.Find("Bidding") only while the cached value is null. Find only returns
    /// active objects, so the lookup is retried on each access until one is found.
    /// </summary>
    public static GameObject ReviewBiddingHolder {
        get {
            if (reviewBiddingHolder == null)
                reviewBiddingHolder = GameObject.Find("Bidding");
            return reviewBiddingHolder;
        }
    }

    private static ReviewBidding reviewBiddingLogic;
    /// <summary>
    /// Not filled in Awake; it stays null until some other script assigns it.
    /// </summary>
    public static ReviewBidding ReviewBiddingLogic {
        get {
            return reviewBiddingLogic;
        }

        set {
            reviewBiddingLogic = value;
        }
    }

    public GameObject statsManager;
    public static MiniStatsLogic statsLogic;

    public GameObject statsHistogram;
    public static MiniHistogramLogic statsHistogramLogic;

    public GameObject averageHolder;
    public static MiniAverageLogic averageLogic;


    /// <summary>
    /// GetComponent yields null when the component is missing; ResultsMiniRank.ReloadFilter checks
    /// switchRankResizeLogic for null before using the rank filter statics.
    /// </summary>
    private void Awake() {
        miniResultsLogic = miniResultsManager.GetComponent<ResultsMini>();

        rankLogic = rankManager.GetComponent<ResultsMiniRank>();
        filterRankLogic = filterRankManager.GetComponent<MiniFilterRank>();
        // The same filter object provides both the filter logic and its switch resizer.
        switchRankResizeLogic = filterRankManager.GetComponent<SwitchResize>();

        resultsLogic = resultsManager.GetComponent<ResultsMiniResults>();
        filterResultsLogic = filterResultsManager.GetComponent<MiniFilterResults>();
        switchResultsResizeLogic = filterResultsManager.GetComponent<SwitchResize>();

        wallLogic = wallManager.GetComponent<WallLogic>();
        reviewLogic = reviewManager.GetComponent<ReviewHandLogic>();

        statsLogic = statsManager.GetComponent<MiniStatsLogic>();
        statsHistogramLogic = statsHistogram.GetComponent<MiniHistogramLogic>();
        averageLogic = averageHolder.GetComponent<MiniAverageLogic>();
    }

}
