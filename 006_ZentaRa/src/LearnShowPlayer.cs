/*
 * Shows or hides the player at a seat through the Players lookup as a lesson step; the bool passed
 * to ShowPlayerWrapper is true on Execute and false on the instant, Undo and Forward paths.
 */
using UnityEngine;
using ZentaRa.Model;

public class LearnShowPlayer : LearnTask
{
    private Position position;
	private bool show;

	public LearnShowPlayer(Position _position, bool _show, bool _waitForCompletion = true)
    {
		action = LearnAction.ShowPlayer;
		overlap = false;
		waitForCompletion = _waitForCompletion;
		// A waiting step reserves 1.5 s; a non-waiting one reserves none.
		timeForCompletion = _waitForCompletion ? 1.5f : 0f;
		timeForForwarding = 0f;

        position = _position;
		show = _show;
	}

	public override void Execute()
    {
        LearningManagerRefs.learningManager.Players[position].ShowPlayerWrapper(show, true);
    }

    public override void ExecuteImmediately()
    {
        LearningManagerRefs.learningManager.Players[position].ShowPlayerWrapper(show, false);
    }
    
    public override void Undo()
    {
        LearningManagerRefs.learningManager.Players[position].ShowPlayerWrapper(!show, false);
    }

    public override void Forward()
    {
        ExecuteImmediately();
    }
}
