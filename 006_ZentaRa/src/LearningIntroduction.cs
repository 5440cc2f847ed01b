using UnityEngine;
using System.Collections;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using FenroTor.Values;
using Debug = ZentaRa.Debug;

public class LearningIntroduction : MonoBehaviour
{
    #region TRACE_ATTRIBUTES
    private const string tracePrefix = "<b>[LEARN INTRODUCTION]</b> - ";
    #endregion

    /// \brief holder that contains the introduction text
    public GameObject lessonIntroductionHolder = null;

    public GameObject lessonIntroductionTextHolder = null;
    public TextMeshProUGUI lessonIntroductionText = null;

    public GameObject introductionButtons = null;
    
    /// \brief basic initialization
    void Awake()
    {
        InitLayout();
    }

    void Start()
    {
        InitButtonsLayout();

        ConfigLayout();
    }


    /// \brief  here is where takes place all the resize and instantiation of diferents layouts/elements. 
    public void InitLayout()
    {
        // The margin is 2% of screen width in pixels. For example, on a 1920-pixel width it is 38.
        int Marg = System.Convert.ToInt32( ResolutionManager.Instance.ScreenSizePx.x * 0.02f);

        lessonIntroductionHolder.GetComponent<VerticalLayoutGroup>().spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.05f;
        lessonIntroductionTextHolder.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(Marg, Marg, Marg , Marg);
        // The outer holder's top and bottom padding is 1.35 times the margin. For example, 38
        // gives 51.
        lessonIntroductionTextHolder.transform.parent.GetComponent<VerticalLayoutGroup>().padding 
            = new RectOffset(0, 0, System.Convert.ToInt32(Marg * 1.35f), System.Convert.ToInt32(Marg * 1.35f));
        introductionButtons.GetComponent<VerticalLayoutGroup>().spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.025f;
        // Width is sized from the screen's y component while the other values use x.
        lessonIntroductionText.transform.GetComponentInParent<LayoutElement>().preferredWidth = ResolutionManager.Instance.ScreenSizePx.y * 0.9f;
    }

    /// \brief Iterates the buttons and configures the elements based on the parent button size
    /// Although the LatyoutElement components works fine, this method is being changed to cover non-command sons elements
    /// to React to naming when conriguring it's size. 
    private void InitButtonsLayout()
    {
        IterateLes(introductionButtons.transform);
        // SET ROOT
        SetLes(introductionButtons.transform);
    }
    
    /// \brief Iterate LayoutElements from Hierarchy
    private void IterateLes(Transform _parent)
    {
        foreach (Transform child in _parent)
        {
            if (child.childCount != 0)
            {
                IterateLes(child);
                SetLes(child);
            }
            else
            {
                SetLes(child);
            }
        }
    }

    /// \brief Set the sizes of the LayoutElements from each child
    private void SetLes(Transform _element)
    {
        LayoutElement t_LE = _element.GetComponent<LayoutElement>();
        if (t_LE != null)
        {
            RectTransform rect = t_LE.GetComponent<RectTransform>();
            // Freezes the current rect size as the preferred size, so the layout groups enabled
            // later in ConfigLayout keep the designed dimensions.
            t_LE.preferredHeight = rect.rect.height;
            t_LE.preferredWidth = rect.rect.width;
        }
    }

    /// \brief Configures the LatyoutElements to ativate the resize and depenendant elements
    private void ConfigLayout()
    {
        HorizontalLayoutGroup t_LayoutHorizontal =  introductionButtons.transform.Find("startLessonBtn").GetComponent<HorizontalLayoutGroup>();
        t_LayoutHorizontal.spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.005f;
        // The layout groups and size fitter are enabled only after InitButtonsLayout has recorded
        // the sizes in Start. Enabling them earlier would let them resize elements before those
        // sizes are captured.
        t_LayoutHorizontal.enabled = true;
        introductionButtons.GetComponent<VerticalLayoutGroup>().enabled = true;
        lessonIntroductionHolder.GetComponent<VerticalLayoutGroup>().enabled = true;
        lessonIntroductionHolder.GetComponent<ContentSizeFitter>().enabled = true;
    }

    /// \brief Sets the lesson introduction text followed by its points
    /// \remarks If there's neither an introduction nor any point, the text holder is hidden
    public void SetLessonIntroduction(string[] _points, string _introduction)
    {
        bool t_empty = false;
        lessonIntroductionText.text = string.Empty;

        if (!string.IsNullOrEmpty(_introduction))
        {
            lessonIntroductionText.text += _introduction + "\n";
        }
        else
        {
            t_empty = true;
        }
        for (int i = 0; i < _points.Length; i++)
        {
            if (!string.IsNullOrEmpty(_points[i]))
            {
                // Any non-empty point cancels the empty state left by a missing introduction.
                t_empty = false;
                lessonIntroductionText.text += "<margin-left=2em><sprite=0>" + _points[i] + "</margin>";
                // A newline is added only when the next point is non-empty, so an empty point does
                // not leave a blank line. An empty point that sits between two filled points still
                // leaves the earlier one without a newline.
                if (i < _points.Length - 1 && !string.IsNullOrEmpty(_points[i + 1]))
                {
                    lessonIntroductionText.text += "\n";
                }
            }
        }

        if (t_empty)
        {
            // Hides the parent of the text holder, not just the text, so its background is hidden
            // as well.
            lessonIntroductionTextHolder.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            lessonIntroductionText.paragraphSpacing = lessonIntroductionText.fontSize; //To lay out the paragraphs.
            StartCoroutine(CheckLessonConclusionHeigth());
        }
    }

    /// \brief Increases the text holder area if the text won't fit it. Otherwise the background won't resize for bigger texts.
    /// Also, as done for other UIs, there's a limit for the text devices have to display so, it can't be bigger than half the width of the screen
    private IEnumerator CheckLessonConclusionHeigth()
    {
        // Waits one frame so TextMesh Pro has laid out the new text before preferredHeight is
        // read.
        yield return null;
        // Caps the height at half the screen width. For example, on a 1920-pixel width the cap is
        // 960.
        if (lessonIntroductionText.preferredHeight > ResolutionManager.Instance.ScreenSizePx.x * 0.5f)
        {
            lessonIntroductionText.transform.parent.GetComponent<LayoutElement>().preferredHeight = ResolutionManager.Instance.ScreenSizePx.x * 0.5f;
        }
        yield break;
    }

    /// \brief Shows or hides the introduction with a fade in/out
    public IEnumerator ShowLessonIntroduction(bool _show)
    {
        yield return lessonIntroductionHolder.GetComponent<CanvasGroup>().DOFade(_show ? 1.0f : 0.0f, 0.35f).WaitForCompletion();
    }

    /// \brief Activates and deactivates the interaction with the introduction canvas
    public void ActivateLessonIntroduction(bool _activate)
    {
        lessonIntroductionHolder.GetComponent<CanvasGroup>().interactable = _activate;
        lessonIntroductionHolder.GetComponent<CanvasGroup>().blocksRaycasts = _activate;
    }
}
