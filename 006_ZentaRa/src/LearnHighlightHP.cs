/*
 * Highlights the HP display at one seat as a lesson step; only Execute acts, so skipping, undoing
 * or forwarding leaves the highlight as it is.
 */
using UnityEngine;
using ZentaRa.Model;

public class LearnHighlightHP : LearnTask
{
	private Position position;

	public LearnHighlightHP(Position _position, bool _waitForCompletion = true)
	{
		action = LearnAction.HighlightHp;
		overlap = false;
		waitForCompletion = _waitForCompletion;
		timeForCompletion = 0.6f;
		timeForForwarding = 0f;

		position = _position;
	}

	public override void Execute()
    {
        LearningManagerRefs.hpManager.HighlightHP(position);
	}

    public override void ExecuteImmediately()
    {
    }

    public override void Undo()
    {
    }

    public override void Forward()
    {
    }
}
