/*
 * Places the final contract as a lesson step: Execute runs the animated path of the bool overload,
 * while ExecuteImmediately and Forward run the instant path. Undo rolls the table back toward the
 * bidding view.
 */
using UnityEngine;
using ZentaRa.Bidding.ExtendedModel;
using DG.Tweening;
using ZentaRa.Model;

public partial class LearnPlaceContract : LearnTask
{
    private Contract contract;
    private Position playerPosition;
    private bool isMini;

    public LearnPlaceContract(Contract _contract, Position _playerPosition, bool _isMini = false, bool _waitForCompletion = true)
    {
        action = LearnAction.PlaceContract;
        overlap = false;
        waitForCompletion = _waitForCompletion;
        timeForCompletion = 1.5f;
        timeForForwarding = 0f;

        contract = _contract;
        playerPosition = _playerPosition;
        isMini = _isMini;
    }

    public override void Execute()
    {
        Execute(false);
    }

    public override void ExecuteImmediately()
    {
        Execute(true);
    }
    
    public override void Undo()
    {
        LearningManagerRefs.lessonTextManager.AlterPosition(false);
        LearningManagerRefs.learningManager.DealPlayed.setContract(new Contract("0C"));

        // Bidding must no longer be hidden once the contract is withdrawn.
        StateMachine.mustHideBidding = false;

        LearningManagerRefs.tableManager.LoadPlayTable(false, true);

        // The bid table and its summary come back only in lesson modes that include bidding; the
        // summary holder is made active and set back to full scale 1,1,1, so a play-only lesson
        // stays on the play table.
        if ((LearningManagerRefs.learningManager.LessonMode == LessonMode.Bid) ||
            (LearningManagerRefs.learningManager.LessonMode == LessonMode.BidPlay))
        {
            LearningManagerRefs.tableManager.LoadBidTable(true, false);
            LearningManagerRefs.tableManager.bidAbstractHolder.SetActive(true);
            LearningManagerRefs.tableManager.bidAbstractHolder.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public override void Forward()
    {
        Execute(true);
    }
}
