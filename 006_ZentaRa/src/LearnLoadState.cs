/// <summary>
/// Task that, when executed, has the state machine load the state with the stored name.
/// </summary>
public class LearnLoadState : LearnTask
{
	private string stateName;

	public LearnLoadState(string _stateName)
	{
		action = LearnAction.LoadState;
		overlap = false;
		stateName = _stateName;
	}

	public override void Execute()
	{
		StateMachine.LoadState(stateName);
	}
}
