/*
 * Publishes the results screen's logic components as static fields, so other scripts can reach
 * them without scene references. Awake reads each component from the GameObjects assigned in the
 * inspector, and both SwitchResize references come from the filter objects. Readers such as
 * ResultsMaster wait a frame in Start, so this Awake has run before they use the fields. The
 * static fields hold the values from whichever instance woke last.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResultsMasterManagerRefs : MonoBehaviour
{
    public GameObject resultsSceneManager;
    public static ResultsMaster resultsSceneLogic;
    public GameObject rankManager;
    public static ResultsMasterRank rankLogic;
    public GameObject rankFilterManager;
    public static MasterFilterRank rankFilterLogic;
    public static SwitchResize switchRankResizeLogic;
    public GameObject resultsManager;
    public static ResultsMasterResults resultsLogic;
    public GameObject statsManager;
    public static ResultsMasterStats statsLogic;
    public GameObject statsFilterManager;
    public static MasterFilterStats statsFilterLogic;
    public static SwitchResize switchStatsResizeLogic;

    void Awake()
	{
        resultsSceneLogic = resultsSceneManager.GetComponent<ResultsMaster>();
        rankLogic = rankManager.GetComponent<ResultsMasterRank>();

        rankFilterLogic = rankFilterManager.GetComponent<MasterFilterRank>();
        switchRankResizeLogic = rankFilterManager.GetComponent<SwitchResize>();
        resultsLogic = resultsManager.GetComponent<ResultsMasterResults>();
        statsLogic = statsManager.GetComponent<ResultsMasterStats>();

        statsFilterLogic = statsFilterManager.GetComponent<MasterFilterStats>();
        switchStatsResizeLogic = statsFilterManager.GetComponent<SwitchResize>();
    }
}
