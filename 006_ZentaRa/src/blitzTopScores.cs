/*
 * Builds a horizontal strip, the carrete, of score lines and opponent badges around the player's
 * previous and current scores, then slides it so the view moves from one score to the other.
 * setDataBlitzTopScores drives every step in a fixed order. resetCarrete clears the strip, sizes
 * are read from templates, and ranks are computed. Next, the pixels per score point are measured
 * while the strip is unstretched, and resizeBar then widens it by the score difference. Finally,
 * lines and badges are placed in pixels and the strip is tweened, and the badge shows the current
 * rank when the tween ends.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;

public class blitzTopScores : MonoBehaviour
{
    /// <summary>
    /// BARL plus offSetNumber gives segmentBAR, which is 60 score points shown on each side of a
    /// score.
    /// </summary>
    private const float BARL = 50f;

    private const float timeMoveCarrete = 4f;
    private const float paddingBage = 1f;
    private const string pathSprites = "Sprites/Common/BadgesSmall/";

    public RectTransform carrete;
    public RectTransform itemMe;
    public RectTransform templateLineScore;

    private float offSetNumber = 10f;

    private float segmentBAR;
    private float widthBadgeScore;
    private float heightBadgeScore;
    private float lineHeight;
    private float lineWidth;
    private float unitsPixelPoints;
    public int previousScore;
    public int actualScore;
    private float addedSegment;
    private List<BlitzRank> allScores;

    private float minValueBar;
    private float maxValueBar;

    private int previousRank;
    private int actualRank;

    void Start()
    {
    }

    /// <summary>
    /// Initializes the size of the carrete and the bar.
    /// Carrte -> Line with the positions of users with score near to the player
    /// Bar -> Linear bar with a line in the middle, representing the player.
    /// </summary>
    private void initializeDimensionsItems()
    {
        //The carrete Items are Horizontal(Avatar, BG, score)
        heightBadgeScore = Mathf.Abs(itemMe.rect.yMin - itemMe.rect.yMax);
        widthBadgeScore = Mathf.Abs(itemMe.rect.xMin - itemMe.rect.xMax);
        
        lineWidth = Mathf.Abs(templateLineScore.rect.xMin - templateLineScore.rect.xMax);
        lineHeight = Mathf.Abs(templateLineScore.rect.yMin - templateLineScore.rect.yMax);
        //the width of the bar in scores is predefined
        segmentBAR = BARL + offSetNumber;
    }

    /// <summary>
    /// each score point is a few units, this number represents 1 score in this scenario
    /// </summary>
    /// <returns></returns>
    private float calculateScoreToPixel()
    {
        // Carrete width divided by twice segmentBAR, for example 600 pixels / 120 = 5 pixels per
        // point. It must run while the offsets are still zero, before resizeBar stretches the
        // rect.
        return Mathf.Abs(carrete.rect.xMin - carrete.rect.xMax) / (segmentBAR * 2);
    }

    /// <summary>
    /// The bar need to be bigger or smaller depends on the different score that exits between the player's scores
    /// </summary>
    private void resizeBar()
    {

        // For example, previous 500, current 480 and 5 px per point give a difference of 20 and an
        // addedSegment of 100. The left edge extends by 100, and the range becomes 420 to 560. An
        // equal score falls into the first branch with no stretch and a range of 440 to 560.
        int difScore = Mathf.Abs(previousScore - actualScore); 
        addedSegment = difScore * unitsPixelPoints;

        if (previousScore == actualScore)
        {
            addedSegment = 0;
        }
        //with the new size of the bar, it has to be also extended the top and button values
        if (previousScore >= actualScore)
        {
            carrete.offsetMin = new Vector2(-addedSegment, 0f); //left
            minValueBar = previousScore - segmentBAR - Mathf.Abs(difScore);
            maxValueBar = previousScore + segmentBAR;
        }
        else if (previousScore < actualScore)
        {
            carrete.offsetMax = new Vector2(addedSegment, 0f); //Right
            minValueBar = previousScore - segmentBAR;
            maxValueBar = previousScore + segmentBAR + Mathf.Abs(difScore);
        }
    }

    private void populateLinesScore()
    {
        GameObject prefabCarreteScore = (GameObject)Resources.Load("BlitzResultsScoreLine");
        float finalPosition =0f;
        float padding = lineWidth / 2;

        // Lines start 10 points above the range minimum and step by 50 until they pass the
        // maximum. A range of 420 to 560 gives lines labelled 430, 480 and 530.
        float padder = minValueBar + offSetNumber;
        while (padder <= maxValueBar)
        {
            GameObject scoreLine = Instantiate(prefabCarreteScore) as GameObject;
            
            if (previousScore > actualScore)
            {
                // Both branches measure from the lower score minus segmentBAR, which equals
                // minValueBar. A line at 430 with a minimum of 420 therefore lands at 10 × 5 = 50
                // px.
                finalPosition = Mathf.Abs((padder) - (actualScore - segmentBAR));
            }
            else
            {
                finalPosition = Mathf.Abs((padder) - (previousScore - segmentBAR));
            }
            finalPosition *= unitsPixelPoints;

            scoreLine.name = "linescore";
            scoreLine.transform.SetParent(carrete.transform, false);
            scoreLine.GetComponent<RectTransform>().sizeDelta = new Vector2 (lineWidth, lineHeight);
            scoreLine.GetComponent<RectTransform>().anchoredPosition = new Vector2(finalPosition, 0);
            scoreLine.transform.Find("Score").GetComponent<Text>().text = padder.ToString();

            padder += segmentBAR - offSetNumber;
        }
    }

    private void animateCarrete()
    {
        // Both edges move by addedSegment over the same 4 seconds, so the strip keeps its
        // stretched width while it slides. It slides right when the score dropped and left when it
        // rose. Only the second tween calls setScoreActual, and an unchanged score calls it at
        // once.
        if (previousScore > actualScore)
        {
            HOTween.To(carrete, timeMoveCarrete, new TweenParms().Prop("offsetMax", new Vector2(addedSegment, 0)).Ease(EaseType.EaseInOutSine));
            HOTween.To(carrete, timeMoveCarrete, new TweenParms().Prop("offsetMin", new Vector2(0, 0)).Ease(EaseType.EaseInOutSine).OnComplete(setScoreActual));
            
        }
        else if (previousScore < actualScore)
        {
            HOTween.To(carrete, timeMoveCarrete, new TweenParms().Prop("offsetMax", new Vector2(0, 0)).Ease(EaseType.EaseInOutSine));
            HOTween.To(carrete, timeMoveCarrete, new TweenParms().Prop("offsetMin", new Vector2(-addedSegment, 0)).Ease(EaseType.EaseInOutSine).OnComplete(setScoreActual));
            
        }
        else
        {
            setScoreActual();
        }
    }

    private void setScore(bool previous)
    {
        ZentaRa.Debug.Log("previous: " + previous + "   previousRank:   Actual: " + actualRank);
         // Shows a rank, not a score: the previous rank when previous is true, otherwise the
         // current one.
         itemMe.transform.Find("ScoreTxt").GetComponent<TMPro.TextMeshProUGUI>().text = (previous) ? previousRank.ToString(): actualRank.ToString();
    }

    private void setScoreActual()
    {
        setScore(false);
    }

    private void populateOpponents()
    {
        List<BlitzRank> filterRank = filterScores(allScores);

        GameObject opponentTemplate = (GameObject)Resources.Load(FenroTor.Paths.prefabsFolder + "Results/BlitzResultCarrete");

        foreach (BlitzRank item in filterRank)
        {
            GameObject newOpponent = Instantiate(opponentTemplate) as GameObject;
            //valor de desplazamiento desde 0 de cada badge
            float finalPosition = 0;
            if (previousScore > actualScore)
            {
                finalPosition = Mathf.Abs((item.Score) - (actualScore - segmentBAR));
            }
            else
            {
                finalPosition = Mathf.Abs((item.Score) - (previousScore - segmentBAR));
            }
            
            finalPosition *= unitsPixelPoints;

            newOpponent.name = "itemCarrete";
            newOpponent.transform.SetParent(carrete.transform, false);
            newOpponent.GetComponent<RectTransform>().sizeDelta = new Vector2(widthBadgeScore, heightBadgeScore);
            newOpponent.GetComponent<RectTransform>().anchoredPosition = new Vector2(finalPosition, 0);

            // Avatar IDs of -1 or 0 fall back to badge 1. If no sprite loads, the prefab's badge
            // is kept and a message is logged.
            int avID = (item.AvatarID == -1 ||
                     item.AvatarID == 0)
                        ? 1 : item.AvatarID;


            var sprite = Resources.Load<Sprite>("Sprites/Common/BadgesSmall/imgBadgeSmall" + avID);
            if (sprite)
            {
                newOpponent.transform.FindChild("badge").GetComponent<Image>().sprite = sprite;
            }
            else
            {
                ZentaRa.Debug.Log("Sprite not found", this);
            }

            // The badge text is the opponent's position, not their score.
            newOpponent.transform.Find("Score").GetComponent<TMPro.TextMeshProUGUI>().text = item.Position.ToString() ;
            newOpponent.GetComponent<RectTransform>().localScale = new Vector3(0.85f, 0.85f, 0.85f);
            newOpponent.transform.Find("SwitchBg").GetComponent<SwitchBgResize>().UpdateSize(false);
        }
    }

    private List<BlitzRank> filterScores(List<BlitzRank> scores)
    {
        int min = Mathf.Min(actualScore, previousScore);
        int max = Mathf.Max(actualScore, previousScore);

        int magicNumer = (int)((widthBadgeScore / unitsPixelPoints)*paddingBage);

        // Keeps entries within segmentBAR of the lower and higher scores, excluding the current
        // user, and sorts them by ascending score. For example, scores 480 and 500 keep 420 to
        // 560. Every kept entry is returned.
        List<BlitzRank> filteredScores =
            scores.FindAll(x => x.Score >= min - segmentBAR && x.Score <= max + segmentBAR
            && x.IDUser != ConnectionHelper<UserHelper>.Instance.userInfo.UserID);

        List<BlitzRank> orderScores = new List<BlitzRank>();       

        filteredScores = filteredScores.OrderBy(x => x.Score).ToList();

        if (filteredScores.Count > 0)
        {
            int comparisonPoint = filteredScores.First().Score;

            foreach (var item in filteredScores)
            {
                orderScores.Add(item);
                comparisonPoint = item.Score + (int)(magicNumer* paddingBage);
            }
        }

        return orderScores;
    }

    private void resetCarrete()
    {
        // Zeroes both offsets so the strip is unstretched before the next measurement, and
        // destroys all children except "Bar". Any exception is logged so the setup continues.
        try { 
            carrete.offsetMin = new Vector2(0f, 0f); //left
            carrete.offsetMax = new Vector2(0f, 0f); //Right

            foreach (Transform child in carrete.transform)
            {
                if(!child.gameObject.name.Equals("Bar"))
                    Destroy(child.gameObject);
            }

            // Uses the previousScore field from before setDataBlitzTopScores stores the new
            // values, and setScore(true) then replaces this text with the previous rank.
            itemMe.transform.Find("ScoreTxt").GetComponent<TMPro.TextMeshProUGUI>().text = previousScore.ToString();
            itemMe.transform.Find("SwitchBg").GetComponent<SwitchBgResize>().UpdateSize(false);
            int avID = (ConnectionHelper<UserHelper>.Instance.userInfo.AvatarID == -1 ||
                   ConnectionHelper<UserHelper>.Instance.userInfo.AvatarID == 0)
                      ? 1 : ConnectionHelper<UserHelper>.Instance.userInfo.AvatarID;


            var sprite = Resources.Load<Sprite>("Sprites/Common/BadgesSmall/imgBadgeSmall" + avID);
            if (sprite)
            {
                itemMe.transform.FindChild("badge").GetComponent<Image>().sprite = sprite;
            }
            else
            {
                ZentaRa.Debug.Log("Sprite not found", this);
            }
        }
        catch (Exception e)
        {
            ZentaRa.Debug.Log(e.ToString());
        }
    }
    public void setDataBlitzTopScores(List<BlitzRank> rank, int previousScore, int actualScore)
    {
        // The reset must come first because calculateScoreToPixel reads the carrete width with
        // zero offsets. The fields must be stored before resizeBar and the populate methods read
        // them.
        resetCarrete();
        initializeDimensionsItems();


        allScores = rank;
        this.previousScore = previousScore;
        this.actualScore = actualScore;
        calculateRanks(allScores, previousScore, actualScore);
        setScore(true);
        unitsPixelPoints = calculateScoreToPixel();
        resizeBar();

        populateLinesScore();
        populateOpponents();
        animateCarrete();
        
    }

    private void calculateRanks(List<BlitzRank> rank, int previousScore, int actualScore)
    {
        ZentaRa.Debug.Log("PreviousScore");
        this.previousRank = calculateRank(rank, previousScore);
        this.actualRank = calculateRank(rank, actualScore);
    }

    private int calculateRank(List<BlitzRank> rank, int score)
    {
        // Takes the first entry in list order whose score is at or below the given score and uses
        // its position. For example, entries 900, 700 and 500 at positions 1 to 3 with a score of
        // 650 give 3. When no entry qualifies, the rank is one past the list's count.
        BlitzRank found = rank.Find(x => x.Score <= score);

        if (found == null)
        {
            return rank.Count + 1;
        }
        else
        {
            return found.Position == 1 ? 1 : found.Position;
        }
    }
}
