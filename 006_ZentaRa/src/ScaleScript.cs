/*
 * Animates and highlights a single histogram bar. On Start it picks its sprite and tweens its
 * height with HOTween, bouncing from its current size to a share of maxHeight after a fixed delay.
 * Only the bar flagged lastBar chains a callback that starts the average animation of the current
 * results scene. While an object named InfoBar overlaps the bar, it counts as selected: its sprite
 * is cleared and a ColorManager is attached. When the overlap ends, both are undone. The public
 * data fields (deal, contract, declarer, result, score, vulnerability) are read by the info bar.
 */
using GameUtils;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class ScaleScript : MonoBehaviour {

    public const float TIMEANIMATION = 2f;
    public const float OFFSETBAR = 6f;

    public float maxHeight = 100f;

    public float percent;
    public bool eliminated;

    public int idDeal, idBar;
    public ZentaRa.Bidding.ExtendedModel.Contract contract;
    public int result;
    public ZentaRa.Model.Position declarer;
    public bool vul;
    public int score;

    public bool lastBar;

    public GameObject average;
    private bool selected;
    private float MAXSIZE = 3f;

    public Image sprite;

    void Start() {
        // A 0% bar is still drawn at 5% of maxHeight so it stays visible and reachable by the info
        // bar. The tween duration below still uses the raw percent.
        float _percent = percent / 100;
        if (percent == 0) _percent = 0.05f;
       
        autoSelectSprite();
        // Duration scales with the share: at 50%, TIMEANIMATION × 0.5 = 1 second to reach 50 units
        // when maxHeight is 100.
        animateBar(TIMEANIMATION * percent/100, _percent);
    }

    void Update() {
    }

    /// <summary>
    /// Animación de las barras del histograma.
    /// </summary>
    /// <param name="timeAnimation">Tiempo que tarda en ejecutarse la animación.</param>
    /// <param name="percentSize">Tamaño relativo que tendrá la barra al final de la animación.</param>
    private void animateBar(float timeAnimation, float percentSize) {
        TweenParms _tweenParms = new TweenParms();

        RectTransform rt = (RectTransform)transform;
        // Only the height changes; the width is kept from the current sizeDelta.
        Vector2 newSize = new Vector2(rt.sizeDelta.x, maxHeight*percentSize);
        _tweenParms.Prop("sizeDelta", newSize);
        _tweenParms.Ease(EaseType.EaseOutBounce);
        // Every bar waits the same 1 second (half of TIMEANIMATION) before growing.
        _tweenParms.Delay(TIMEANIMATION/2);

        //Se muestra el porcentaje de respuestas a la ultima barra
        if (!lastBar) {
            HOTween.To(this.transform, timeAnimation, _tweenParms);
        } else {
            // Only the last bar gets the completion callback, so the average animation starts
            // once, after that bar finishes.
            HOTween.To(this.transform, timeAnimation, _tweenParms.OnComplete(startPercentage));
        }
    }

    /// <summary>
    /// Muestra el porcentaje de respuestas realizadas.
    /// Este metodo solo es llamado por la ultima barra del histograma al terminar su animación.
    /// </summary>
    private void startPercentage() {
        // The average is animated only if an object named Average exists and the active scene is
        // league or mini results. Any other scene does nothing.
        if (GameObject.Find("Average") != null) {
            if (NavigationManager.ActualScene == FenroTor.Scenes.SceneBridge.LeagueResults) {
                ResultsLeagueManagerRefs.averageLogic.startAnimate();
            } else if (NavigationManager.ActualScene == FenroTor.Scenes.SceneBridge.MiniResults) {
                ResultsMiniManagerRefs.averageLogic.startAnimate();
            }
        }
    }

    /// <summary>
    /// Four states: selected bars lose their sprite, eliminated bars are drawn at half alpha, and
    /// unselected bars use the grey column sprite.
    /// </summary>
    private void autoSelectSprite() {
        if (selected && eliminated) {
            Color a = sprite.color;
            sprite.sprite = null;
            a.a = 0.5f;
            sprite.color = a;
        } else if (selected) {
            sprite.sprite = null;
        } else if (eliminated) {
            Color a = sprite.color;
            sprite.SetSprite("Sprites/Common/Results/League/statsColumnGrey");
            a.a = 0.5f;
            sprite.color = a;
        } else {
            //Set sprite grey
            sprite.SetSprite("Sprites/Common/Results/League/statsColumnGrey");
        }
    }

    void OnTriggerEnter2D(Collider2D other) {

        if (other.name == "InfoBar") {
            selected = true;
            autoSelectSprite();
            // A ColorManager is added on every entry; the matching exit destroys the one found on
            // the sprite.
            sprite.gameObject.AddComponent<ColorManager>();
        }
    }

    void OnTriggerExit2D(Collider2D other) {

        if (other.name == "InfoBar") {
            selected = false;
            // Color is reset before autoSelectSprite so the half alpha left by an eliminated,
            // selected state is cleared first.
            sprite.color = new Color(255f, 255f, 255f); 
            autoSelectSprite();
            Destroy(sprite.GetComponent<ColorManager>());
        }
    }

    public bool isLastBar() {
        return lastBar;
    }

    public bool isFirstBar() {
        // Bar ids start at 1.
        return idBar == 1;
    }
}
