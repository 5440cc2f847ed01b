/*
 * PlayDirection holds two seats, a direction value, a delay and a duration, all read-only after
 * construction; LearnPlayDirection hands an array of them to the play-direction manager and shows
 * them. The step overlaps others and never blocks, with zero completion time, and Forward hides
 * the directions again.
 */
using UnityEngine;
using DG.Tweening;

public class PlayDirection
{
    private ZentaRa.Model.Position firstPos;
    private ZentaRa.Model.Position secondPos;
    private int direction;
    private float delay;
    private float duration;

    public PlayDirection(ZentaRa.Model.Position _firstPos, ZentaRa.Model.Position _secondPos,
        int _direction, float _delay, float _duration)
    {
        firstPos = _firstPos;
        secondPos = _secondPos;
        direction = _direction;
        delay = _delay;
        duration = _duration;
    }

    public ZentaRa.Model.Position FirstPos { get { return firstPos; } }
    public ZentaRa.Model.Position SecondPos { get { return secondPos; } }
    public int Direction { get { return direction; } }
    public float Delay { get { return delay; } }
    public float Duration { get { return duration; } }
}

public class LearnPlayDirection : LearnTask
{
    private PlayDirection[] directions;

    public LearnPlayDirection(PlayDirection[] _directions)
    {
        action = LearnAction.PlayDirection;
        overlap = true;
        // With no wait and zero completion time, the lesson moves on while the directions stay
        // visible until Forward hides them.
        waitForCompletion = false;
        timeForCompletion = 0f;

        directions = _directions;
    }

    public override void Execute()
    {
        LearningManagerRefs.lessonPlayDirectionManager.SetLessonPlayDirections(directions);
        LearningManagerRefs.lessonPlayDirectionManager.ShowLessonPlayDirection();
    }

    /// <summary>
    /// Nothing is shown when the step is skipped through.
    /// </summary>
    public override void ExecuteImmediately()
    {
    }

    public override void Forward()
    {
        LearningManagerRefs.lessonPlayDirectionManager.HideLessonPlayDirection();
    }
}
