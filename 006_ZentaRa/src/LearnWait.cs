/// <summary>
/// Task that only holds the sequence for the given waiting time.
/// </summary>
public class LearnWait : LearnTask
{
	public LearnWait(float _waitingTime)
	{
		action = LearnAction.Wait;
		overlap = false;
		waitForCompletion = true;
		timeForCompletion = _waitingTime;
	}
}
