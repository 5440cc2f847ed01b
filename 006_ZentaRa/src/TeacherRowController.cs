/*
 * Fills one row of a teacher list from either a server Professor or a ProfessorLocal, and keeps
 * that object so the row can be redrawn later. SetData stores the source, colours the background
 * by row index, writes the name, description, lesson count and a summary of languages and levels,
 * then scales the fonts. The row subscribes to the localization manager's language-change event in
 * Awake and unsubscribes in OnDestroy; each change replays the text setters from the stored
 * object. Tapping the row plays a sound, runs a press animation and opens the lessons section for
 * this teacher's id.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using FenroTor.Values;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using FenroTor.Functions;
using ZentaRa.Model;
using ZentaRa.Client;
using System.Xml.Serialization;
using FenroTor.Scenes;
using System.Linq;
using FenroTor.Localization;
using System;
using FenroTor.Sound;

public class TeacherRowController : MonoBehaviour, ILocalization
{
    private const string tracePrefix = "[TEACHER ROW] ";

    public TextMeshProUGUI teacherName;
    public TextMeshProUGUI teacherDescription;
    public TextMeshProUGUI lessonsLevels;
    public TextMeshProUGUI lessonsLanguages;
    public TextMeshProUGUI lessonsNumber;
    public Image rowBg;
    public VerticalLayoutGroup infoHolder;
    public HorizontalLayoutGroup levelsHolder;

    /// <summary>
    /// Chooses which of professorData or professorLocalData LoadLanguage and SetLanguagesLevels
    /// read; only the object passed to the last SetData call is filled.
    /// </summary>
    private bool localMode;
    private Professor professorData;
    private ProfessorLocal professorLocalData;
    private int teacherId;

    void Awake()
    {
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
    }

    void OnDestroy()
    {
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    void Start()
    {
        InitRowLayout();
    }

    public void InitRowLayout()
    {
        // Padding is 5% of the screen height on every side, e.g. 1080 px gives 54 px; the levels
        // holder's top padding below is 35% of that, 54 * 0.35 = 18.9, converted to 19.
        int safeBorders = (int)(ResolutionManager.Instance.ScreenSizePx.y * 0.05f);
        GetComponent<VerticalLayoutGroup>().padding = new RectOffset(safeBorders, safeBorders, safeBorders, safeBorders);

        // The name is given 60% of the grandparent's width, so the row must sit at least two
        // levels below an object with a RectTransform.
        teacherName.GetComponent<LayoutElement>().preferredWidth = transform.parent.parent.GetComponent<RectTransform>().rect.width * 0.6f;
        // Spacing follows the levels label's preferred height as measured when this runs.
        infoHolder.spacing = lessonsLevels.preferredHeight * 0.25f;
        levelsHolder.padding = new RectOffset(0, 0, System.Convert.ToInt32(safeBorders * 0.35f), 0);
    }
    
    public void SetData(int _numRow, Professor _professor)
    {
        this.localMode = false;
        this.professorData = _professor;
        this.teacherId = _professor.IdProfessor;

        SetData(_numRow, _professor.Name, _professor.Description);
        SetNumberLessons(_professor.Lessons.Count);

        AlterFontSizes();
    }

    public void SetData(int _numRow, ProfessorLocal _professor)
    {
        this.localMode = true;
        this.professorLocalData = _professor;
        this.teacherId = _professor.IdProfessor;

        SetData(_numRow, _professor.Name, _professor.Description);
        SetNumberLessons(_professor.Lessons.Count);

        AlterFontSizes();
    }

    private void SetData(int _numRow, Dictionary<Lang, string> _name, Dictionary<Lang, string> _description)
    {
        // Even row indexes get white and odd ones the darkened colour, so 0 is white and 1 is
        // darkened.
        if (_numRow % 2 == 0) rowBg.color = Color.white;
        else rowBg.color = Colors.rowDarkened;

        SetName(_name);
        SetDescription(_description);
        SetLanguagesLevels();
    }

    private void SetName(Dictionary<Lang, string> _name)
    {
        Lang lang = FenroTor.Tools.Languages.LanguageToLang(DataStorage.gameSettings.Language);

        // Falls back to English; if neither the current language nor English is present, the
        // indexer throws KeyNotFoundException.
        if (_name.ContainsKey(lang)) teacherName.text = _name[lang];
        else teacherName.text = _name[Lang.en];
    }

    private void SetDescription(Dictionary<Lang, string> _description)
    {
        Lang lang = FenroTor.Tools.Languages.LanguageToLang(DataStorage.gameSettings.Language);

        // Description falls back to the server's default text, not en, and ends with a fixed message
        // instead of throwing.
        if (_description.ContainsKey(lang)) teacherDescription.text = _description[lang];
        else if (_description.ContainsKey(Lang.def)) teacherDescription.text = _description[Lang.def];
        else teacherDescription.text = "Not showing the description because server still doesn't returns the Default value";
    }

    private void SetNumberLessons(int _lessonNumber)
    {
        // The localized word is lowercased and then only its first character is uppercased, e.g.
        // "LESSONS" with 3 lessons gives "3 Lessons"; an empty localized text would throw on index
        // 0.
        string lessonsText = LocalizationManager.GetText("lessons").ToLower();
        lessonsNumber.text = _lessonNumber.ToString() + " " + lessonsText[0].ToString().ToUpper() + lessonsText.Substring(1);
    }

    private void SetLanguagesLevels()
    {
        string resultLanguages = string.Empty;
        string resultLevels = string.Empty;

        // Both branches build the same strings, finding duplicates with Contains on the text
        // collected so far.
        if (!localMode)
        {
            foreach (Lesson lesson in professorData.Lessons)
            {
                foreach (AssetBundleBB assetBundleBB in lesson.AssetBundles)
                {
                    // Each upper-cased language is appended once, followed by " | ", e.g. EN then
                    // ES gives "EN | ES | ".
                    if (!resultLanguages.Contains(assetBundleBB.Language.ToString().ToUpper()))
                    {
                        resultLanguages += assetBundleBB.Language.ToString().ToUpper();
                        resultLanguages += " | ";
                    }
                }

                // The level label is the localized "lessons." key for the lesson's level,
                // upper-cased.
                string lvlString = LocalizationManager.GetText("lessons." + FenroTor.Tools.Lessons.LevelLessonToLessonLevel(lesson.Level)).ToUpper();

                if (!resultLevels.Contains(lvlString))
                {
                    resultLevels += lvlString;
                    resultLevels += " | ";
                }
            }
        }
        else
        {
            foreach (LessonLocal lesson in professorLocalData.Lessons)
            {
                foreach (AssetBundleBBLocal assetBundleBB in lesson.AssetBundles)
                {
                    if (!resultLanguages.Contains(assetBundleBB.Language.ToString().ToUpper()))
                    {
                        resultLanguages += assetBundleBB.Language.ToString().ToUpper();
                        resultLanguages += " | ";
                    }
                }

                string lvlString = LocalizationManager.GetText("lessons." + FenroTor.Tools.Lessons.LevelLessonToLessonLevel(lesson.Level)).ToUpper();

                if (!resultLevels.Contains(lvlString))
                {
                    resultLevels += lvlString;
                    resultLevels += " | ";
                }
            }
        }

        // The trailing three-character separator is cut before display, so "EN | ES | " is shown
        // as "EN | ES" after the localized language label; if nothing was collected, the label
        // keeps its previous text.
        if (resultLanguages.EndsWith(" | ")) lessonsLanguages.text = LocalizationManager.GetText("settings.Language").ToUpper() + ": " + resultLanguages.Remove(resultLanguages.Length - 3);
        if (resultLevels.EndsWith(" | ")) lessonsLevels.text = resultLevels.Remove(resultLevels.Length - 3);
    }

    public void AlterFontSizes()
    {
        // Each of the four labels must carry a FontSize component, which receives its own scale
        // factor.
        teacherDescription.GetComponent<FontSize>().AlterFontSize(0.9f);
        lessonsNumber.GetComponent<FontSize>().AlterFontSize(0.825f);
        lessonsLevels.GetComponent<FontSize>().AlterFontSize(0.9f);
        lessonsLanguages.GetComponent<FontSize>().AlterFontSize(0.9f);
    }

    public void LoadTeacherLessons()
    {
        SoundManager.Instance.PlaySound(Sound.Tap);

        // The section switch runs in the callback passed to BtnPress and uses the teacherId stored
        // by SetData.
        Animations.BtnPress(gameObject.GetComponent<RectTransform>(), delegate
        {
            LessonsManagerRefs.lessonsLogic.SetSection(SceneSection.Lessons, teacherId);
        });
    }

    /// <summary>
    /// Redraws only the texts from the stored object; the background colour and font sizes set by
    /// SetData are left as they are.
    /// </summary>
    public void LoadLanguage()
    {
        if (!localMode)
        {
            SetName(professorData.Name);
            SetDescription(professorData.Description);
            SetNumberLessons(professorData.Lessons.Count);
        }
        else
        {
            SetName(professorLocalData.Name);
            SetDescription(professorLocalData.Description);
            SetNumberLessons(professorLocalData.Lessons.Count);
        }

        SetLanguagesLevels();
    }

    /// <summary>
    /// The manager argument is ignored; the current language is read again inside the setters.
    /// </summary>
    public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager)
    {
        LoadLanguage();
    }
}
