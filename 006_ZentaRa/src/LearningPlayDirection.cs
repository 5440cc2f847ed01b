/*
 * Shows short play-direction captions during a lesson: two positions with a sprite between them,
 * each at a timed moment. SetLessonPlayDirections stores the timed entries.
 * ShowLessonPlayDirection turns them into one DOTween sequence that fades the holder and the text
 * in and out, writing each caption as its fade-in starts. HideLessonPlayDirection jumps that
 * sequence to its end, so Show must have run first, and Show needs the directions set.
 */
using ZentaRa.Model;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LearningPlayDirection : MonoBehaviour {

	/// tracePrefix - used to set the prefix for all Debug/Log statements in this class
	const string tracePrefix = "<b>[LEARN TEXT]</b> - ";

    public GameObject lessonPlayDirectionHolder;
    public TextMeshProUGUI lessonPlayDirection;
    
    PlayDirection[] directions;
    Sequence playDirectionSequence;
    
    void Start()
    {
        InitLayout();
    }

    public void InitLayout()
    {
        // Padding is 3.5% of screen height, truncated by the cast: a 1080 px tall screen gives
        // 37.8, so 37 px on every side.
        int padding = (int)(ResolutionManager.Instance.ScreenSizePx.y * 0.035f);
        lessonPlayDirectionHolder.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(padding, padding, padding, padding);
    }

    public void SetLessonPlayDirections(PlayDirection[] _directions)
    {
        directions = _directions;
    }

    public void SetLessonPlayDirection(ZentaRa.Model.Position _firstPos, ZentaRa.Model.Position _secondPos, int _direction)
    {
        ZentaRa.Debug.Log("setting playDirection [" + _firstPos.ToString() + "] [" + _secondPos.ToString() + "] [" + _direction.ToString() + "]");
        // The sprite tag uses index 1 for a zero or positive direction and 0 for a negative one,
        // so direction -1 puts '<sprite=0>' between the two positions.
        lessonPlayDirection.text = _firstPos.ToString() + " <sprite=" + (_direction >= 0 ? "1" : "0") + "> " + _secondPos.ToString();
    }

    public void ShowLessonPlayDirection()
    {
        playDirectionSequence = DOTween.Sequence();

        for (int i = 0; i < directions.Length; i++)
        {
            // we need to create one reference for each loop iteration
            // thus we can't simply access directions[i] in the closure - we must use a local variable
            var firstPos = directions[i].FirstPos;
            var secondPos = directions[i].SecondPos;
            var direction = directions[i].Direction;

            // Fade-ins start 0.25 s early so they end exactly at Delay. Fade-outs start 0.5 s
            // before Delay + Duration, so they end 0.25 s before it. With Delay 3 and Duration 2,
            // the caption fades in over 2.75 to 3.0 and out over 4.5 to 4.75.
            playDirectionSequence.Insert(directions[i].Delay - 0.25f, lessonPlayDirectionHolder.GetComponent<CanvasGroup>().DOFade(1, 0.25f).OnStart(() => {
                LearningManagerRefs.lessonPlayDirectionManager.SetLessonPlayDirection(firstPos, secondPos, direction);
            }));
            playDirectionSequence.Insert(directions[i].Delay - 0.25f, lessonPlayDirection.DOFade(1, 0.25f));
            playDirectionSequence.Insert(directions[i].Delay + directions[i].Duration - .5f, lessonPlayDirection.DOFade(0, 0.25f));
            // Clearing in OnComplete leaves the text empty between entries, while both alphas are
            // back at 0.
            playDirectionSequence.Insert(directions[i].Delay + directions[i].Duration - .5f, lessonPlayDirectionHolder.GetComponent<CanvasGroup>().DOFade(0, 0.25f).OnComplete(() =>
            {
                lessonPlayDirection.text = string.Empty;
            }));
        }
    }

    public void HideLessonPlayDirection()
    {
        // Complete jumps the sequence to its end state, where the last entry's fade-outs have
        // finished and both alphas are 0.
        if(playDirectionSequence.IsPlaying() || !playDirectionSequence.IsComplete())
        {
             playDirectionSequence.Complete();
        }
    }

    public bool IsLessonPlayDirectionVisible()
    {
        // The exact comparison with 1 makes this true only after both fade-ins have fully
        // finished, not partway through a fade.
        return lessonPlayDirection.alpha == 1 && lessonPlayDirectionHolder.GetComponent<CanvasGroup>().alpha == 1;
    }
}
