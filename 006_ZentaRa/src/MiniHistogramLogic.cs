/*
 * Lays out a bar chart of the current player's played deals and slides it sideways. printBars gets
 * the deals from RankedGame and sizes and places this container inside its parent. It clears old
 * bars through resetBars, then clones one bar prefab per played deal, fills its ScaleScript
 * through loadDataBar and spaces the bars evenly. animateToEnd then moves the container so the
 * view travels from the first bar to the last. The running tween is kept in animationHis, which
 * resetBars and stopAnimation kill, so a redraw does not compete with an older slide.
 */
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.Utilities;
using UnityEngine;
using Resources = UnityEngine.Resources;
using Holoville.HOTween;

public class MiniHistogramLogic : MonoBehaviour
{
    public const float weigthBar = 0.22f;
    private Vector3 limitR;
    public GameObject infoBar; //this is a GameObject because I need it (Tween does not return a HOTween if it is a RectTransform), but actually this is in form of RectTransform
    public GameObject errorLoading;
    public GameObject average;
    private Tweener animationHis;

	void Awake ()
	{
	}

    /// <summary>
    /// Destroy only takes effect later in the frame, so DetachChildren is what empties the
    /// hierarchy at once. Without it the old bars would still be children while printBars adds new
    /// ones. Any exception is logged with its inner exception and swallowed.
    /// </summary>
    public void resetBars()
    {
        try
        {
            int childCount = transform.childCount;
            if (childCount > 0)
            {
                foreach (Transform objBar in transform)
                {
                    Destroy(objBar.gameObject);
                }
                transform.DetachChildren();
            }

            resetCollider();
            ResultsMiniManagerRefs.averageLogic.setInitialPosition();
        }
        catch (System.Exception ex)
        {
            ZentaRa.Debug.Log(ex.ToString() + "\n" + (ex.InnerException != null ? ex.InnerException.ToString() : ""));
        }
    }

    public void printBars()
    {
        RankedGame<MiniHelper>.Instance.currentDealsPlayed(delegate (List<Deal> deals)
        {
            float yPos, parentWidth, parentHeight;

            RectTransform parentRt = (RectTransform)transform.parent.transform;
            parentHeight = parentRt.rect.height;
            parentWidth = parentRt.rect.width;
            float widthBar = parentWidth * 0.05f;
            float sepPiece = parentWidth * 0.02f;
            RectTransform thisRt = (RectTransform)this.transform;
            RectTransform infoBarT = (RectTransform)infoBar.transform;

            //delete last one if there's not completed
            if (deals.Count > 0 && !deals[deals.Count - 1].isPlayed())
            {
                deals.RemoveAt(deals.Count - 1);
            }
            //calc the collider to match the number of bars
            float widthOfCol = (deals.Count * widthBar) + ((deals.Count - 1) * sepPiece) + parentWidth - widthBar; //last element didn't count
            // xPos - widthOfCol/2 equals -parentWidth/2, so with centred pivots the container's
            // left edge meets the parent's. For 1630, xPos = -500 + 815 = 315.
            float xPos = (parentWidth / -2) + (widthOfCol / 2);

            thisRt.sizeDelta = new Vector2(widthOfCol, parentHeight);
            thisRt.localPosition = new Vector3(xPos, 0f, 0f);

            // Kills any running slide before new bars are placed, so an earlier tween cannot keep
            // moving the container that was just repositioned above.
            resetBars();
            float average = (float)RankedGame<MiniHelper>.Instance.getMpUp();
            float desiredAverage = (float)RankedGame<MiniHelper>.Instance.getMpDown();
            ResultsMiniManagerRefs.averageLogic.setSpritesCategories(average, desiredAverage);
            if (deals.Count != 0)
            {
                User user = ConnectionHelper<UserHelper>.Instance.User;

                GameObject bar = (GameObject)Resources.Load (FenroTor.Paths.prefabsFolder + "Results/LeagueStatsBar");
                int idBar = 0;
                // This is the first bar's x inside the container, chosen so it lands at the
                // parent's centre. In the example, -815 + 500 = -315, and the container at 315
                // puts it at 0. Each later bar is 70 further right.
                float xDist = (widthOfCol / -2f) + (parentWidth / 2);
                foreach (var deal in deals)
                {
                    if (deal.isPlayed())
                    {
                        idBar++;
                        bar = Instantiate(bar);
                        RectTransform barResults = (RectTransform)bar.transform;
                        barResults.sizeDelta = new Vector2(widthBar, 0);
                        bar.transform.SetParent(transform,false);
                        bar.name = "BarHistogram";

                        loadDataBar(bar.GetComponent<ScaleScript>(), deal, idBar, user, parentHeight);
                        RectTransform barResultsT = (RectTransform)bar.transform;
                        barResultsT.localPosition = new Vector3((float)xDist, (parentHeight / 2f) * -1f, 0f);
                        xDist += sepPiece + widthBar;
                        BoxCollider2D barCollider = bar.GetComponent<BoxCollider2D>();
                        barCollider.size = new Vector2(widthBar / 2, parentHeight);
                    }

                }
                // bar now holds the last placed bar, which marks the final bar; if no deal was
                // played it is still the loaded prefab, which must not be marked.
                if (idBar > 0)
                {
                    bar.GetComponent<ScaleScript>().lastBar = true;
                }
                // Same value as the starting xDist. Sliding the container there centres the last
                // bar: with 10 bars the last one sits at -315 + 9 × 70 = 315 inside the container,
                // and the container at -315 brings it to 0.
                float initXDist = (widthOfCol / -2f) + (parentWidth / 2);
                scaleCollider(idBar);
                animateToEnd(initXDist);

            }

            //set the point element to be at the same distance of the parent
            infoBarT.localPosition = new Vector3(parentRt.localPosition.x,infoBarT.localPosition.y,infoBarT.localPosition.z);

        }, delegate (System.Exception e)
        {

        });

    }

    private void resetCollider()
    {
        if(animationHis != null)
            animationHis.Kill();
    }

    private void scaleCollider(int numbars)
    {
    }
    private void loadDataBar(ScaleScript bar, Deal d, int id, User u, float maxHeight)
    {
        bar.maxHeight = maxHeight; //recalculates x scale based on device size
        bar.percent = (float)d.getMyMP().Percentage;
        bar.idDeal = d.getId();
        bar.idBar = id;
        bar.contract = d.getContract();
        bar.declarer = d.getDeclarer();
        bar.vul = Utils.isVul(d.getVulnerability(), d.getDeclarer());
        // Result minus contract value plus 6. A result of 11 on value 4 gives +1, 9 gives -1 and
        // 10 gives 0. MiniResultRow computes the same figure for its result label.
        bar.result = d.getResult() - (d.getContract().getValueContract() + 6);
        bar.score = d.getScore();
        bar.eliminated = d.getDiscarted();
    }

    /// <summary>
    /// Tweens only the x of localPosition, keeping y and z as they are at call time. It runs for 4
    /// seconds after a 1 second delay with a bouncing ease, and is stored so it can be killed
    /// later.
    /// </summary>
    private void animateToEnd(float xPos)
    {
        TweenParms tp = new TweenParms();
        tp.Prop("localPosition", new Vector3(xPos, transform.localPosition.y, transform.localPosition.z));
        tp.Ease(EaseType.EaseOutBounce);
        tp.Delay(1);
        animationHis = HOTween.To(transform, 4, tp);
    }

    public void stopAnimation()
    {
        if (this.GetComponent<Animation>() != null)
        {
            animationHis.Kill();
        }

    }



}
