/*
 * Loads or hides an HP value at one seat as a lesson step, animated on Execute and instant on skip
 * and Forward.
 */
using UnityEngine;
using ZentaRa.Model;

public class LearnShowHP : LearnTask
{
    private Position position;
    private int hp;
	private bool show;

	public LearnShowHP(Position _position, int _hp, bool _show, bool _overlap, bool _waitForCompletion = true)
	{
		action = LearnAction.ShowHp;
		overlap = _overlap;
		waitForCompletion = _waitForCompletion;
		timeForCompletion = 0.5f;
		timeForForwarding = 0f;

        position = _position;
		hp = _hp;
		show = _show;
	}

	public override void Execute()
    {
        LearningManagerRefs.hpManager.LoadHP(position, this.hp, show, false);
	}

    public override void ExecuteImmediately()
    {
        LearningManagerRefs.hpManager.LoadHP(position, this.hp, show, true);
    }
    
    public override void Undo()
	{
        // A showing step is undone by unloading the seat's HP; a hiding step is undone by loading
        // the same value back as shown, instantly.
        if (show)
            LearningManagerRefs.hpManager.UnloadHP(position);
        else
            LearningManagerRefs.hpManager.LoadHP(position, this.hp, !show, true);
	}

    public override void Forward()
    {
        LearningManagerRefs.hpManager.LoadHP(position, this.hp, show, true);
    }
}
