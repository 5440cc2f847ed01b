/*
 * Sets and shows a lesson text as a lesson step; a waiting text blocks for its duration, 5 s by
 * default, while a non-waiting one overlaps other steps and reserves no time.
 */
using UnityEngine;
using ZentaRa.Model;

public class LearnText : LearnTask
{
    private string text;
    private float duration;

    public LearnText(string _text, bool _waitForCompletion = true, float _duration = 5f)
    {
        action = LearnAction.PlayText;
        overlap = !_waitForCompletion;
        waitForCompletion = _waitForCompletion;
        timeForCompletion = _waitForCompletion ? _duration : 0f;
        timeForForwarding = 0f;

        text = _text;
        duration = _duration;
    }

    public override void Execute()
    {
        LearningManagerRefs.lessonTextManager.SetLessonText(text);

        // A waiting text and an overlapping text are both shown for their own duration.
        if (!overlap)
        {
            LearningManagerRefs.lessonTextManager.ShowLessonText(duration, false);
        }
        else
        {
            LearningManagerRefs.lessonTextManager.ShowLessonText(duration, false);
        }
    }

    public override void ExecuteImmediately()
    {
        LearningManagerRefs.lessonTextManager.SetLessonText(text);
        // Skipped text uses a fixed 5 s rather than the step's duration, and passes true where
        // Execute passes false.
        LearningManagerRefs.lessonTextManager.ShowLessonText(5f, true);
    }

    public override void Undo()
    {
    }

    public override void Forward()
    {
        // Forward only hides the text; Undo leaves it as it is.
        LearningManagerRefs.lessonTextManager.HideLessonText();
    }
}
