/*
 * Builds the results histogram: one bar per played deal, laid out in a row inside a container
 * sized horizontally from its parent panel, followed by a tween that scrolls the container.
 * printBars sizes and centres the container, clears the previous bars with resetBars and sets the
 * average marker's categories. It then instantiates and fills each bar prefab through loadDataBar
 * before starting the scroll animation. The running tween is held in animationHis so that a later
 * reset can kill it before a new one starts.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;
using ZentaRa.Client;
using ZentaRa.Utilities;
using ZentaRa.ConnectionManager;

public class HistogramLogic : MonoBehaviour
{
    public const float weigthBar = 0.22f;

	private Vector3 initBar;
    private Vector3 limitR;

    public GameObject infoBar;
	public GameObject errorLoading;
    public GameObject average;

    private Tweener animationHis;

    void Awake()
    {

    }

    public void resetBars()
    {
        // Unity's Destroy only takes effect at the end of the frame, so DetachChildren is what
        // makes childCount and later layout stop seeing the old bars straight away.
        try
        {
            if (transform.childCount > 0)
            {
                foreach (Transform child in transform)
                {
                    Destroy(child.gameObject);
                }
                transform.DetachChildren();
            }
            resetCollider();
            initBar = new Vector3(-0.1f, -0.295f, -0.5f);
            ResultsLeagueManagerRefs.averageLogic.setInitialPosition();
        }
        catch (System.Exception e)
        {
            ZentaRa.Debug.Log(e.ToString() + "\n" + e.InnerException?.ToString());
        }
    }

    public void printBars(List<Deal> deals)
    {
        // Los tamanos deben ser recalculados en cara reseteo de la grafica
        RectTransform ourBasePanelRT = (RectTransform)transform.parent.transform;
        float maxHeight = ourBasePanelRT.rect.height;
        float basePanelWidth = ourBasePanelRT.rect.width;

        // barWidth calculation
        float percentageWidth = 100 / 20;
        // Bars are 5% of the panel width and gaps are 2% (5 × 0.4). With a 1000-wide panel, bars
        // are 50 wide and gaps 20.
        float barWidth = basePanelWidth * percentageWidth / 100;

        // spaceWidth calculation
        float percentageSpace = (100 / 20) * 0.4f;
        float spaceWidth = basePanelWidth * percentageSpace / 100;

        // Sets the bar containing the histogram and the average dot size
        RectTransform histogramRT = (RectTransform)transform;

        // Accounting for last removed deal

        if (deals.Count > 0 && !deals[deals.Count - 1].isPlayed())
        {
            // This removes the trailing unplayed deal from the caller's own list, not from a copy.
            deals.RemoveAt(deals.Count - 1);
        }

        // The extra padding of one panel width minus one bar lets the first and the last bar each
        // reach the panel centre. Example: 10 deals on a 1000-wide panel give 500 + 180 + 1000 −
        // 50 = 1630.
        float totalWidth = (deals.Count * barWidth) + ((deals.Count - 1) * spaceWidth) + basePanelWidth - barWidth;

        // Starts the container at half its width minus half the panel, 315 in the example, which
        // with centre pivots puts the first bar at the panel centre. xInitial later is the
        // negative of this value and brings the last bar there (−315 + 9 × 70 = 315 inside a
        // container at −315).
        float xPartial = ((basePanelWidth / 2) * -1) + (totalWidth / 2);

        histogramRT.sizeDelta = new Vector2(totalWidth, maxHeight);
        histogramRT.localPosition = new Vector3(xPartial, 0, 0);

        // resetBars runs after sizing, so the stale bars are cleared and the old tween is killed
        // before the new bars are placed.
        resetBars();

        ResultsLeagueManagerRefs.averageLogic.setSpritesCategories((float)LeagueHelper.Instance.getMpUp(), (float)LeagueHelper.Instance.getMpDown());

        if (deals.Count != 0)
        {
            User user = ConnectionHelper<UserHelper>.Instance.User;

            GameObject barPrefab = (GameObject)Resources.Load(FenroTor.Paths.prefabsFolder + "Results/LeagueStatsBar");

            int idBar = 0;
            // Asume that the pivot of the bar prefab is in the midle
            float xPos = ((totalWidth / 2) * -1) + (basePanelWidth / 2);
            foreach (Deal d in deals)
            {
                if (d.isPlayed())
                {
                    // idBar counts played deals only, starting at 1. Unplayed deals in the middle
                    // still take width in totalWidth but get no bar.
                    idBar++;
                    // barPrefab is reassigned to each new instance, so each later iteration clones
                    // the previous bar.
                    barPrefab = Instantiate(barPrefab);
                    RectTransform barRT = (RectTransform)barPrefab.transform;
                    barRT.sizeDelta = new Vector2(barWidth, 0);
                    // force first level parent to be ourBasePanelRT
                    barPrefab.transform.SetParent(transform, false);
                    barPrefab.name = "BarHistogram";
                    loadDataBar(barPrefab.GetComponent<ScaleScript>(), d, idBar, user, maxHeight);

                    RectTransform newBarRT = (RectTransform)barPrefab.transform;
                    // Bars sit at the bottom of the panel (minus half its height), and each step
                    // advances by one bar plus one gap.
                    newBarRT.localPosition = new Vector3(xPos, (maxHeight / 2) * -1, 0);
                    xPos += (spaceWidth + barWidth);

                    BoxCollider2D collider = barPrefab.GetComponent<BoxCollider2D>();

                    // The collider covers half the bar's width and the full panel height.
                    collider.size = new Vector2(barWidth / 2, maxHeight);
                }
            }
            // After the loop barPrefab is the last instance, which marks the final bar; if no deal
            // was played it is still the loaded resource, which must not be marked.
            if (idBar > 0)
            {
                barPrefab.GetComponent<ScaleScript>().lastBar = true;
            }
            float xInitial = ((totalWidth / 2) * -1) + (basePanelWidth / 2);

            scaleCollider(idBar);
            animateToEnd(xInitial);
        }
        RectTransform infoBarRT = (RectTransform)infoBar.transform;

        // Aligns the info bar horizontally with the parent panel while keeping its own y and z.
        infoBarRT.localPosition = new Vector3(ourBasePanelRT.localPosition.x, infoBarRT.localPosition.y, infoBarRT.localPosition.z);
    }

    private void resetCollider()
    {
        if (animationHis != null)
        {   
            animationHis.Kill();
        }
    }

    private void scaleCollider(int numbars)
    {
    }

    private void loadDataBar(ScaleScript bar, Deal d, int id, User user, float maxHeight)
    {
        bar.maxHeight = maxHeight;
        bar.percent = (float)d.getMyMP().Percentage;
        bar.idDeal = d.getId();
        bar.idBar = id;
        bar.contract = d.getContract();
        bar.declarer = d.getDeclarer();
        bar.vul = Utils.isVul(d.getVulnerability(), d.getDeclarer());
        // Tricks over or under the contract, found by subtracting the level plus six: level 4 with
        // a result of 11 gives +1, and with 9 gives −1.
        bar.result = d.getResult() - (d.getContract().getValueContract() + 6);
        bar.score = d.getScore();
        bar.eliminated = d.getDiscarted();
    }

    private void animateToEnd(float xPos)
    {
        TweenParms parmsEdge = new TweenParms();
        TweenParms parmsEngine = new TweenParms();

        // Tweens the container's localPosition to xPos over 4 seconds, after a 1-second delay,
        // with a bouncing ease; y and z stay as they are.
        parmsEngine.Prop("localPosition", new Vector3(xPos, transform.localPosition.y, transform.localPosition.z));
        parmsEngine.Ease(EaseType.EaseOutBounce);
        parmsEngine.Delay(1);
        
        animationHis = HOTween.To(transform, 4f, parmsEngine);
    }

    public void stopAnimation()
    {
        if (GetComponent<Animation>() != null)
        {
            animationHis.Kill();
        }
    }
}
