/*
 * Awake copies the rank, results, stats and scene logic components from the assigned GameObjects
 * into static fields, so other scripts can reach them through this class. Those fields are unset
 * until this Awake has run.
 */
using UnityEngine;

public class BlitzResultsManagerRefs : MonoBehaviour {
    public GameObject resultsSceneManager;
    public static BlitzResultsSceneLogic resultsSceneLogic;

    public GameObject rankManager;
    public static BlitzRankLogic rankLogic;

    public GameObject resultsManager;
    public static BlitzResultsLogic resultsLogic;

    public GameObject statsManager;
    public static BlitzStatsLogic statsLogic;

    void Awake() {
        resultsSceneLogic = resultsSceneManager.GetComponent<BlitzResultsSceneLogic>();

        rankLogic = rankManager.GetComponent<BlitzRankLogic>();
        resultsLogic = resultsManager.GetComponent<BlitzResultsLogic>();
        statsLogic = statsManager.GetComponent<BlitzStatsLogic>();
    }
}
