/*
 * Lays out a row of flipNumber prefabs, one per character of a string, inside flipContainer and
 * starts each one. Public overloads feed setInitialNumberWithMargin, which clears the old row and
 * places characters right to left. Each digit slot is three quarters of the row height wide. A
 * digit can animate to its value with initFlip, while a fixed or non-digit character is set at
 * once with setCharFixed.
 */
using System.Linq;
using UnityEngine;

public class flipContainerController : MonoBehaviour {
    public RectTransform flipContainer;

    private GameObject flipNumberRef;
    /// <summary>
    /// Gap between slots as a fraction of one slot's width.
    /// </summary>
    private float marginFactor = 0.15f;

    private void Awake() {
        flipNumberRef = Resources.Load(FenroTor.Paths.prefabsFolder + "Common/flipNumber") as GameObject;
    }

    public void setInitialNumber(int initial, bool flip){
        this.setInitialNumberWithMargin(initial.ToString(), flip, 0, 0, true);
    }

    public void setInitialNumber( int initial, bool flip, float _height, bool _playSound ) {
        setInitialNumberWithMargin( initial.ToString(), flip, 0, _height, _playSound );
    }

    public void setInitialNumberCenter(int initial, bool flip){
        this.setInitialStringCenter(initial.ToString(), flip);
    }

    public void setInitialStringCenter(string initial,bool flip){
        // Centres the row by computing its total width and using half the leftover space as the
        // right margin. For example, height 40 gives slots 30 wide; three characters need 90 + 2 ×
        // 4.5 = 99; in a container 200 wide the margin is 100 − 49.5 = 50.5.
        int caracteres = initial.Count();

        float alto = this.flipContainer.rect.height;
        float ancho = alto * 3 / 4;
        float anchoTotal = caracteres * ancho;
        anchoTotal += (caracteres - 1) * (ancho * this.marginFactor);

        float container = this.flipContainer.rect.width;

        float marginRight = container / 2 - anchoTotal / 2;

        this.setInitialNumberWithMargin(initial, flip, marginRight, 0 , true);
    }

    private void setInitialNumberWithMargin(string initial, bool flip, float marginRight, float _height, bool _playSound){
        // First, destroy possible children.
        foreach( Transform child in this.flipContainer.transform ) {
            // Destroy takes effect only at the end of the frame.
            DestroyObject( child.gameObject );
        }

        //Then detach.
        this.flipContainer.transform.DetachChildren();

        float alto = this.flipContainer.rect.height;
        bool indepentend = false;

        // A zero-height container, for example one not laid out yet, uses _height instead, and
        // that height is then passed on to each digit.
        if( alto == 0 ){
            alto = _height;
            indepentend = true;
        }

        float ancho = alto * 3 / 4;
        // The cursor starts half a slot left of the right margin and moves left by one slot plus
        // the gap per character. Walking the string reversed therefore puts its last character
        // rightmost.
        float cursor = ancho * (-1) / 2 - marginRight;

        foreach( char caracter in initial.Reverse() ){

            GameObject flipNumber = Instantiate( flipNumberRef );
            RectTransform rectTransform = flipNumber.GetComponent<RectTransform>();

            flipNumber.transform.SetParent( this.flipContainer );
            flipNumber.name = "flipNumber";

            rectTransform.sizeDelta = new Vector2( ancho, alto ); 
            rectTransform.position = new Vector3( 0, 0, 0 );
            rectTransform.anchoredPosition = new Vector2 (cursor, 0);
            rectTransform.offsetMin = new Vector2 (rectTransform.offsetMin.x,0);
            rectTransform.offsetMax = new Vector2 (rectTransform.offsetMax.x,0);

            if( rectTransform.localScale != Vector3.one ) {
                rectTransform.localScale = Vector3.one;
            }

            cursor -= ancho + ancho * this.marginFactor;

            flipNumberController fnc = flipNumber.GetComponent<flipNumberController>();
            
            if (indepentend){
                fnc.startObject(alto);
            }else{
                fnc.startObject();
            }

            if (flip){
                // Characters that int.Parse rejects, such as letters or signs, throw and are shown
                // fixed instead of flipping.
                try{
                    fnc.initFlip(int.Parse(caracter.ToString()), _playSound);
                }catch{
                    fnc.setCharFixed(caracter);
                }
            }else{
                fnc.setCharFixed(caracter);
            }
        }
    }

    void Update () {
    
    }
}
