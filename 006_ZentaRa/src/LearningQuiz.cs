/*
 * Builds multiple-choice quiz panels for a lesson, with answers shown as bid cards, play cards,
 * numbers or text. Each InitQuiz overload selects the matching button holder through SetMode and
 * clones that holder's reference button once per option. It wires each clone to RightAnswer or
 * WrongAnswer by the option's bool, then shows the panel and enables input. A right answer closes
 * the quiz, destroys the clones and hands control back to the lesson state machine; a wrong answer
 * only shakes the pressed button. InitButtonsLayout reads learningManager through
 * LearningManagerRefs, so that class's Awake must already have run.
 */
using FenroTor.Functions;
using FenroTor.Sound;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Utilities;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Card = ZentaRa.Model.Card;

public class LearningQuiz : MonoBehaviour
{
    public GameObject quizHolder;
    public GameObject quizHeaderHolder;
    public TMPro.TextMeshProUGUI questionTxt;
    public GameObject biddingBtnsHolder;
    public GameObject playcardBtnsHolder;
    public GameObject numberBtnsHolder;
    public GameObject textBtnsHolder;
    public GameObject bidBtnReference;
    public GameObject playcardBtnReference;
    public GameObject numberBtnReference;
    public GameObject textBtnReference;
    public GameObject quizBackground;

    /// <summary>
    /// Padding is set here in Awake, before ConfigLayout in Start turns the layout groups and the
    /// size fitter on.
    /// </summary>
    void Awake()
    {
        InitLayout();
    }


    void Start()
    {
        ConfigLayout();
    }

    public void InitLayout()
    {
        // Padding is 2% of screen width, rounded by Convert.ToInt32. A 1920 px wide screen gives
        // 38.4, so 38 px; header spacing is then 19 and the divider 9.5 px tall.
        int padding = Convert.ToInt32(ResolutionManager.Instance.ScreenSizePx.x * 0.02f);
        quizHolder.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(padding, padding, padding, padding);
        quizHeaderHolder.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(0, 0, 0, padding);
        quizHeaderHolder.GetComponent<VerticalLayoutGroup>().spacing = padding * 0.5f;
        // The divider is found by child name, so renaming 'DividerImg' in the scene makes Find
        // return null and this line throw.
        quizHeaderHolder.transform.Find("DividerImg").GetComponent<LayoutElement>().preferredHeight = padding * 0.25f;
    }

    /// <summary>
    /// Sizes the reference buttons that every clone copies, then deactivates them so only the
    /// activated clones made by InitQuiz appear. Bid and number buttons are square at 7% of screen
    /// width, which is 134.4 px on a 1920 px screen. Play-card buttons are 1.3 times
    /// learningManager's OriginalCellSize.
    /// </summary>
    public void InitButtonsLayout()
    {
        ZentaRa.Debug.Log ("buttons size " + bidBtnReference.GetComponent<RectTransform>().rect.height + " buttons size " + bidBtnReference.GetComponent<Image>().preferredHeight);
        
        bidBtnReference.GetComponent<LayoutElement>().preferredWidth = ResolutionManager.Instance.ScreenSizePx.x * 0.07f;
        bidBtnReference.GetComponent<LayoutElement>().preferredHeight = ResolutionManager.Instance.ScreenSizePx.x * 0.07f;
        bidBtnReference.SetActive(false);

        playcardBtnReference.GetComponent<LayoutElement>().preferredWidth = LearningManagerRefs.learningManager.OriginalCellSize.x * 1.3f;
        playcardBtnReference.GetComponent<LayoutElement>().preferredHeight = LearningManagerRefs.learningManager.OriginalCellSize.y * 1.3f;
        playcardBtnReference.SetActive(false);

        numberBtnReference.GetComponent<LayoutElement>().preferredWidth = ResolutionManager.Instance.ScreenSizePx.x * 0.07f;
        numberBtnReference.GetComponent<LayoutElement>().preferredHeight = ResolutionManager.Instance.ScreenSizePx.x * 0.07f;
        numberBtnReference.SetActive(false);
    }

    /// <summary>
    /// Sets a gap of 1.5% of screen width between buttons in every holder, 28.8 px at 1920 px wide.
    /// Then switches on the three horizontal groups, the quiz's vertical group and its
    /// ContentSizeFitter.
    /// </summary>
    void ConfigLayout()
    {
        HorizontalLayoutGroup biddingBtnsHolderLayout = biddingBtnsHolder.GetComponent<HorizontalLayoutGroup>();
        biddingBtnsHolderLayout.spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.015f;
        biddingBtnsHolderLayout.enabled = true;

        HorizontalLayoutGroup playcardBtnsHolderLayout = playcardBtnsHolder.GetComponent<HorizontalLayoutGroup>();
        playcardBtnsHolderLayout.spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.015f;
        playcardBtnsHolderLayout.enabled = true;

        HorizontalLayoutGroup numberBtnsHolderLayout = numberBtnsHolder.GetComponent<HorizontalLayoutGroup>();
        numberBtnsHolderLayout.spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.015f;
        numberBtnsHolderLayout.enabled = true;

        VerticalLayoutGroup textBtnsHolderLayout = textBtnsHolder.GetComponent<VerticalLayoutGroup>();
        textBtnsHolderLayout.spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.015f;

        quizHolder.GetComponent<VerticalLayoutGroup>().enabled = true;
        quizHolder.GetComponent<ContentSizeFitter>().enabled = true;
    }

    /// <summary>
    /// Activates one of the four button holders for the mode, then positions the panel; a value
    /// outside the five cases changes nothing. MiniBidding and Bidding share the bid holder and
    /// differ only in MoveQuiz and in the sprites InitQuiz loads.
    /// </summary>
    void SetMode(LearnQuizMode _mode)
    {
        switch (_mode)
        {
            case LearnQuizMode.MiniBidding:
                biddingBtnsHolder.SetActive(true);
                playcardBtnsHolder.SetActive(false);
                numberBtnsHolder.SetActive(false);
                textBtnsHolder.SetActive(false);
                MoveQuiz(_mode);
                break;
            case LearnQuizMode.Bidding:
                biddingBtnsHolder.SetActive(true);
                playcardBtnsHolder.SetActive(false);
                numberBtnsHolder.SetActive(false);
                textBtnsHolder.SetActive(false);
                MoveQuiz(_mode);
                break;
            case LearnQuizMode.Cardplay:
                biddingBtnsHolder.SetActive(false);
                playcardBtnsHolder.SetActive(true);
                numberBtnsHolder.SetActive(false);
                textBtnsHolder.SetActive(false);
                MoveQuiz(_mode);
                break;
            case LearnQuizMode.Number:
                biddingBtnsHolder.SetActive(false);
                playcardBtnsHolder.SetActive(false);
                numberBtnsHolder.SetActive(true);
                textBtnsHolder.SetActive(false);
                MoveQuiz(_mode);
                break;
            case LearnQuizMode.Text:
                biddingBtnsHolder.SetActive(false);
                playcardBtnsHolder.SetActive(false);
                numberBtnsHolder.SetActive(false);
                textBtnsHolder.SetActive(true);
                MoveQuiz(_mode);
                break;
        }
    }

    /// <summary>
    /// The mode argument picks both the holder SetMode activates and the sprite set, while clones
    /// are always parented in bidBtnReference's holder.
    /// </summary>
    public void InitQuiz(LearnQuizMode _mode, string _question, Dictionary<BidCard, bool> _bidcardOptions)
    {
        SetMode(_mode);

        questionTxt.text = _question;

        foreach (KeyValuePair<BidCard, bool> option in _bidcardOptions)
        {
            // Parenting under the reference's own parent puts the clone in the same layout group.
            // Renaming from the key replaces the name copied from the reference, so DeleteButtons'
            // 'Reference' filter does not spare the clone.
            GameObject newBidBtn = Instantiate(bidBtnReference);
            newBidBtn.SetActive(true);
            newBidBtn.transform.SetParent(bidBtnReference.transform.parent);
            newBidBtn.name = option.Key.ToString() + "Btn";

            if (_mode == LearnQuizMode.MiniBidding)
            {
                // Mini sprites are chosen by Value + 6. A value of 2 gives 8, below 9, so
                // 'partial' plus the suit name is loaded; a value of 3 gives 9, so the 'game'
                // sprite is used.
                newBidBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/1Dp/Bidbox/Mini/" + (option.Key.Value + 6 < 9 ? "partial" : "game") + option.Key.BidSuit.ToString());
            }
            else
            {
                newBidBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Common/BidCards/" + option.Key.ToString() + "BiddingBidBidCard");
            }
            

            if (option.Value)
            {
                // newBidBtn is declared inside the loop, so each listener captures its own clone
                // and animates the button that was pressed.
                newBidBtn.GetComponent<Button>().onClick.AddListener(() => RightAnswer(newBidBtn.GetComponent<RectTransform>()));
            }
            else
            {
                newBidBtn.GetComponent<Button>().onClick.AddListener(() => WrongAnswer(newBidBtn.GetComponent<RectTransform>()));
            }
        }

        // The panel is shown and made clickable only after every clone exists.
        ShowQuiz(true);
        ActivateQuiz(true);
    }
    public void InitQuiz(string _question, Dictionary<Card, bool> _playcardOptions)
    {
        SetMode(LearnQuizMode.Cardplay);

        questionTxt.text = _question;

        foreach (KeyValuePair<Card, bool> option in _playcardOptions)
        {
            GameObject newPlaycardBtn = Instantiate(playcardBtnReference);
            newPlaycardBtn.SetActive(true);
            newPlaycardBtn.transform.SetParent(playcardBtnReference.transform.parent);
            newPlaycardBtn.name = option.Key.ToString() + "Btn";
            // The card value is converted to int and passed to Utils.getSymbolValue for the label.
            // The label and the suit icon share the colour looked up by suit in suitColors. The
            // icon sprite is the suit name plus 'White' under Sprites/Common/Suits.
            newPlaycardBtn.transform.Find("value").GetComponent<TMPro.TextMeshProUGUI>().text = Utils.getSymbolValue(Convert.ToInt32(option.Key.Value));
            newPlaycardBtn.transform.Find("value").GetComponent<TMPro.TextMeshProUGUI>().color = FenroTor.Values.Colors.suitColors[option.Key.Suit];
            newPlaycardBtn.transform.Find("suit").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Common/Suits/" + option.Key.Suit.ToString() + "White");
            newPlaycardBtn.transform.Find("suit").GetComponent<Image>().color = FenroTor.Values.Colors.suitColors[option.Key.Suit];

            if (option.Value)
            {
                newPlaycardBtn.GetComponent<Button>().onClick.AddListener(() => RightAnswer(newPlaycardBtn.GetComponent<RectTransform>()));
            }
            else
            {
                newPlaycardBtn.GetComponent<Button>().onClick.AddListener(() => WrongAnswer(newPlaycardBtn.GetComponent<RectTransform>()));
            }
        }

        ShowQuiz(true);
        ActivateQuiz(true);
    }
    /// <summary>
    /// Same flow as the other overloads, with the number itself as each label. The numbers are
    /// dictionary keys, so no two buttons repeat a value.
    /// </summary>
    public void InitQuiz(string _question, Dictionary<int, bool> _numberOptions)
    {
        SetMode(LearnQuizMode.Number);

        questionTxt.text = _question;

        foreach (KeyValuePair<int, bool> option in _numberOptions)
        {
            GameObject newNumberBtn = Instantiate(numberBtnReference);
            newNumberBtn.SetActive(true);
            newNumberBtn.transform.SetParent(numberBtnReference.transform.parent);
            newNumberBtn.name = option.Key.ToString() + "Btn";
            newNumberBtn.transform.Find("value").GetComponent<TMPro.TextMeshProUGUI>().text = option.Key.ToString();

            if (option.Value)
            {
                newNumberBtn.GetComponent<Button>().onClick.AddListener(() => RightAnswer(newNumberBtn.GetComponent<RectTransform>()));
            }
            else
            {
                newNumberBtn.GetComponent<Button>().onClick.AddListener(() => WrongAnswer(newNumberBtn.GetComponent<RectTransform>()));
            }
        }

        ShowQuiz(true);
        ActivateQuiz(true);
    }
    /// <summary>
    /// Text answers go into a vertical holder. The clone's own TextMeshProUGUI shows the key,
    /// unlike card and number buttons, which write to a child named 'value'.
    /// </summary>
    public void InitQuiz(string _question, Dictionary<string, bool> _textOptions)
    {
        SetMode(LearnQuizMode.Text);

        questionTxt.text = _question;

        foreach (KeyValuePair<string, bool> option in _textOptions)
        {
            GameObject newTextBtn = Instantiate(textBtnReference);
            newTextBtn.SetActive(true);
            newTextBtn.transform.SetParent(textBtnReference.transform.parent);
            newTextBtn.name = option.Key.ToString() + "Btn";
            newTextBtn.GetComponent<TMPro.TextMeshProUGUI>().text = option.Key.ToString();

            if (option.Value)
            {
                newTextBtn.GetComponent<Button>().onClick.AddListener(() => RightAnswer(newTextBtn.GetComponent<RectTransform>()));
            }
            else
            {
                newTextBtn.GetComponent<Button>().onClick.AddListener(() => WrongAnswer(newTextBtn.GetComponent<RectTransform>()));
            }
        }

        ShowQuiz(true);
        ActivateQuiz(true);
    }

    /// <summary>
    /// The sound plays at once; closing the quiz and the state machine call happen in the callback
    /// handed to Animations.BtnPress. The target is named by the string 'ForceFreeTaskState' with
    /// 1.5 as the delay argument, so renaming that method is not caught at compile time.
    /// </summary>
    void RightAnswer(RectTransform _button)
    {
        SoundManager.Instance.PlaySound(Sound.GoodResult);

        Animations.BtnPress(_button, () =>
        {
            CloseQuiz();
            LearningManagerRefs.learningManager.StateMachine.Invoke("ForceFreeTaskState", 1.5f);
        });
    }
    /// <summary>
    /// A wrong answer leaves the quiz open and clickable so another option can be picked. The
    /// pressed button shakes for 1 second, mostly sideways (strength 5 on x, 0.05 on y), with 10
    /// vibrations and zero randomness.
    /// </summary>
    void WrongAnswer(RectTransform _button)
    {
        SoundManager.Instance.PlaySound(Sound.Error);

        Animations.BtnPress(_button, () => 
        {
            _button.DOShakePosition(1, new Vector3(5, 0.05f, 0), 10, 0, false);
        });
    }

    /// <summary>
    /// Input is cut first so no clicks reach buttons while they are removed. DeleteButtons then
    /// clears the clones from the holder it finds, ready for the next InitQuiz.
    /// </summary>
    public void CloseQuiz()
    {
        ActivateQuiz(false);
        ShowQuiz(false);
        DeleteButtons();
    }

    /// <summary>
    /// ShowQuiz controls visibility (background and alpha) and ActivateQuiz controls input, so a
    /// panel can be visible without being clickable.
    /// </summary>
    public void ShowQuiz(bool _show)
    {
        quizBackground.SetActive(_show);
        quizHolder.GetComponent<CanvasGroup>().alpha = _show ? 1 : 0;
    }

    void ActivateQuiz(bool _activate)
    {
        quizHolder.GetComponent<CanvasGroup>().blocksRaycasts = _activate;
        quizHolder.GetComponent<CanvasGroup>().interactable = _activate;
    }

    /// <summary>
    /// Offsets move the panel down by a fraction of screen width. Bidding sits 12.5% lower (240 px
    /// on a 1920 px screen) and Cardplay 25% lower (480 px). The other modes leave anchoredPosition
    /// alone, so the panel keeps the previous quiz's offset.
    /// </summary>
    void MoveQuiz(LearnQuizMode _mode)
    {
        switch (_mode)
        {
            case LearnQuizMode.MiniBidding:
                break;
            case LearnQuizMode.Bidding:
                quizHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -ResolutionManager.Instance.ScreenSizePx.x * 0.125f);
                break;
            case LearnQuizMode.Cardplay:
                quizHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -ResolutionManager.Instance.ScreenSizePx.x * 0.25f);
                break;
            case LearnQuizMode.Number:
                break;
            case LearnQuizMode.Text:
                break;
        }
    }

    /// <summary>
    /// Each holder keeps its reference button as a child, so a count above 1 means clones are
    /// present. Each call clears only the first such holder in the order bidding, playcard, number,
    /// text.
    /// </summary>
    void DeleteButtons()
    {
        GameObject holderToDelete = null;

        if (biddingBtnsHolder.transform.childCount > 1)
        {
            holderToDelete = biddingBtnsHolder;
        }
        else if (playcardBtnsHolder.transform.childCount > 1)
        {
            holderToDelete = playcardBtnsHolder;
        }
        else if (numberBtnsHolder.transform.childCount > 1)
        {
            holderToDelete = numberBtnsHolder;
        }
        else if (textBtnsHolder.transform.childCount > 1)
        {
            holderToDelete = textBtnsHolder;
        }

        if (holderToDelete != null)
        {
            // Children are gathered first and destroyed in a second pass. The slot for a child
            // whose name contains 'Reference' stays null and is skipped, so the template survives.
            GameObject[] bidBtnsToDelete = new GameObject[holderToDelete.transform.childCount];

            for (int i = 0; i < holderToDelete.transform.childCount; i++)
            {
                if (!holderToDelete.transform.GetChild(i).name.Contains("Reference"))
                {
                    bidBtnsToDelete[i] = holderToDelete.transform.GetChild(i).gameObject;
                }
            }

            for (int j = 0; j < bidBtnsToDelete.Length; j++)
            {
                if (bidBtnsToDelete[j] != null)
                {
                    Destroy(bidBtnsToDelete[j]);
                }
            }
        }
    }

}
