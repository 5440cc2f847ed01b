/*
 * Highlights bid box cards for the given suits and bid type, after a delay and for a duration, as
 * a lesson step that may overlap other steps by default.
 */
using UnityEngine;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using DG.Tweening;

public class LearnHiglightBidboxCard : LearnTask
{
	private string[] bidsuits;
	private string bidtype;
	private float delay;
	private float duration;

	public LearnHiglightBidboxCard(string[] _bidsuits, string _type, float _delay, float _duration, bool _overlap = true)
	{
		action = LearnAction.HighlightBidboxCard;
		overlap = _overlap;
		waitForCompletion = true;
		timeForCompletion = 0.2f;

		bidsuits = _bidsuits;
		bidtype = _type;
		delay = _delay;
		duration = _duration;
	}

	public override void Execute()
	{
		LearningManagerRefs.bidboxManager.HighlightBidboxCards(bidsuits, bidtype, delay, duration);
    }

    public override void Forward()
    {
        // Forward finishes every running highlight animation at once, then empties the manager's
        // list so finished sequences are not completed again.
        foreach (Sequence s in LearningManagerRefs.bidboxManager.highlightBidboxAnims)
        {
            s.Complete();
        }
        LearningManagerRefs.bidboxManager.ClearHighlightBidboxAnimsList();
    }
}
