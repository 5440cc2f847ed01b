/*
 * Adds one bid card to the bidding summary as a lesson step and keeps the created transform, so
 * Undo removes exactly that card.
 */
using UnityEngine;
using DG.Tweening;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;

public class LearnBidcard : LearnTask
{
    private BidCard bidcard;
    
    public LearnBidcard(BidCard _bidcard, bool _waitForCompletion = true)
    {
        action = LearnAction.PlayBidcard;
        overlap = false;
        waitForCompletion = _waitForCompletion;
        timeForCompletion = 0.50f;
        timeForForwarding = 0f;

        bidcard = _bidcard;
    }

    private Transform generatedBidcard;

    public override void Execute()
    {
        // The card animation gets 95% of the step's time, 0.475 s of 0.50 s, so it ends just
        // before the step counts as done.
        generatedBidcard = LearningManagerRefs.bidAbstractManager.AddBidcard(bidcard, timeForCompletion * 0.95f);
    }

    public override void ExecuteImmediately()
    {
        generatedBidcard = LearningManagerRefs.bidAbstractManager.AddBidcard(bidcard, 0f);
    }
    
    public override void Undo()
    {
        LearningManagerRefs.bidAbstractManager.RemoveBidcard(generatedBidcard, 0f);
    }

    public override void Forward()
    {
    }
}
