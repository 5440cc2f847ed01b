/*
 * Pops a badge's RectTransform outward briefly when it touches the reel item, and hides score
 * lines whose score text matches the badge. Start must run before any trigger so that rt is
 * cached.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Holoville.HOTween;
using BridgeDebug = ZentaRa.Debug;

public class blitzBadgeAnimation : MonoBehaviour {

    private Vector2 maxOriginal;
    private Vector2 minOriginal;
    private RectTransform rt;
    public blitzTopScores topscores;

    // Use this for initialization
    void Start () {
        rt = gameObject.GetComponent<RectTransform>();
        this.maxOriginal = gameObject.GetComponent<RectTransform>().offsetMax;
        this.minOriginal = gameObject.GetComponent<RectTransform>().offsetMin;
    }
	
	// Update is called once per frame
	void Update () {
	}

    public void OnTriggerEnter(Collider other)
    {
        if (other.transform.name.Equals("itemCarrete"))
        {
            // Both tweens run for 0.1 s together and push the offsets out 10 units on every side.
            // Completion of the second tween calls goDown.
            HOTween.To(rt, 0.1f, new TweenParms().Prop("offsetMax", new Vector2(10, 10)).Ease(EaseType.EaseOutSine));
            HOTween.To(rt, 0.1f, new TweenParms().Prop("offsetMin", new Vector2(-10, -10)).Ease(EaseType.EaseOutSine).OnComplete(goDown));
        }
        if (other.transform.name.Equals("linescore"))
        {
            // Needs an exact string match between the line's Text and this badge's TextMeshPro
            // label. On a match, the line and its score are hidden.
            if (other.transform.Find("Score").GetComponent<Text>().text.Equals(this.transform.Find("ScoreTxt").GetComponent<TextMeshProUGUI>().text))
            {
                other.transform.Find("line").gameObject.SetActive(false);
                other.transform.Find("Score").gameObject.SetActive(false);
            }
        }
    }

    public void OnTriggerStay(Collider other)
    {
        if (other.transform.name.Equals("linescore"))
        {
            // Compares against topscores.actualScore on each physics step of contact, so a line is
            // hidden as soon as it overlaps while matching the current score.
            if (other.transform.Find("Score").GetComponent<Text>().text.Equals(topscores.actualScore.ToString()))
            {
                other.transform.Find("line").gameObject.SetActive(false);
                other.transform.Find("Score").gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Returns both offsets to zero over 0.1 s, so the rect again matches its anchors.
    /// </summary>
    void goDown()
    {
        HOTween.To(rt, 0.1f, new TweenParms().Prop("offsetMax", new Vector2(0, 0)).Ease(EaseType.EaseOutSine));
        HOTween.To(rt, 0.1f, new TweenParms().Prop("offsetMin", new Vector2(0, 0)).Ease(EaseType.EaseOutSine));
    }
}
