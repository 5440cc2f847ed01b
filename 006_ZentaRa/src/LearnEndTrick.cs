using DG.Tweening;

/// <summary>
/// Step that closes the current trick and advances actualTrick by one.
/// </summary>
public class LearnEndTrick : LearnTask
{
	public LearnEndTrick()
	{
		action = LearnAction.EndTrick;
		overlap = false;
		waitForCompletion = true;
		timeForCompletion = 1.5f;
		timeForForwarding = 0;
	}

	public override void Execute()
	{
		LearningManagerRefs.learningManager.EndTrick(false);
		StateMachine.actualTrick++;
	}

	// Called when moving forward
	public override void ExecuteImmediately()
	{
		LearningManagerRefs.learningManager.EndTrick(true);
		StateMachine.actualTrick++;
	}

	public override void Undo()
	{
		// Undo sets hasUndoedEndTrick so the next card Undo does not step actualPlayer back again.
		StateMachine.actualTrick--;
		LearningManagerRefs.learningManager.UndoEndTrick();
		StateMachine.hasUndoedEndTrick = true;
	}

	/// <summary>
	/// While the trick holder is still removing cards, Forward does nothing.
	/// </summary>
	public override void Forward()
	{
		// If it is still removing cards, don't do anything
		if (LearningManagerRefs.learningManager.RemoveTrickHolderCardsStarted)
		{
			return;
		}
		// If it is in the middle of a PlayCardSequence:
		if (LearningManagerRefs.learningManager.resetPlayCardSequence != null)
		{
			if (LearningManagerRefs.learningManager.resetPlayCardSequence.IsPlaying())
			{
				LearningManagerRefs.learningManager.resetPlayCardSequence.Complete();
			}
			else {
				LearningManagerRefs.learningManager.StopResetPlayCardCoroutine();
				LearningManagerRefs.learningManager.StartCoroutine(LearningManagerRefs.learningManager.ResetPlayCard(true));
			}
		}
		else {
			// Execute has ended the trick and advanced actualTrick already: only the gathering of
			// its cards is finished at once.
			LearningManagerRefs.learningManager.StopResetPlayCardCoroutine();
			LearningManagerRefs.learningManager.StartCoroutine(LearningManagerRefs.learningManager.ResetPlayCard(true));
		}
	}
}
