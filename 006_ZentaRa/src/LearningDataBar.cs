using UnityEngine;
using Resources = UnityEngine.Resources;
using System.Collections;
using ZentaRa.Utilities;
using ZentaRa.Model;
using DG.Tweening;
using TMPro;
using System.Collections.Generic;
using FenroTor.Values;
using FenroTor.Localization;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;
using FenroTor.Sound;

/// \brief This class handles the data bar on the learning scene
/// 
/// It uses external sprites for now but that may change in the future
///
public class LearningDataBar : MonoBehaviour
{
    private const string tracePrefix = "<b>[LEARN DATABAR]</b> - ";

    #region UNITY_OBJECTS_REFERENCES
    // The prefab containing contract mark
    private GameObject contractFulfillGO = null;
    
    
    /// \brief This RectTransform is used for in game
    /// checkers for defining who is over or under the contract
    public RectTransform overUnderTrickRT = null;

    /// \brief The object that keeps the win/lose counter and the contract marks under
    public GameObject handWinLoseHolder = null;

    /// \brief the label that say the NS score
    public TextMeshProUGUI labelNS = null;

    /// \brief the label that say the EW score
    public TextMeshProUGUI labelEW = null;

    /// \brief pe that holds the amount of wins
    /// in the tricks count for the NS team
    public TextMeshProUGUI winNS = null;

    /// \brief pe that holds the amount of wins
    /// in the tricks count for the EW team
    public TextMeshProUGUI winEW = null;
    #endregion

    /// \brief nothing special, just initialization
    [HideInInspector]
    public bool isInitializated = false;

    /// \brief whether the contract is fulfilled
    /// it must be kept track of when the user undos to return the fulfilled state
    private bool contractFulfilled = false;

    /// \brief accessor for the fulfilled state
    /// changing the state may have to trigger other parts of the UI
    /// so the setter does that job
    /// 
    /// \remarks this is useful on the tutorial too
    public bool ContractFulfilled
    {
        get { return contractFulfilled; } 
        set { contractFulfilled = value; }
    }

    /// \brief returns the declarer from the current BiddingManager
    Position Declarer
    { 
        get { return LearningManagerRefs.learningManager.Declarer; }
    }


    /// \brief Initialization
    void Awake()
    {
        isInitializated = false;

        LocalizatePositionLabels();
    }

    /// \brief localize the po sitions to make the UI more indicative
    private void LocalizatePositionLabels()
    {
        // Builds a two-letter tag from the first character of each localized seat name;
        // Substring(0,1) throws if a localized value is empty.
        labelNS.text = LocalizationManager.instance.GetTextValue("bid.North").Substring(0,1) + LocalizationManager.instance.GetTextValue("bid.South").Substring(0,1);
        labelEW.text = LocalizationManager.instance.GetTextValue("bid.East").Substring(0, 1) + LocalizationManager.instance.GetTextValue("bid.West").Substring(0, 1);
    }



    /// \brief Initializes the over/under and win/lose tricks indicators
    ///
    /// It places it under the contract spot in order to draw attention to the result of the contract
    /// with the presentation of the label of over/under if it succeeds or fails
    public void InitWinLose(GameObject _tableContract)
    {
        isInitializated = true;

        contractFulfillGO = _tableContract;

        // determines the bar position
        // very important to just 'FORCE' the object into the correct position after it's initialization
        overUnderTrickRT.anchoredPosition = (Vector2)LearningManagerRefs.tableManager.bidHolder.transform.InverseTransformPoint(_tableContract.GetComponent<RectTransform>().position) + new Vector2(overUnderTrickRT.rect.width/2, overUnderTrickRT.rect.height/2);

        // shows the element
        ShowWinLose(true);
    }


    /// \brief Shows or hides it with a fade in or out
    public void ShowWinLose(bool _show)
    {
        handWinLoseHolder.GetComponent<CanvasGroup>().DOFade(_show ? 1f : 0f, 0.5f);
    }


    /// \brief the main update routine for the win/lose bar
    /// 
    /// This method checks if the number of tricks from the declarer team is enough 
    /// to signal victory and if the number of tricks from the opposition team is also enough 
    /// to signal lose
    /// 
    /// If there's no enough to either win or lose the number of tricks until the collecting stops 
    /// is counted so this number can be compared to the over/under
    /// 
    /// \remarks this methods is called each time a new trick is collected on the bidding part of the tutorial
    /// if this was not clearified when the methods were named, now you now
    public IEnumerator UpdateTrickWinLose(bool _undoing = false, bool _immediately = false)
    {
        // wait for the finalization of the animation
        if (!_immediately)
          yield return new WaitForSeconds(Timing.autoCollectTricksDuration);

        // last trick collect only supports NS team
        RectTransform actualTrick = handWinLoseHolder.transform.FindChild("imgTrick" + (NumWinTricks(Position.N) + NumWinTricks(Position.S))).GetComponent<RectTransform>();
        
        
        // fills the trick circle from a small bar when
        // the collect starts
        // to a full red/blue circle that shows the NS/EW team
        // has one trick won
        // starts undid if this is an undo
        if (_undoing) {
            // A Y scale of 0.1 is the "not yet won" bar. A full 1.0 marks an NS trick and 0.5
            // marks an EW trick; RestoreTrickWinLose uses the same three values.
            actualTrick.localScale = new Vector3(1.0f, 0.1f, 1.0f);
        }
        else {
            // actualPlayer here is taken as the winner of the trick just collected, so NS wins
            // grow the marker to full height and EW wins to half.
            if (LearningManagerRefs.learningManager.StateMachine.actualPlayer == Position.N || LearningManagerRefs.learningManager.StateMachine.actualPlayer == Position.S)
                actualTrick.DOScaleY(1.0f, (_immediately) ? 0.0f : 0.35f).SetEase(Ease.OutBounce);
            else
                actualTrick.DOScaleY(0.5f, (_immediately) ? 0.0f : 0.35f).SetEase(Ease.OutBounce);

            // updates the counter that shows the number of tricks won
            UpdateTrickWinLoseCounter ();

            // only to lessen the pain of the eyes
            // a boolean that prevents this code to run unexpectedly by a 'Skip' method
            if (!_immediately) {
                // A contract needs its level plus the six-trick book. For example, a 3-level
                // contract needs 9 tricks.
                int tricksToGo = LearningManagerRefs.learningManager.Contract.getValueContract () + 6;

                // verifies if the team has enough tricks to win the contract
                if (!ContractFulfilled) {
                    // PAIR/NORTH/SOUTH POINT OF VIEW
                    if (Declarer == Position.N || Declarer == Position.S) {
                        // Equality rather than >= fires the fulfilled animation exactly once, on
                        // the trick that reaches the target. NumWinTricks(North) returns the whole
                        // NS pair total.
                        if (NumWinTricks (Position.N) == tricksToGo) {
                            StartCoroutine (ContractFulfill ());
                            yield break;
                        }
                    }

                }
                // Checked again because the NS branch may not apply. Only one pair can be
                // declarer, so at most one branch ever starts ContractFulfill.
                if (!ContractFulfilled) {
                    // IMPAR/EAST/WEST POINT OF VIEW
                    if (Declarer == Position.E || Declarer == Position.W) {
                        if (NumWinTricks (Position.E) == tricksToGo) {
                            StartCoroutine (ContractFulfill ());
                            yield break;
                        }
                    }

                }

                // This is reached only when the contract was not just fulfilled. TrickUnderOver
                // itself decides whether an over or under count is shown.
                StartCoroutine (TrickUnderOver ());
            }
        }
    }

    /// \brief updates the label in the tricks won indicator
    public void UpdateTrickWinLoseCounter()
    {
        // Passing East returns the EW pair total, the same as passing West.
        int tNS = NumWinTricks(Position.N);
        int tEW = NumWinTricks(Position.E);
        winNS.text = "" + tNS.ToString();
        winEW.text = "" + tEW.ToString();
    }

    /// \brief starts the contract fulfilled animation
    private IEnumerator ContractFulfill()
    {
        yield return new WaitForSeconds(0.5f);
        GameObject toAnim = Instantiate(contractFulfillGO);
        Image contractImg = toAnim.transform.FindChild("contract").GetComponent<Image>();
        // The sprite path is built from the contract's string form. If no such resource exists,
        // Load returns null and the image shows no sprite.
        contractImg.sprite = Resources.Load<Sprite>("Sprites/Common/BidCards/" + LearningManagerRefs.learningManager.Contract.ToString() + "BiddingBidBidCard");
        Color colorTemp = contractImg.color;
        colorTemp.a = 0f;
        contractImg.color = colorTemp;
        // Alpha starts at 0 and colorTemp keeps alpha 1 as the tween target. Looping twice in Yoyo
        // makes the copy flash in and back out before it is destroyed.
        colorTemp.a = 1f;

        SoundManager.Instance.PlaySound(Sound.ContractFullfill);

        contractImg.DOColor(colorTemp, 0.2f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutSine).OnComplete(() => {
            GameObject.Destroy(toAnim);
        });
        contractFulfillGO.transform.DOScale(contractFulfillGO.transform.localScale + new Vector3(0.25f, 0.25f, 0.25f), 0.2f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutSine);
        
        // Set after the animations start. UpdateTrickWinLose reads this flag, so later tricks skip
        // the fulfilled check and go to over/under counting.
        ContractFulfilled = true;
    }



    /// \brief animates the amount of tricks missing/excess for contract fulfill
    private IEnumerator TrickUnderOver()
    {
        int tricksToGo = LearningManagerRefs.learningManager.Contract.getValueContract () + 6;
        TextMeshProUGUI txtOUT = handWinLoseHolder.GetComponent<TextMeshProUGUI>();
        bool showCounter = false;

        // OVER TRICK COUNT
        if (IsDeclarerTeamWinner() && NumWinTricks(Declarer) > tricksToGo)
        {
            SoundManager.Instance.PlaySound(Sound.PlusOne);
            txtOUT.text = "+" + (NumWinTricks(Declarer) - tricksToGo);
            showCounter = true;
        }

        // UNDER TRICK COUNT
        else if (!IsDeclarerTeamWinner() && NumWinTricks(Utils.nextPlayer(Declarer)) > ( 13 - tricksToGo) )
        {
            SoundManager.Instance.PlaySound(Sound.MinusOne);
            txtOUT.text = (13 - tricksToGo - NumWinTricks(Utils.nextPlayer(Declarer))).ToString();
            showCounter = true;
        }
       
        // Shows the counter only when there are over or under tricks
        if (showCounter)
        {
            // Pops the label in, holds it for 0.5 s, then shrinks and fades it out again, so the
            // counter is visible only briefly.
            txtOUT.DOScale(1.0f, 0.35f);
            txtOUT.DOFade(1.0f, 0.35f);
            yield return new WaitForSeconds(0.5f);
            txtOUT.DOScale(0.0f, 0.35f);
            txtOUT.DOFade(0.0f, 0.35f);
        }
    }

    /// \brief Restores the tricks indicator based on how many tricks we have on the deck
    public void RestoreTrickWinLose()
    {
        List<Trick> tricks = LearningManagerRefs.learningManager.StateMachine.playedTricks;

        // Restore states (win/loss)
        for (int t = 0; t < 13; t++)
        {
            RectTransform trickRT = handWinLoseHolder.transform.FindChild("imgTrick" + (t + 1)).GetComponent<RectTransform>();

            if (t < tricks.Count)
            {
                if (tricks[t].Complete)
                {
                    // logic that places the collect side of the cards based on
                    // the winner on that specific hand
                    if (tricks[t].Winner == Position.N || tricks[t].Winner == Position.S)
                        trickRT.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    else
                        trickRT.localScale = new Vector3(1.0f, 0.5f, 1.0f);
                }
                else
                {
                    // A trick still being played counts as not yet won.
                    trickRT.localScale = new Vector3(1.0f, 0.1f, 1.0f);
                }

            }
            else
            {
                trickRT.localScale = new Vector3(1.0f, 0.1f, 1.0f);
            }
        }
        
        // updates the counter
        this.UpdateTrickWinLoseCounter();
    }

    /// \brief Returns the true if the win lose GameObject is visible
    public bool IsWinLoseVisible()
    {
        // Any alpha above zero, including partway through a fade, counts as visible.
        return (handWinLoseHolder.GetComponent<CanvasGroup>().alpha == 0) ? false : true;
    }



    /// \brief returns the amount of tricks from a team
    private int NumWinTricks(Position _position)
    {
        // The two seats of a pair share one counter, so passing either partner gives the same
        // result.
        if (_position == Position.N || _position == Position.S)
            return LearningManagerRefs.learningManager.StateMachine.numTricksNS;
        else
            return LearningManagerRefs.learningManager.StateMachine.numTricksWE;
    }


    /// \brief whether the declarer team is the winning pair of the actual hand on the deck
    private bool IsDeclarerTeamWinner()
    {
        // Relies on actualPlayer being the winner of the last trick at the time this runs.
        if (LearningManagerRefs.learningManager.StateMachine.actualPlayer == Declarer)
            return true;
        if (LearningManagerRefs.learningManager.StateMachine.actualPlayer == Utils.partner(Declarer))
            return true;

        return false;
    }
}
