/*
 * Animates one split-flap digit that steps from its current value up to a target, wrapping 9 to 0.
 * It uses two boxes, each with an upper and a lower half, and swaps their roles after every step.
 * flipUp folds the current box's top half down, then flipDown unfolds the next box's bottom half.
 * finishFlip repeats the pair until the target is reached. startObject must run first, because it
 * assigns the boxes that every other method uses.
 */
using TMPro;

using Holoville.HOTween;

using UnityEngine;
using UnityEngine.UI;

public class flipNumberController : MonoBehaviour {
    public TextMeshProUGUI numeroArriba;
    public TextMeshProUGUI numeroAbajo;

    public RectTransform flipNumber;

    public Transform cajaUno;
    public Transform cajaDos;

    private Transform currentCaja;
    private Transform nextCaja;

    private int currentNumber;
    private int targetNumber;

    private float speed = 0.3f;

    private float minDuration = 1.5f;
    private float maxDuration = 2f;

	void Start () {
    
    }

    public void startObject(){
        startObject(0);
    }

    public void startObject(float _height) {
        // A zero height means the prefab's own rect height is used.
        float height = _height == 0 ? flipNumber.rect.height : _height;

        this.setNumberSize(this.cajaUno, height );
        this.setNumberSize(this.cajaDos, height );
        this.currentCaja = this.cajaUno;
        this.nextCaja = this.cajaDos;
        this.currentNumber = 0;

        //Start to zero.
        this.setNumber(currentCaja, 0);
    }


    public void initFlip(int toNumber){
        this.initFlip(toNumber, true);
    }

    public void initFlip(int toNumber, bool _playSound){
        this.targetNumber = toNumber;
        float difference = 0;

        // Counts the steps forward with wrap-around, and an equal target makes a full turn of 10.
        // For example, going from 7 to 2 gives 10 − 5 = 5 steps: 8, 9, 0, 1, 2.
        if(currentNumber == toNumber){
            difference = 10;
        }else if(toNumber > currentNumber){
            difference = toNumber - currentNumber;
        }else{
            difference = 10 - (currentNumber - toNumber) ;
        }

        float duration = UnityEngine.Random.Range(minDuration, maxDuration);
        // A random total duration of 1.5–2 s is spread over the steps and halved, because each
        // step runs two tweens. For example, 1.8 s over 5 steps gives 0.18 s per tween.
        speed = duration / difference;
        speed /= 2;

        // Advances before the first flipUp, because flipUp shows currentNumber as the value being
        // flipped to.
        currentNumber = currentNumber == 9 ? 0 :currentNumber + 1;

        this.flipUp( _playSound );
    }

    private void flipUp(bool _playSound){
        // Set number in next container.
        this.setNumber(nextCaja,this.currentNumber);
        // Moving the current box last draws it on top while its top half folds. The next box's
        // bottom half starts at 90° so it stays edge-on and hidden until flipDown turns it.
        this.currentCaja.transform.SetAsLastSibling();

        Transform movingContainer = this.currentCaja.FindChild("cajaArriba");

        Transform staticContainer = this.nextCaja.FindChild("cajaAbajo");

        movingContainer.localRotation = Quaternion.Euler(new Vector3(0f,0f,0f));
        staticContainer.localRotation = Quaternion.Euler(new Vector3(90f,0f,0f));

        // Flip transform.

        HOTween.To(movingContainer, this.speed,new TweenParms().Prop("localRotation", new Vector3(90,0,0)).Ease(EaseType.EaseInCubic).OnComplete(() => {this.flipDown(_playSound);}));

        if (_playSound){
            SoundManager.Instance.PlaySound( FenroTor.Sound.Sound.CounterPass, -1 );
        }
    }

    private void flipDown(bool _playSound){
        // Sends the finished box to the back and resets its top half. The swap below happens at
        // once, before the tween ends, so finishFlip already sees the new box as current.
        this.currentCaja.transform.SetAsFirstSibling();

        Transform movingContainer = this.currentCaja.FindChild("cajaArriba");

        Transform staticContainer = this.nextCaja.FindChild("cajaAbajo");

        movingContainer.localRotation = Quaternion.Euler(new Vector3(0f,0f,0f));

        // Flip transform.

        HOTween.To(staticContainer, this.speed,new TweenParms().Prop("localRotation", new Vector3(0,0,0)).Ease(EaseType.EaseInCubic).OnComplete(() => {this.finishFlip(_playSound);}));

        var tmp = this.currentCaja;
        this.currentCaja = this.nextCaja;
        this.nextCaja = tmp;
    }

    private void finishFlip(bool _playSound){
        // While the target is not reached, advances one value and starts another step. The number
        // of steps equals the difference computed in initFlip.
        if( this.currentNumber != this.targetNumber){
            this.currentNumber = this.currentNumber == 9 ? 0 :this.currentNumber + 1;
            this.flipUp( _playSound );
        }else{
            this.currentNumber = this.targetNumber;
        }
    }

    private void setNumberSize(Transform caja, float height){
        TextMeshProUGUI arriba = caja.FindChild("cajaArriba").FindChild("numero").GetComponent<TextMeshProUGUI>();
        // A zero width in sizeDelta leaves the width to the anchors; only the height is set.
        arriba.rectTransform.sizeDelta = new Vector2(0,height);

        TextMeshProUGUI abajo = caja.FindChild("cajaAbajo").FindChild("numero").GetComponent<TextMeshProUGUI>();
        abajo.rectTransform.sizeDelta = new Vector2(0,height);
    }

    private void setNumber(Transform caja,int numero){
        TextMeshProUGUI arriba = caja.FindChild("cajaArriba").FindChild("numero").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI abajo = caja.FindChild("cajaAbajo").FindChild("numero").GetComponent<TextMeshProUGUI>();

        arriba.text = numero.ToString();
        abajo.text = numero.ToString();
    }

    private void setChar(Transform caja, char letra){
        TextMeshProUGUI arriba = caja.FindChild("cajaArriba").FindChild("numero").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI abajo = caja.FindChild("cajaAbajo").FindChild("numero").GetComponent<TextMeshProUGUI>();

        arriba.text = letra.ToString();
        abajo.text = letra.ToString();
    }

    /// <summary>
    /// Writes the character into both boxes so that neither box shows a stale value.
    /// </summary>
    public void setCharFixed(char letra){
        this.setChar(currentCaja,letra);
        this.setChar(nextCaja,letra);
    }

    void Update () {
    
    }
}
