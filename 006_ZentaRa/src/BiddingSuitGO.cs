/*
 * Wraps one instantiated suit row of a player's hand: a suit icon, a TextMeshPro line of card
 * values, and a background made of start, centre and end pieces. setCard appends values and moves
 * the icon below the text. placeSuitBg then stretches and places the background pieces around the
 * text and, for the west and east seats, fits the box collider to them. The size getters return 0
 * for an empty or expanded row so that layout code can skip it, and placeSuit positions the whole
 * row.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using TMPro;
using ZentaRa;
using System;
using System.Linq;
using ZentaRa.Model;

public class BiddingSuitGO {

    public GameObject suitGO;
    private BoxCollider suitCollider;

    public tk2dSprite suitSprite;
    private GameObject suitStartGO, suitCenterGO, suitEndGO;
    public TextMeshPro cardsSequence;

    /// <summary>
    /// Both flags make the width and height getters return 0. empty is refreshed only by
    /// checkEmptySuit.
    /// </summary>
    public Suit suit;
    public bool empty;
    public bool expanded;
    /// <summary>
    ///true when the sprite of the suit is very high in y axis so the space below in the square is too high
    /// </summary>
    public bool specialHeight;

    #region Players Position
    /// <summary>
    /// Seat this row belongs to; placeSuitBg resizes the collider only for W and E.
    /// </summary>
    private Position playerPos;
#endregion

    public BiddingSuitGO(Transform parent, Suit s, Position pos) {

        // The prefab must be in a Resources folder under the name biddingSuitGO and must contain
        // the children BgStart, BgCenter, BgEnd and cardsSequence, which are looked up below.
        this.suitGO = //creates the suitGO prefab
            (GameObject)GameObject.Instantiate(Resources.Load("biddingSuitGO"));
        this.suit = s;

        string name = string.Empty;
        // Only C, D, H and S get a readable object name; any other suit value leaves the name
        // empty.
        switch (s.ToString())
        {
            case "C":
                name = "Clubs";
                break;
            case "D":
                name = "Diamonds";
                break;
            case "H":
                name = "Hearts";
                break;
            case "S":
                name = "Spades";
                break;
        }

        this.suitGO.transform.SetParent(parent, false);
        this.suitGO.name = name;

        // The assignment is inside the condition: the collider is stored and, if the prefab has
        // one, switched off until activateSuitCol enables it.
        if (this.suitCollider = suitGO.GetComponent<BoxCollider>()) {
            activateSuitCol(false);
        }

        this.suitSprite = suitGO.GetComponentInChildren<tk2dSprite>();
        // The icon sprite is picked by the suit's enum name, so the sprite collection needs a
        // sprite with each of those names.
        this.suitSprite.SetSprite(this.suit.ToString());
        this.suitStartGO = suitGO.transform.Find("BgStart").gameObject;
        this.suitCenterGO = suitGO.transform.Find("BgCenter").gameObject;
        this.suitEndGO = suitGO.transform.Find("BgEnd").gameObject;
        this.cardsSequence = suitGO.transform.Find("cardsSequence").GetComponent<TextMeshPro>();
        this.empty = false;
        this.expanded = false;
        this.specialHeight = false;

        playerPos = pos;
    }
    public void setCard(Card c)
    {
        // An empty line or the "-" placeholder is replaced. Otherwise the new value is appended
        // after a single space, so values appear in call order.
        if (cardsSequence.text == string.Empty || cardsSequence.text == "-")
        {
            cardsSequence.text = GameUtils.Functions.valueToText(c.Value);
        }
        else
        {
            cardsSequence.text = cardsSequence.text + " " + GameUtils.Functions.valueToText(c.Value);
        }
        // The colour follows the suit of the card added most recently.
        cardsSequence.color = GameUtils.Values.suitColors[c.Suit];
        // Rebuilds the text mesh now, so that the bounds measured on the next line include the new
        // value.
        cardsSequence.ForceMeshUpdate();
        // Puts the icon below the text, at the text's y minus the text height minus the icon
        // height.
        this.suitSprite.transform.localPosition = new Vector3(0, cardsSequence.transform.localPosition.y - cardsSequence.bounds.size.y - this.suitSprite.GetComponent<Renderer>().bounds.size.y, 0);
    }
    public void deleteCards()
    {
        this.cardsSequence.text = string.Empty;
    }
    /// <summary>
    /// To control the count of supplementary spaces
    /// </summary>
    /// <returns>Number of letters </returns>
    public int numCards() {
        // Reads the count from the last generated mesh; the "-" placeholder counts as zero.
        if (!cardsSequence.text.Contains("-"))
            return cardsSequence.textInfo.characterCount;
        else return 0;
    }

    public bool checkEmptySuit() {
        // Also stores the result in empty, which the size getters read.
        if (cardsSequence.textInfo.characterCount == 0 || cardsSequence.text.Contains("-"))
            return this.empty = true;
        else return this.empty = false;
    }

    /// <summary>
    ///To activate or deactivate the collider of the suit
    /// </summary>
    /// <param name="value">Boolean, true when is activated, false when deactivated</param>
    public void activateSuitCol(bool value){
        this.suitCollider.enabled = value;
    }

    /// <summary>
    /// Only accounts with the text of the cards
    /// </summary>
    /// <returns>The width</returns>
    public float getWidthCards(){
        // Rebuilds first, so the measurement covers any text set since the last update.
        this.cardsSequence.ForceMeshUpdate();
        return this.cardsSequence.bounds.size.x;
    }

    public float getHeightCards(){
        this.cardsSequence.ForceMeshUpdate();
        return this.cardsSequence.bounds.size.y;
    }

    /// <summary>
    /// Includes sprite and backside!!
    /// </summary>
    /// <returns></returns>
    public float getWidthSuit(){
        // Returns the combined world-space bounds of the three background pieces.
        if (this.empty || this.expanded) return 0;
        else return getBounds().size.x;
    }

    public float getWidthSuit(float sep)
    {
        // Adds half the start piece, the distance from start to end, half the end piece and the
        // separation. For example, widths of 0.2, start at 0, end at 1 and sep 0.1 give 0.1 + 1 +
        // 0.1 + 0.1 = 1.3.
        if (this.empty || this.expanded) return 0;
        else return suitStartGO.GetComponent<Renderer>().bounds.size.x / 2 +
                (suitEndGO.transform.localPosition.x - suitStartGO.transform.localPosition.x) +
                suitEndGO.GetComponent<Renderer>().bounds.size.x / 2 + sep; //dependencia entre la anchura del cardtext y el siguiente de separacion
    }

    /// <summary>
    /// Includes sprite and backside!!
    /// </summary>
    /// <returns></returns>
    public float getHeigthSuit(){
        if (this.empty || this.expanded) return 0;
        else return getBounds().size.y;
    }
    public Vector3 getPosition(){
        return suitGO.transform.localPosition;
    }

    public Bounds getBounds(){
        Bounds cCenter = new Bounds ();
        // Starts from the start piece's bounds and grows them to cover the centre and end pieces,
        // in world space.
        cCenter = this.suitStartGO.GetComponent<Renderer> ().bounds; //Encapsulate the result bounds
        cCenter.Encapsulate(this.suitCenterGO.GetComponent<Renderer> ().bounds);
        cCenter.Encapsulate(this.suitEndGO.GetComponent<Renderer> ().bounds);
        return cCenter;
    }
    public void placeSuit(float despX, float despY, float separationX, float separationY)
    {

        // Each axis is the sum of its offset and its separation, and z is fixed at 0.
        suitGO.transform.localPosition = new Vector3(despX + separationX, despY + separationY, 0);
    }

    public void placeSuitCards(Position pos)
    {
        

    }
    public void placeSuitBg()
    {
        float scaleX = 0.5f, scaleY = 0.5f;

        // Scales are reset to 1, so each call measures from the same baseline rather than from the
        // previous stretch.
        suitCenterGO.transform.localScale = new Vector3(1, 1, 1);
        suitStartGO.transform.localScale = new Vector3(1, 1, 1);
        suitEndGO.transform.localScale = new Vector3(1, 1, 1);

        float height = 0;
        
        // If the text is wider than the unscaled centre piece, the background is stretched.
        if (suitCenterGO.GetComponent<Renderer>().bounds.size.x < getWidthCards()) {
            //Scale
            while (suitCenterGO.GetComponent<Renderer>().bounds.size.x < getWidthCards())
            {
                // Steps the centre piece's x scale by 0.1, starting at 0.6, until its rendered
                // width reaches the text width. Only the centre piece stretches horizontally.
                scaleX += 0.1f;
                suitCenterGO.transform.localScale = new Vector3(scaleX, 1, 1);
            }

            Bounds TextBounds = new Bounds();
            // Vertical space needed by both the card text and the suit icon together.
            TextBounds = this.cardsSequence.renderer.bounds;
            TextBounds.Encapsulate(this.suitSprite.GetComponent<Renderer>().bounds);



            
            if (suitCenterGO.GetComponent<Renderer>().bounds.size.y < TextBounds.size.y)
            {
                // Stretches all three pieces together in 0.1 steps until the centre is at least
                // 0.1 taller than the text and icon.
                while (suitCenterGO.GetComponent<Renderer>().bounds.size.y < TextBounds.size.y + 0.1f)
                {
                    scaleY += 0.1f;
                    suitStartGO.transform.localScale = new Vector3(1, scaleY, 1);
                    suitCenterGO.transform.localScale = new Vector3(scaleX, scaleY, 1);
                    suitEndGO.transform.localScale = new Vector3(1, scaleY, 1);
                    
                }

                // Vertical centre of the text and icon in the row's local space, used to align the
                // pieces. It stays 0 when no vertical stretch was needed.
                height = suitGO.transform.InverseTransformPoint(TextBounds.center).y;
            }
            
            suitStartGO.transform.localPosition = new Vector3(suitStartGO.transform.localPosition.x, height, 0);
            // The centre piece sits at half the text width minus half the end piece, and the end
            // piece follows 0.05 to the right of the centre's right edge.
            suitCenterGO.transform.localPosition = new Vector3(getWidthCards()/2 - suitEndGO.GetComponent<Renderer>().bounds.size.x/2, height, 0);
            suitEndGO.transform.localPosition = new Vector3(suitCenterGO.transform.localPosition.x + suitCenterGO.GetComponent<Renderer>().bounds.size.x/2 + 0.05f, height, 0);
        }
        else{
            // For short text the pieces stay unscaled, the end piece is fixed at x 0.2, and the
            // centre sits midway between start and end.
            suitEndGO.transform.localPosition = new Vector3(0.2f, 0, 0);

            suitCenterGO.transform.localPosition = new Vector3(suitStartGO.transform.localPosition.x + (suitEndGO.transform.localPosition.x - suitStartGO.transform.localPosition.x) / 2, 0, 0);
        }

        Bounds cCenter = new Bounds();
        cCenter = suitStartGO.GetComponent<Renderer>().bounds; //Encapsulate the result bounds
        cCenter.Encapsulate(suitCenterGO.GetComponent<Renderer>().bounds);
        cCenter.Encapsulate(suitEndGO.GetComponent<Renderer>().bounds);

        if(playerPos == Position.W || playerPos == Position.E){
            // Converts the world bounds centre into the row's local space so the collider lines up
            // with the background.
            suitGO.GetComponent<BoxCollider>().center = suitGO.transform.InverseTransformPoint(cCenter.center);
            suitGO.GetComponent<BoxCollider>().size = cCenter.size;
        }
    }
}
