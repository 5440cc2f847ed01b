/*
 * Sets up the win/lose display in the data bar from the bid summary show button as a lesson step;
 * the immediate path does the same set-up, and Undo only hides the display.
 */
using UnityEngine;

public class LearnPlaceWinLose : LearnTask
{
    public LearnPlaceWinLose(bool _waitForCompletion = true)
    {
        action = LearnAction.PlaceWinLose;
        overlap = false;
        waitForCompletion = _waitForCompletion;
        timeForCompletion = 0.5f;
        timeForForwarding = 0f;
    }

    public override void Execute()
    {
        LearningManagerRefs.dataBarManager.InitWinLose(LearningManagerRefs.tableManager.bidAbstractShowBtn);
	}

    public override void ExecuteImmediately()
    {
        this.Execute();
    }
    
    public override void Undo()
    {
        LearningManagerRefs.dataBarManager.ShowWinLose(false);
    }
}
