/*
 * Shows the current league's average percentage as a marker that slides up the histogram, while
 * its label counts up and the upper and lower league icons are highlighted. Awake caches the
 * histogram's parent RectTransform, and all position and percentage math uses it. Start and reset
 * fetch the average asynchronously and put the marker back at 0%. setSpritesCategories places the
 * icons and stores the thresholds that the colouring later reads. startAnimate tweens the marker
 * to the average with HOTween: countBar runs on every update and setRealAVG runs at the end.
 */
using UnityEngine;
using Holoville.HOTween;
using UnityEngine.UI;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using GameUtils;

public class AverageLogic : MonoBehaviour {

    private const float top = 2.11f;
    private const float bottom = -0.16f;

    public GameObject averageText;

    public Image topCategory;
    public Image botCategory;
    public GameObject label0;
    public GameObject label100;
    /// <summary>
    /// Cached in Start after the first setInitialPosition call, so that call skips writing the text
    /// while this is still null.
    /// </summary>
    TMPro.TextMeshProUGUI avgPercText;

    /// <summary>
    /// Cached in Awake. Its bottom edge counts as 0% and its top edge as 100%, measured from its
    /// vertical centre and height.
    /// </summary>
    RectTransform histContainer;

    /// <summary>
    /// Porcentaje medio de la categoria actual
    /// </summary>
    private float average;

    /// <summary>
    /// Seconds a full 0 to 100 run takes. startAnimate scales it by the average, so an average of
    /// 50 animates for 1 second.
    /// </summary>
    public const float TIMEANIMATION = 2f;

    private LeagueType actualCategory;
    private Color alphaLeague;
    private Color noAlphaLeague;

    private float percentageTop;
    private float percentageBot;

    void Awake()
    {
        histContainer = ResultsLeagueManagerRefs.statsHistogramLogic.transform.parent.GetComponent<RectTransform>();
    }
    void OnEnable()
    {
        Color alphaLeague = FenroTor.Values.Colors.appColors[DataStorage.gameSettings.AppColor];
        alphaLeague.a = 0.5f;
        topCategory.color = alphaLeague;
        botCategory.color = alphaLeague;
    }

    void Start()
    {
        setInitialPosition();
        avgPercText = averageText.GetComponent<TMPro.TextMeshProUGUI>();

        //Hay que hacer la llamada a la API para obtener el rank medio de la categoria
        RankedGame<LeagueHelper>.Instance.getUserRankAsync(_leagueR =>
        {
            // The league is read when the rank arrives. If AvgPercentage can't be read, the
            // exception is logged and average stays 0, and the empty error handler ignores a
            // failed request.
            actualCategory = ConnectionHelper<UserHelper>.Instance.userInfo.LeagueTypeEnum;
            average = 0;
            try
            {
                average = (float)_leagueR.AvgPercentage;
            }
            catch
            {
                ZentaRa.Debug.Log("Error cogiendo el average");
            }

            setInitialPosition();
            avgPercText.text = "0%";
        }, e => { });

    }



    public void setInitialPosition()
    {
        label0.SetActive(false);
        RectTransform rtTmp = (RectTransform)transform;
        // Puts the marker on the container's bottom edge, which is the centre y minus half the
        // height. For example, centre 0 and height 400 give -200, which is 0%.
        transform.localPosition = new Vector3(transform.localPosition.x, histContainer.localPosition.y - (histContainer.rect.height / 2f), transform.localPosition.z);

        if (avgPercText != null)
        {
            avgPercText.text = "0%";
        }

    }

    public void setSpritesCategories(float percentageTop, float percentageBot)
    {
        this.percentageTop = percentageTop;
        this.percentageBot = percentageBot;

        // League C shows only the upper icon, with the next league's sprite. BB shows only the
        // lower icon, with the previous league's sprite, and any other league shows both. The
        // sprite path ends with the name of the enum value one step away.
        if (actualCategory == LeagueType.C)
        {

            botCategory.gameObject.SetActive(false);
            topCategory.transform.Find("icon").GetComponent<Image>().SetSprite("Sprites/1Dp/General/leagueIcon" + (LeagueType)((int)actualCategory + 1));
            topCategory.transform.localPosition = new Vector3(topCategory.transform.localPosition.x, positionForTopCategory(percentageTop), 0);
        }
        else if (actualCategory == LeagueType.BB)
        {
            topCategory.gameObject.SetActive(false);
            botCategory.transform.Find("icon").GetComponent<Image>().SetSprite("Sprites/1Dp/General/leagueIcon" + (LeagueType)((int)actualCategory - 1));
            botCategory.transform.localPosition = new Vector3(botCategory.transform.localPosition.x, positionForBotCategory(percentageBot), 0);
        }
        else
        {
            topCategory.transform.Find("icon").GetComponent<Image>().SetSprite("Sprites/1Dp/General/leagueIcon" + (LeagueType)((int)actualCategory + 1));
            topCategory.transform.localPosition = new Vector3(topCategory.transform.localPosition.x, positionForTopCategory(percentageTop), 0);

            botCategory.transform.Find("icon").GetComponent<Image>().SetSprite("Sprites/1Dp/General/leagueIcon" + (LeagueType)((int)actualCategory - 1));
            botCategory.transform.localPosition = new Vector3(botCategory.transform.localPosition.x, positionForBotCategory(percentageBot), 0);
        }

        // A lower threshold of 0 or -1 hides the lower icon, and an upper threshold of 100 or -1
        // hides the upper one. This method only deactivates icons and never turns them back on.
        if (this.percentageBot == 0 || this.percentageBot == -1)
        {
            botCategory.gameObject.SetActive(false);
        }
        if (this.percentageTop == 100 || this.percentageTop == -1)
        {
            topCategory.gameObject.SetActive(false);
        }
    }

    private void setColorCategory(float average)
    {
        // At or above the upper threshold the upper icon becomes opaque and the lower one half
        // transparent, for example with an upper threshold of 60 and a value of 72. Below it the
        // roles swap.
        if (average >= percentageTop)
        {
            setAlphaCategory(topCategory, false);
            setAlphaCategory(botCategory, true);
        }
        else
        {
            setAlphaCategory(topCategory, true);
            setAlphaCategory(botCategory, false);
        }
    }

    private void setAlphaCategory(Image image, bool semiTransparent)
    {
        Color color = FenroTor.Values.Colors.appColors[DataStorage.gameSettings.AppColor];

        if (semiTransparent)
        {
            color.a = 0.5f;
        }
        else
        {
            color.a = 1f;
        }

        image.color = color;
    }

    private int calculatePercentByPos()
    {
        // Inverts positionForPercentage and rounds up. With height 400, a marker 101 units above
        // the bottom edge gives 25.25, shown as 26.
        return Mathf.CeilToInt((histContainer.localPosition.y - (histContainer.rect.height / 2f) - transform.localPosition.y) * -100 / histContainer.rect.height);
    }

    private float positionForBotCategory(float percentage)
    {
        // Subtracts half the icon height so the lower icon sits below its percentage line, while
        // positionForTopCategory adds it so the upper icon sits above.
        return positionForPercentage(percentage) - botCategory.rectTransform.rect.height / 2f;
    }

    private float positionForTopCategory(float percentage)
    {
        return positionForPercentage(percentage) + topCategory.rectTransform.rect.height / 2f;
    }
    private float positionForPercentage(float percentage)
    {
        // Bottom edge plus the percentage's share of the height. Centre 0, height 400 and 25% give
        // -200 + 100 = -100.
        return histContainer.localPosition.y - histContainer.rect.height / 2f + (histContainer.rect.height * percentage / 100);
    }

    private void countBar()
    {
        int percInt = calculatePercentByPos();
        avgPercText.text = string.Format("{0:0}%", percInt);

        // The 0 label hides under 10% and shows above it, and is left unchanged at exactly 10. The
        // 100 label hides past 90% and is not shown again here.
        if (percInt < 10)
        {
            label0.SetActive(false);
        }
        else if (percInt > 10)
        {
            label0.SetActive(true);
        }
        if (percInt > 90)
        {
            label100.SetActive(false);

        }
        setColorCategory(percInt);
    }
    private void setAvgEnd()
    {
        avgPercText.text = string.Format("{0:0}%", calculatePercentByPos());
    }
    private void repositionBar()
    {
        avgPercText.text = string.Format("{0:0}%", calculatePercentByPos());
    }
    private void setRealAVG()
    {
        avgPercText.text = string.Format("{0:0}%", average);
        setColorCategory(average);
    }
    /// <summary>
    /// Se llama siempre que cambie de categoria o se restaure la categoria inicial
    /// </summary>
    public void reset()
    {

        // Re-reads the league and zeroes average at once. The new average arrives later in the
        // callback, which skips a null result and returns the marker to 0%.
        actualCategory = ConnectionHelper<UserHelper>.Instance.userInfo.LeagueTypeEnum;
        average = 0;
        RankedGame<LeagueHelper>.Instance.getUserRankAsync(_leagueR =>
        {
            if (_leagueR != null)
                average = (float)_leagueR.AvgPercentage;

            setInitialPosition();
            averageText.GetComponent<TMPro.TextMeshProUGUI>().text = "0%";
        }, e => { });
    }


    private void animateBar(float timeAnimation)
    {
        // The target is captured before reset zeroes average and starts a new fetch, so the tween
        // still runs to the earlier value.
        float target = average;
        reset();



        TweenParms par = new TweenParms();
        par.Prop("localPosition", new Vector3(transform.localPosition.x, positionForPercentage(target), transform.localPosition.z));
        par.OnUpdate(countBar);
        par.OnComplete(setRealAVG);

        HOTween.To(transform, timeAnimation, par);

    }


    public void startAnimate()
    {
        animateBar(TIMEANIMATION * average / 100);
    }
}
