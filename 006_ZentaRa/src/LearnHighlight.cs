/*
 * Highlights the given cards at a position through the learning manager without holding the
 * sequence. Skipping ahead stops the highlight coroutine, then completes every tween already
 * stored in each array, and finally has the manager clear the stored list.
 */
using DG.Tweening;
using ZentaRa.Model;

public class LearnHighlight : LearnTask
{
	private Position position;
    private string[] cards;
    private float delay;
    private float duration;


	public LearnHighlight(Position _position, string[] _cards, float _delay, float _duration, bool _overlap = true)
	{
		action = LearnAction.Highlight;
		overlap = _overlap;
		waitForCompletion = false;
		timeForCompletion = 0;

		position = _position;
		cards = _cards;
		delay = _delay;
		duration = _duration;
	}

	public override void Execute()
	{
		LearningManagerRefs.learningManager.HighlightCardWrapper(position, cards, delay, duration, false);
	}

	public override void Forward()
	{
		LearningManagerRefs.learningManager.StopHighlightCoroutine();
		foreach (DG.Tweening.Tweener[] arr in LearningManagerRefs.learningManager.highlightAnims)
		{
			foreach (DG.Tweening.Tweener tween in arr)
			{
				tween.Complete();
			}
		}
		LearningManagerRefs.learningManager.ClearHighlightAnimsList();
	}
}
