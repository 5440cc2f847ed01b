/*
 * Drives the on-screen bid box for a bridge auction. At startup it builds lookups, keyed by child
 * object name, for the 35 level-and-suit buttons and for the double, pass, redouble and mini
 * shortcut buttons. After each bid, UpdateBidButtons reads the bid manager's last bid card and
 * dims and disables every button that no longer outranks it. It then hands the local position of
 * that bid's button to PlaceBidButtons, which slides the button row and the right-hand limit
 * marker. EnlargeBidBtn and ReduceBidBtn keep one button scaled up at a time, tracked by its name.
 */
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using FenroTor.Sound;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class BidBoxLogic : MonoBehaviour
{
    /// <summary>
    /// These are the outer box and the two alternative boxes. Start deactivates either the normal
    /// or the mini box, and the Show and Hide methods tween the chosen one vertically.
    /// </summary>
    [SerializeField]
    public GameObject bidboxHolder, bidboxNormalHolder, bidboxMiniHolder;
    /// <summary>
    /// Parent of the 35 level-and-suit buttons. Awake finds each one here by child name, and
    /// PlaceBidButtons slides this whole holder sideways.
    /// </summary>
    public GameObject bidcardBtnHolder;
    public GameObject specialBtnHolder;
    /// <summary>
    /// Parents of the mini box's partial and game shortcut buttons, which Awake searches by child
    /// name.
    /// </summary>
    public Transform partialBtnHolder;
    public Transform gameBtnHolder;

    /// <summary>
    /// Local position of the holder, captured in Awake. Every slide in PlaceBidButtons is measured
    /// from this value and not from the holder's current spot, so repeated updates don't add up.
    /// </summary>
    Vector3 bidButtonsPosOri;
    /// <summary>
    /// Target position of the holder after the latest slide, equal to the original position until
    /// the first slide. Its y and z are copied from the holder at call time, while the tween may
    /// still be running.
    /// </summary>
    Vector3 bidButtonsPosBlocked;
    public Vector3 BidButtonsPosBlocked
    {
        get
        {
            return bidButtonsPosBlocked;
        }
    }

    /// <summary>
    /// Original local position of the right limit marker, used as the base for its offset in
    /// PlaceBidButtons.
    /// </summary>
    Vector3 limitRightPosOri;
    public GameObject bidboxLimitRight;

    
    /// <summary>
    /// Each lookup is keyed by child object name, which is the same name EnlargeBidBtn receives. No
    /// key appears in more than one dictionary, so a name resolves to a single button.
    /// </summary>
    public Dictionary<string, bidButton> bidButtons;
    public Dictionary<string, specialBidButton> specialBidButtons;
    public Dictionary<string, miniBidButton> miniBidButtons;

    // Use this for initialization
    void Awake()
    {
        // The chained assignment means that, before any bid, the blocked position is just the
        // original position.
        bidButtonsPosBlocked = bidButtonsPosOri = bidcardBtnHolder.transform.localPosition;
        limitRightPosOri = bidboxLimitRight.transform.localPosition;
        // Vector3.zero stands for "no bid button located yet", and PlaceBidButtons does nothing
        // while it stays zero.
        blockPosition = Vector3.zero;
        // An empty string means no button is currently enlarged.
        lastBidEnlarged = string.Empty;

        // Each key is "btn" plus level plus suit, which UpdateBidButtons matches after stripping
        // the first three characters. Transform.Find returns null for a missing child, so every
        // one of these names must exist under the holder or Awake throws.
        Transform btns = bidcardBtnHolder.transform;
        bidButtons = new Dictionary<string, bidButton>()
        {
            { "btn1C", new bidButton(btns.Find("btn1C").gameObject, false, false, 1, BidSuit.C) },
            { "btn1D", new bidButton(btns.Find("btn1D").gameObject, false, false, 1, BidSuit.D) },
            { "btn1H", new bidButton(btns.Find("btn1H").gameObject, false, false, 1, BidSuit.H) },
            { "btn1S", new bidButton(btns.Find("btn1S").gameObject, false, false, 1, BidSuit.S) },
            { "btn1NT", new bidButton(btns.Find("btn1NT").gameObject, false, false, 1, BidSuit.NT) },
            { "btn2C", new bidButton(btns.Find("btn2C").gameObject, false, false, 2, BidSuit.C) },
            { "btn2D", new bidButton(btns.Find("btn2D").gameObject, false, false, 2, BidSuit.D) },
            { "btn2H", new bidButton(btns.Find("btn2H").gameObject, false, false, 2, BidSuit.H) },
            { "btn2S", new bidButton(btns.Find("btn2S").gameObject, false, false, 2, BidSuit.S) },
            { "btn2NT", new bidButton(btns.Find("btn2NT").gameObject, false, false, 2, BidSuit.NT) },
            { "btn3C", new bidButton(btns.Find("btn3C").gameObject, false, false, 3, BidSuit.C) },
            { "btn3D", new bidButton(btns.Find("btn3D").gameObject, false, false, 3, BidSuit.D) },
            { "btn3H", new bidButton(btns.Find("btn3H").gameObject, false, false, 3, BidSuit.H) },
            { "btn3S", new bidButton(btns.Find("btn3S").gameObject, false, false, 3, BidSuit.S) },
            { "btn3NT", new bidButton(btns.Find("btn3NT").gameObject, false, false, 3, BidSuit.NT) },
            { "btn4C", new bidButton(btns.Find("btn4C").gameObject, false, false, 4, BidSuit.C) },
            { "btn4D", new bidButton(btns.Find("btn4D").gameObject, false, false, 4, BidSuit.D) },
            { "btn4H", new bidButton(btns.Find("btn4H").gameObject, false, false, 4, BidSuit.H) },
            { "btn4S", new bidButton(btns.Find("btn4S").gameObject, false, false, 4, BidSuit.S) },
            { "btn4NT", new bidButton(btns.Find("btn4NT").gameObject, false, false, 4, BidSuit.NT) },
            { "btn5C", new bidButton(btns.Find("btn5C").gameObject, false, false, 5, BidSuit.C) },
            { "btn5D", new bidButton(btns.Find("btn5D").gameObject, false, false, 5, BidSuit.D) },
            { "btn5H", new bidButton(btns.Find("btn5H").gameObject, false, false, 5, BidSuit.H) },
            { "btn5S", new bidButton(btns.Find("btn5S").gameObject, false, false, 5, BidSuit.S) },
            { "btn5NT", new bidButton(btns.Find("btn5NT").gameObject, false, false, 5, BidSuit.NT) },
            { "btn6C", new bidButton(btns.Find("btn6C").gameObject, false, false, 6, BidSuit.C) },
            { "btn6D", new bidButton(btns.Find("btn6D").gameObject, false, false, 6, BidSuit.D) },
            { "btn6H", new bidButton(btns.Find("btn6H").gameObject, false, false, 6, BidSuit.H) },
            { "btn6S", new bidButton(btns.Find("btn6S").gameObject, false, false, 6, BidSuit.S) },
            { "btn6NT", new bidButton(btns.Find("btn6NT").gameObject, false, false, 6, BidSuit.NT) },
            { "btn7C", new bidButton(btns.Find("btn7C").gameObject, false, false, 7, BidSuit.C) },
            { "btn7D", new bidButton(btns.Find("btn7D").gameObject, false, false, 7, BidSuit.D) },
            { "btn7H", new bidButton(btns.Find("btn7H").gameObject, false, false, 7, BidSuit.H) },
            { "btn7S", new bidButton(btns.Find("btn7S").gameObject, false, false, 7, BidSuit.S) },
            { "btn7NT", new bidButton(btns.Find("btn7NT").gameObject, false, false, 7, BidSuit.NT) }
        };

        // The double, pass and redouble buttons; UpdateBidButtons never dims these.
        Transform specials = specialBtnHolder.transform;
        specialBidButtons = new Dictionary<string, specialBidButton>()
        {
            { "btnX", new specialBidButton(specials.Find("btnX").gameObject, false, Special.X) },
            { "btnPASS", new specialBidButton(specials.Find("btnPASS").gameObject, false, Special.PASS) },
            { "btnXX", new specialBidButton(specials.Find("btnXX").gameObject, false, Special.XX) }
        };

        // The partial buttons all carry level 1. The game buttons carry 3 for NT, 4 for hearts and
        // spades, and 5 for clubs and diamonds.
        miniBidButtons = new Dictionary<string, miniBidButton>()
        {
            { "partialNTBtn", new miniBidButton(partialBtnHolder.Find("partialNTBtn").gameObject, false, 1, BidSuit.NT) },
            { "partialDBtn", new miniBidButton(partialBtnHolder.Find("partialDBtn").gameObject, false, 1, BidSuit.D) },
            { "partialCBtn", new miniBidButton(partialBtnHolder.Find("partialCBtn").gameObject, false, 1, BidSuit.C) },
            { "partialHBtn", new miniBidButton(partialBtnHolder.Find("partialHBtn").gameObject, false, 1, BidSuit.H) },
            { "partialSBtn", new miniBidButton(partialBtnHolder.Find("partialSBtn").gameObject, false, 1, BidSuit.S) },
            { "gameNTBtn", new miniBidButton(gameBtnHolder.Find("gameNTBtn").gameObject, false, 3, BidSuit.NT) },
            { "gameDBtn", new miniBidButton(gameBtnHolder.Find("gameDBtn").gameObject, false, 5, BidSuit.D) },
            { "gameCBtn", new miniBidButton(gameBtnHolder.Find("gameCBtn").gameObject, false, 5, BidSuit.C) },
            { "gameHBtn", new miniBidButton(gameBtnHolder.Find("gameHBtn").gameObject, false, 4, BidSuit.H) },
            { "gameSBtn", new miniBidButton(gameBtnHolder.Find("gameSBtn").gameObject, false, 4, BidSuit.S) }
        };
    }

    private void Start()
    {
        // Mini and the mini practice, learning and replay modes keep only the mini box. Every other
        // mode keeps only the normal box.
        if (BidManagerRefs.bidManager.gameMode == FenroTor.Definitions.gamesMode.mini ||
            BidManagerRefs.bidManager.gameMode == FenroTor.Definitions.gamesMode.practiseMini ||
            BidManagerRefs.bidManager.gameMode == FenroTor.Definitions.gamesMode.learningMini ||
            BidManagerRefs.bidManager.gameMode == FenroTor.Definitions.gamesMode.replayMini)
        {
            DeactivateBidboxNormal();
        }
        else
        {
            DeactivateBidboxMini();
        }
    }

    public void DeactivateBidboxMini()
    {
        bidboxMiniHolder.SetActive(false);
    }

    public void DeactivateBidboxNormal()
    {
        bidboxNormalHolder.SetActive(false);
    }

    /// <summary>
    /// Slides the mini box 2.5 units down over 0.25 s. ShowBidboxMini tweens it back to local y 0,
    /// which is taken as the box's resting height.
    /// </summary>
    public void HideBidboxMini()
    {
        bidboxMiniHolder.transform.DOLocalMoveY(-2.5f, 0.25f);
    }

    public void ShowBidboxMini()
    {
        bidboxMiniHolder.transform.DOLocalMoveY(0f, 0.25f);
    }

    /// <summary>
    /// Same slide for the normal box, paired with ShowBidbox.
    /// </summary>
    public void HideBidbox()
    {
        bidboxNormalHolder.transform.DOLocalMoveY(-2.5f, 0.25f);
    }

    public void ShowBidbox()
    {
        bidboxNormalHolder.transform.DOLocalMoveY(0f, 0.25f);
    }

    public void UpdateBidButtons()
    {
        // The bid manager must already hold a last bid card. A card that is special or has Value 0
        // leaves every button as it is.
        BidCard bidcard = BidManagerRefs.bidManager.LastBidcard;


        // Rebuilds the button key without its "btn" prefix. For example, Value 2 and suit H give
        // "2H", which equals the Substring(3) of the key "btn2H".
        string ba = bidcard.Value.ToString() + bidcard.BidSuit.ToString(); //Ultimo bid

        if (!bidcard.IsSpecial && bidcard.Value != 0)
        {
            // Buttons are only ever dimmed here. Higher levels and higher suits are left
            // untouched, not re-enabled.
            foreach (var bidButton in bidButtons)
            {
                // The button that matches the last bid supplies the offset used to slide the row.
                if (ba == bidButton.Key.Substring(3))
                {
                    blockPosition = bidButton.Value.bidBtn.transform.localPosition;
                }

                // Every lower level is out of reach. For example, a last bid of 2H dims all five
                // 1-level buttons.
                if (bidButton.Value.range < bidcard.Value)
                {
                    Color tempColor = bidButton.Value.bidBtn.GetComponent<SpriteRenderer>().color;
                    tempColor.a = 0.5f;
                    bidButton.Value.bidBtn.GetComponent<SpriteRenderer>().color = tempColor;
                    // Half alpha marks the button as unavailable, and the disabled collider
                    // removes its hit area.
                    bidButton.Value.bidBtn.GetComponent<BoxCollider>().enabled = false;
                }
                else if (bidButton.Value.range == bidcard.Value)
                {
                    // At the same level, the last bid's suit and every suit below it are dimmed,
                    // in the order C < D < H < S < NT. For example, 2H dims 2C, 2D and 2H and
                    // leaves 2S and 2NT active; 2NT dims all five 2-level buttons.
                    switch (bidcard.BidSuit)
                    {
                        case BidSuit.C:
                            if (bidButton.Value.suit == BidSuit.C)
                            {
                                Color tempColor = bidButton.Value.bidBtn.GetComponent<SpriteRenderer>().color;
                                tempColor.a = 0.5f;
                                bidButton.Value.bidBtn.GetComponent<SpriteRenderer>().color = tempColor;
                                bidButton.Value.bidBtn.GetComponent<BoxCollider>().enabled = false;
                            }
                            break;
                        case BidSuit.D:
                            if (bidButton.Value.suit == BidSuit.C || bidButton.Value.suit == BidSuit.D)
                            {
                                Color tempColor = bidButton.Value.bidBtn.GetComponent<SpriteRenderer>().color;
                                tempColor.a = 0.5f;
                                bidButton.Value.bidBtn.GetComponent<SpriteRenderer>().color = tempColor;
                                bidButton.Value.bidBtn.GetComponent<BoxCollider>().enabled = false;
                            }
                            break;
                        case BidSuit.H:
                            if (bidButton.Value.suit == BidSuit.C || bidButton.Value.suit == BidSuit.D || bidButton.Value.suit == BidSuit.H)
                            {
                                Color tempColor = bidButton.Value.bidBtn.GetComponent<SpriteRenderer>().color;
                                tempColor.a = 0.5f;
                                bidButton.Value.bidBtn.GetComponent<SpriteRenderer>().color = tempColor;
                                bidButton.Value.bidBtn.GetComponent<BoxCollider>().enabled = false;
                            }
                            break;
                        case BidSuit.S:
                            if (bidButton.Value.suit == BidSuit.C || bidButton.Value.suit == BidSuit.D || bidButton.Value.suit == BidSuit.H || bidButton.Value.suit == BidSuit.S)
                            {
                                Color tempColor = bidButton.Value.bidBtn.GetComponent<SpriteRenderer>().color;
                                tempColor.a = 0.5f;
                                bidButton.Value.bidBtn.GetComponent<SpriteRenderer>().color = tempColor;
                                bidButton.Value.bidBtn.GetComponent<BoxCollider>().enabled = false;
                            }
                            break;
                        case BidSuit.NT:
                            if (bidButton.Value.suit == BidSuit.C || bidButton.Value.suit == BidSuit.D || bidButton.Value.suit == BidSuit.H || bidButton.Value.suit == BidSuit.S || bidButton.Value.suit == BidSuit.NT)
                            {
                                Color tempColor = bidButton.Value.bidBtn.GetComponent<SpriteRenderer>().color;
                                tempColor.a = 0.5f;
                                bidButton.Value.bidBtn.GetComponent<SpriteRenderer>().color = tempColor;
                                bidButton.Value.bidBtn.GetComponent<BoxCollider>().enabled = false;
                            }
                            break;
                    }
                }
            }
        }

        // Runs even when nothing was dimmed. So a pass or double re-issues the slide to the
        // previous bid's position, and does nothing before the first bid.
        PlaceBidButtons();
    }

    /// <summary>
    /// Local position, inside the button holder, of the last bid's button. It stays zero until a
    /// bid is found.
    /// </summary>
    Vector3 blockPosition;
    public void PlaceBidButtons()
    {
        if (blockPosition != Vector3.zero)
        {
            // The target x is the original x minus the blocked button's x minus 1. For example, an
            // original x of 0 and the 2H button at local x 6 give -7. With an unscaled holder,
            // that puts the button about one unit left of the holder's original spot.
            bidcardBtnHolder.transform.DOLocalMoveX(bidButtonsPosOri.x - blockPosition.x - 1, 0.35f).SetEase(Ease.OutBounce);
            bidButtonsPosBlocked = new Vector3(bidButtonsPosOri.x - blockPosition.x - 1, bidcardBtnHolder.transform.localPosition.y, bidcardBtnHolder.transform.localPosition.z);
            // The right limit marker shifts by the same amount, but its x is clamped to at least
            // 4. For example, an original x of 12 and a button x of 9 give 2, which becomes 4.
            Vector3 limitPos = limitRightPosOri + new Vector3(-(blockPosition.x + 1f), 0f, 0f);
            if (limitPos.x < 4f)
            {
                limitPos.x = 4f;
            }
            bidboxLimitRight.transform.DOLocalMove(limitPos, 0.35f);
        }
    }

    private string lastBidEnlarged;
    /// <summary>
    /// ReduceBidBtn runs first, so the previous button shrinks back before this one grows; tapping
    /// the same button twice leaves it enlarged only once. The name is recorded even when no
    /// dictionary holds it, in which case nothing is scaled and the next reduce only clears it.
    /// </summary>
    public void EnlargeBidBtn(GameObject go)
    {
        ReduceBidBtn();
        lastBidEnlarged = go.name;

        // Each kind of button has its own scale step (0.3, 0.15 and 0.2). ReduceBidBtn subtracts
        // the same step, so the scale returns exactly to where it was.
        if (bidButtons.ContainsKey(go.name))
        {
            bidButtons[go.name].enlarged = true;
            EnlargeBid(go, 0.3f);
        }
        else if (miniBidButtons.ContainsKey(go.name))
        {
            miniBidButtons[go.name].enlarged = true;
            EnlargeBid(go, 0.15f);
        }
        else if (specialBidButtons.ContainsKey(go.name))
        {
            specialBidButtons[go.name].enlarged = true;
            EnlargeBid(go, 0.2f);

        }
    }

    public void ReduceBidBtn()
    {
        if (lastBidEnlarged != string.Empty)
        {
            // The dictionaries are checked in the same order as in EnlargeBidBtn, so the matching
            // step is undone.
            if (bidButtons.ContainsKey(lastBidEnlarged))
            {
                ReduceBid(bidButtons[lastBidEnlarged].bidBtn, 0.3f);
                bidButtons[lastBidEnlarged].enlarged = false;
            }
            else if (miniBidButtons.ContainsKey(lastBidEnlarged))
            {
                ReduceBid(miniBidButtons[lastBidEnlarged].bidBtn, 0.15f);
                miniBidButtons[lastBidEnlarged].enlarged = false;
            }
            else if (specialBidButtons.ContainsKey(lastBidEnlarged))
            {
                ReduceBid(specialBidButtons[lastBidEnlarged].bidBtn, 0.2f);
                specialBidButtons[lastBidEnlarged].enlarged = false;
            }

            lastBidEnlarged = string.Empty;
        }
    }

    public void EnlargeBid(GameObject _go, float _scale)
    {
        // Plays the tap sound. The step is added to the x and y scale only, not to z, so an
        // EnlargeBid without a matching ReduceBid leaves the button larger for good.
        SoundManager.Instance.PlaySound(Sound.Tap, -1);
        _go.transform.localScale = new Vector3(_go.transform.localScale.x + _scale, _go.transform.localScale.y + _scale, _go.transform.localScale.z);
    }
    public void ReduceBid(GameObject _go, float _scale)
    {
        _go.transform.localScale = new Vector3(_go.transform.localScale.x - _scale, _go.transform.localScale.y - _scale, _go.transform.localScale.z);
    }
}
