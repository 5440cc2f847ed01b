/*
 * Loads the bid table and shows the bid summary as a lesson step, animated from Execute and
 * instant from ExecuteImmediately and Forward; Undo reverses both calls.
 */
using UnityEngine;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;

public class LearnShowBidabstract : LearnTask
{
    public LearnShowBidabstract(bool _waitForCompletion = true)
	{
		action = LearnAction.PlayBidcard;
		overlap = false;
		waitForCompletion = _waitForCompletion;
		// A non-waiting step takes no time, so the next step starts at once.
		timeForCompletion = _waitForCompletion ? 0.75f : 0f;
		timeForForwarding = 0f;
	}

	public override void Execute()
	{
        LearningManagerRefs.tableManager.LoadBidTable(true, false);
        LearningManagerRefs.bidAbstractManager.ShowBidAbstract(true, false);
	}

    public override void ExecuteImmediately()
    {
        LearningManagerRefs.tableManager.LoadBidTable(true, false);
        LearningManagerRefs.bidAbstractManager.ShowBidAbstract(true, true);
    }
    
    public override void Undo()
    {
        // Undo changes the stored completion time to 0.5 s, so later reads of GetCompletionTime on
        // this task return that value, even for a step built non-waiting.
        timeForCompletion = 0.5f;
        LearningManagerRefs.tableManager.LoadBidTable(false, true);
        LearningManagerRefs.bidAbstractManager.ShowBidAbstract(false, false);
    }

    public override void Forward()
    {
        LearningManagerRefs.tableManager.LoadBidTable(true, false);
        LearningManagerRefs.bidAbstractManager.ShowBidAbstract(true, true);
    }
}
