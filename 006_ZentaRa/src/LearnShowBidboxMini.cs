/*
 * Shows or hides the mini bid box as a lesson step, animated on Execute and instant on
 * ExecuteImmediately and Forward.
 */
using UnityEngine;
using ZentaRa.Model;

public class LearnShowBidboxMini : LearnTask
{
	private bool show;

	public LearnShowBidboxMini(bool _show, bool _waitForCompletion = true)
	{
		action = LearnAction.HighlightHp;
		overlap = false;
		waitForCompletion = _waitForCompletion;
		timeForCompletion = 0.6f;
		timeForForwarding = 0f;

		show = _show;
	}

	public override void Execute()
    {
        LearningManagerRefs.bidboxManager.ShowBidboxMini(show, false);
    }

    public override void ExecuteImmediately()
    {
        LearningManagerRefs.bidboxManager.ShowBidboxMini(show, true);
    }
    
    public override void Undo()
	{
        // Undo applies the opposite of show instantly, so a step that showed the box hides it, and
        // the other way round.
        LearningManagerRefs.bidboxManager.ShowBidboxMini(!show, true);
    }

    public override void Forward()
    {
        LearningManagerRefs.bidboxManager.ShowBidboxMini(show, true);
    }
}
