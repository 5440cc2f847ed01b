/*
 * Drives one row of a lesson list. It shows a lesson's title, description, system and level,
 * duration, languages and purchase or download state, and turns the row's own button into
 * whichever action that state allows. SetData is the entry point: it collects the lesson's
 * distinct bundle languages, fills the texts, reads the store price and then runs SetStatus, which
 * chooses between buy, download, language picker and start. The selected language and bundle id
 * are shared state set by SelectLanguage, sometimes as a side effect of IsLessonDownloaded, and
 * later read by the update check, download, start and delete. A download runs as a coroutine that
 * ends by calling SetStatus again, and a language change from LocalizationManager reruns the text
 * and status setup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using FenroTor;
using ZentaRa.Client;
using ZentaRa.Model;
using FenroTor.Functions;
using static FenroTor.Tools;
using FenroTor.Localization;
using SmartLocalization;
using ZentaRa;
using FenroTor.Sound;
using FenroTor.Values;

/// <summary>
/// Implements ILocalization through LoadLanguage, which rebuilds the localized texts and the status
/// label.
/// </summary>
public class LessonRowController : MonoBehaviour, FenroTor.Localization.ILocalization
{
    private const string tracePrefix = "[LESSON ROW] ";

    #region Variables

    public LayoutElement border;

    // Row holder
    public HorizontalLayoutGroup rowHolder;
    
    // Level, title and description holder
    public VerticalLayoutGroup lessonHolder;

    // Info and debug holder (in book?, level)
    public VerticalLayoutGroup lessonDataHolder;

    // Title and price holder
    public RectTransform titlePriceHolder;

    // Title, description and system/level
    public VerticalLayoutGroup infoHolder;

    // Duration, languages
    public HorizontalLayoutGroup dataHolder;

    // State
    public HorizontalLayoutGroup lessonStatusHolder;
    public GameObject lessonLanguageSelectionHolder;

    // Texts
    public TextMeshProUGUI lessonTitle;
    public TextMeshProUGUI lessonSystemLevel;
    public TextMeshProUGUI lessonDuration;
    public TextMeshProUGUI lessonLanguagesTxt;
    public TextMeshProUGUI lessonDescription;
    public TextMeshProUGUI lessonPrice;

    // Status
    public GameObject priceHolder;
    public GameObject loadingHolder;
    public GameObject downloadHolder;
    public GameObject deleteHolder;
    public GameObject confirmDeleteHolder;

    public GameObject confirmDeleteAccept;
    public GameObject confirmDeleteCancel;
    /// <summary>
    /// Template for the language picker entries. It is cloned once per language and then hidden,
    /// and every sibling whose name differs from it is treated as a clone that can be destroyed.
    /// </summary>
    public GameObject languageBtnRef; // Bottom lesson
    public SwitchBgResize priceBg;
    public LayoutElement clockIconLE;
    public Image rowBg;

    // Lesson data
    private Lesson lessonData;
    /// <summary>
    /// Distinct languages of the lesson's asset bundles, sorted by Lang order and filled by
    /// GetAvailableLanguages.
    /// </summary>
    private List<Lang> lessonAvailableLanguages;
    /// <summary>
    /// The language and bundle id are always set together by SelectLanguage, and download, start,
    /// delete and the update check all read the id.
    /// </summary>
    private Lang lessonSelectedLanguage;
    private int lessonSelectedBundleId;

    /// <summary>
    /// Price text the store returns for the lesson's store code. The literal text "null" makes
    /// IsLessonFree true.
    /// </summary>
    private string lessonStorePrice;
    private bool isLessonFree;

    /// <summary>
    /// Seconds since StartCounter. Update adds to it only while downloadCounting is true.
    /// </summary>
    private float downloadTime;
    private bool downloadCounting;
    #endregion

    #region Event functions

    /// <summary>
    /// Subscribes to language changes and resets the counter. Awake runs when the row is
    /// instantiated, so the language list exists before any later SetData call adds to it.
    /// </summary>
    void Awake()
    {
        // Add OnChangeLanguage() to the languageManager OnChangeLanguage event
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;

        downloadCounting = false;
        downloadTime = 0f;

        isLessonFree = false;

        lessonAvailableLanguages = new List<Lang>();
    }

    /// <summary>
    /// Unsubscribes so the localization manager stops calling into a destroyed row.
    /// </summary>
    void OnDestroy()
    {
        // Remove OnChangeLanguage() from the languageManager OnChangeLanguage event
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    void Start()
    {
        InitRowLayout();
    }

    void Update()
    {
        // Adds frame time only between StartCounter and StopCounter.
        if (downloadCounting)
        {
            downloadTime += Time.deltaTime;
        }
    }

    #endregion

    public void InitRowLayout()
    {
        // Base unit for every size below: 2.5% of the screen width, truncated to an int. For
        // example, a 1080 px wide screen gives 27, so the border is 2.025 wide and the status row
        // is 47.25 high.
        int generalPadding = (int)(ResolutionManager.Instance.ScreenSizePx.x * 0.025f);
        border.preferredWidth = generalPadding * 0.075f;

        rowHolder.padding = new RectOffset(generalPadding, generalPadding, generalPadding, generalPadding);
        rowHolder.spacing = generalPadding;

        lessonHolder.spacing = generalPadding;
        lessonDataHolder.spacing = generalPadding;

        // Left padding is the width of the price background's left sprite in world units times 50,
        // rounded to the nearest int.
        lessonStatusHolder.padding = new RectOffset(Convert.ToInt32(priceBg.leftBg.sprite.bounds.size.x * 50f), 0, 0, 0);
        lessonStatusHolder.spacing = generalPadding;
        lessonStatusHolder.GetComponent<LayoutElement>().preferredHeight = generalPadding * 1.75f;

        // The title takes 55% of the width of the row's grandparent, so the row must already sit
        // two levels deep in a RectTransform hierarchy.
        lessonTitle.GetComponent<LayoutElement>().preferredWidth = transform.parent.parent.GetComponent<RectTransform>().rect.width * 0.55f;
            
        priceHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, generalPadding * 1.25f);
        priceHolder.GetComponent<LayoutElement>().preferredHeight = generalPadding * 1.5f;

        loadingHolder.GetComponent<LayoutElement>().preferredWidth = generalPadding * 1.75f;
        loadingHolder.GetComponent<LayoutElement>().preferredHeight = generalPadding * 1.75f;
        // Keeps the loading spinner child square with its holder. The height of 0 in sizeDelta
        // leaves the height to the anchors.
        loadingHolder.transform.FindChild("asteroideHolder").GetComponent<RectTransform>().sizeDelta = new Vector2(generalPadding * 1.75f, 0f);

        downloadHolder.GetComponent<LayoutElement>().preferredWidth = generalPadding * 1.75f;
        downloadHolder.GetComponent<LayoutElement>().preferredHeight = generalPadding * 1.75f;

        // The delete button is a square of 1.75 units, 47.25 for a 27 px unit, and its width also
        // offsets the confirmation panel below.
        float deleteBtnWidth = generalPadding * 1.75f;
        deleteHolder.GetComponent<LayoutElement>().preferredWidth = deleteBtnWidth;
        deleteHolder.GetComponent<LayoutElement>().preferredHeight = deleteBtnWidth;
        deleteHolder.transform.Find("btnArea").GetComponent<RectTransform>().sizeDelta = new Vector2(deleteBtnWidth, deleteBtnWidth);

        // Confirmation
        float textSize = generalPadding * 2.25f;
        // With a unit of 27, textSize is 60.75, so the panel shifts right by 11.81 and down by
        // 9.11 and is 66.83 high.
        confirmDeleteHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(deleteBtnWidth * 0.25f, -textSize * 0.15f);
        confirmDeleteHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, textSize + textSize * 0.1f);
        // The right padding leaves room for the delete button under the panel. With a unit of 27
        // this is 60.75 * 0.75 + 47.25 = 92.81, which rounds to 93, while left is 12 and top and
        // bottom are 6.
        confirmDeleteHolder.transform.Find("confirmDeleteList").GetComponent<VerticalLayoutGroup>().padding = new RectOffset(
            Convert.ToInt32(textSize * 0.2f),
            Convert.ToInt32((textSize * 0.75f) + deleteBtnWidth),
            Convert.ToInt32(textSize * 0.1f),
            Convert.ToInt32(textSize * 0.1f)
        );
        confirmDeleteHolder.transform.Find("confirmDeleteList").Find("buttonsHolder").GetComponent<HorizontalLayoutGroup>().spacing = textSize * 0.35f;

        confirmDeleteAccept.GetComponent<LayoutElement>().minHeight = textSize;
        confirmDeleteAccept.GetComponent<LayoutElement>().minWidth = textSize;

        confirmDeleteCancel.GetComponent<LayoutElement>().minHeight = textSize;
        confirmDeleteCancel.GetComponent<LayoutElement>().minWidth = textSize;

        // Languages holder
        lessonLanguageSelectionHolder.transform.FindChild("languageSelectionList").GetComponent<VerticalLayoutGroup>().padding = new RectOffset(
            Convert.ToInt32(generalPadding * 0.9f),
            Convert.ToInt32(generalPadding * 1.8f),
            Convert.ToInt32(generalPadding * 0.9f),
            Convert.ToInt32(generalPadding * 0.9f)
        );
        // Each language entry in the picker is spaced by one base unit.
        lessonLanguageSelectionHolder.transform.FindChild("languageSelectionList").GetComponent<VerticalLayoutGroup>().spacing = generalPadding;

        // Holders
        infoHolder.spacing = lessonDuration.preferredHeight * 0.25f;

        // These spacings scale with the duration text's preferred height, so they follow whatever
        // font size that text has at this moment.
        dataHolder.spacing = lessonDuration.preferredHeight * 0.25f;

        // The clock icon is a square as tall as the duration text.
        clockIconLE.preferredHeight = lessonDuration.preferredHeight;
        clockIconLE.preferredWidth = lessonDuration.preferredHeight;
        lessonDuration.GetComponentInParent<HorizontalLayoutGroup>().spacing = lessonDuration.preferredHeight * 0.25f;
    }

    #region Layout

    /// <summary>
    /// Fills the row from a lesson. The languages are collected first because the title, status and
    /// language setters all read that list. The store price is read before SetStatus because
    /// IsLessonFree depends on it.
    /// </summary>
    public void SetData(int _numRow, Lesson _lesson)
    {
        // Rows alternate colors: even indexes are white and odd ones use the darkened row color.
        if (_numRow % 2 == 0)
            rowBg.color = Color.white;
        else
        {
            rowBg.color = Colors.rowDarkened;
        }

        lessonData = _lesson;

        GetAvailableLanguages();

        SetTitleDescription();

        SetSystemLevel();

        // Price lookup by store code. Free and paid lessons are told apart only by this string.
        lessonStorePrice = StoreManager.Manager.priceOfProduct(lessonData.StoreCode);

        SetStatus();

        // Duration in minutes becomes a range label. For example, 12 becomes Short, which shows
        // "<b>10-15</b> m".
        SetDuration(IntToLessonDuration(lessonData.Duration));

        // Runs after SetStatus, so a single-language lesson reselects that language here, and a
        // multi-language lesson gets its picker built.
        SetLanguages(lessonAvailableLanguages);

        AlterFontSizes();
    }

    private void GetAvailableLanguages()
    {
        // Adds each bundle's language once, so two bundles in the same language count as one
        // entry.
        foreach (AssetBundleBB ab in lessonData.AssetBundles)
        {
            if (!lessonAvailableLanguages.Contains(ab.Language))
                lessonAvailableLanguages.Add(ab.Language);
        }

        // Sorting fixes the order of the language text and the picker entries, whatever order the
        // bundles arrived in.
        lessonAvailableLanguages.Sort();
    }

    private void SetTitleDescription()
    {
        // Picks the bundle for the text in this order: the app's language, then English, then the
        // first bundle. For example, an app set to French with bundles in Spanish and English
        // shows the English name and description.
        Lang applicationLang = Languages.LanguageToLang( DataStorage.gameSettings.Language );
        AssetBundleBB assetBundleData = null;

        if (lessonAvailableLanguages.Contains(applicationLang))
        {
            assetBundleData = lessonData.AssetBundles.Find(x => x.Language == applicationLang);
        }
        else if (lessonAvailableLanguages.Contains(Lang.en))
        {
            assetBundleData = lessonData.AssetBundles.Find(x => x.Language == Lang.en);
        }
        else
        {
            // First throws if the lesson has no bundles.
            assetBundleData = lessonData.AssetBundles.First();
        }

        lessonTitle.text = assetBundleData.Name;
        lessonDescription.text = assetBundleData.Description;
    }

    private void SetSystemLevel()
    {
        // The level is localized through a "lessons." key built from the converted level and
        // upper-cased. The text then reads "<system> | <LEVEL>".
        string tempLevel = LocalizationManager.GetText("lessons." + Lessons.LevelLessonToLessonLevel(lessonData.Level)).ToUpper();
        lessonSystemLevel.text = BidSystems.SystemsBiddingToString(lessonData.System, true) + " | " + tempLevel;
    }

    /// <summary>
    /// Shows a paid price. It differs from the other status labels in its 0.9 font adjustment and
    /// in passing false to UpdateSize.
    /// </summary>
    private void SetPrice(string _price)
    {
        lessonPrice.text = _price.ToString();
        lessonPrice.GetComponent<FontSize>().AlterFontSize(0.9f);
        priceBg.UpdateSize(false);
        // The holder's width is the measured width of the price text, so the background fits the
        // text.
        priceHolder.GetComponent<LayoutElement>().preferredWidth = lessonPrice.GetPreferredValues(_price.ToString()).x;
    }

    private void SetDuration(LessonDuration _duration)
    {
        string tempDuration = string.Empty;

        // Each LessonDuration value maps to a fixed range text. Any other value leaves the range
        // empty and only " m" is shown.
        switch (_duration)
        {
            case LessonDuration.Long:
                tempDuration = "30+";
                break;
            case LessonDuration.Medium:
                tempDuration = "15-30";
                break;
            case LessonDuration.Short:
                tempDuration = "10-15";
                break;
            case LessonDuration.UShort:
                tempDuration = "0-10";
                break;
        }

        lessonDuration.text = "<b>" + tempDuration + "</b> m";
    }

    private void SetLanguages(List<Lang> _languages)
    {
        // Builds a label such as "Language: EN | ES", with a separator between entries but none
        // after the last.
        lessonLanguagesTxt.text = LocalizationManager.GetText("settings.Language") + ": ";
        for (int i = 0; i < _languages.Count; i++)
        {
            lessonLanguagesTxt.text += _languages[i].ToString().ToUpper();
            if (i != _languages.Count - 1)
            {
                lessonLanguagesTxt.text += " | ";
            }
        }

        // Several languages need the picker. With one, it is selected at once. _languages[0]
        // requires at least one language.
        if (_languages.Count > 1)
        {
            SetLanguageSelection(_languages);
        }
        else
        {
            SelectLanguage(_languages[0]);
        }
    }

    /// <summary>
    /// Chooses the row state and what a tap does. Bought and downloaded means Ready with start, or
    /// Update with download when the local version fails the check. Bought but not downloaded shows
    /// Purchased with download, or with the picker when there are several languages. Not bought
    /// shows Free or the price, and a tap buys.
    /// </summary>
    private void SetStatus()
    {
        if (IsLessonBought())
        {
            // This check also selects the language of the first bundle found locally, which
            // IsLessonUpdated and SetReadyStatus then use.
            if (IsLessonDownloaded())
            {
                if (IsLessonUpdated())
                {
                    SetReadyStatus();
                    SetLessonButtonBehaviour("start");
                    ShowDownload(false);
                    ShowDelete(true);
                }
                else
                {
                    SetUpdateStatus();
                    SetLessonButtonBehaviour("download");
                    ShowDownload(true);
                    ShowDelete(false);
                }

                // Every branch re-enables the row button, which also undoes the disable done at
                // the start of a download.
                EnableLessonButton(true);
            }
            else
            {
                SetBoughtStatus();
                ShowDownload(true);
                ShowDelete(false);
                // One language needs no choice, so the row downloads directly. Otherwise the tap
                // opens the picker, and choosing an entry starts the download.
                if (lessonAvailableLanguages.Count <= 1)
                {
                    SetLessonButtonBehaviour("download");
                }
                else
                {
                    SetLessonButtonBehaviour("showLanguage");
                }
                EnableLessonButton(true);
            }
        }
        else
        {
            if (IsLessonFree())
            {
                SetFreeStatus();
            }
            else
            {
                SetPrice(lessonStorePrice);
            }

            ShowPrice(true);
            ShowDownload(false);
            // The "buy" mode checks IsLessonFree again to choose between the free and the paid
            // purchase.
            SetLessonButtonBehaviour("buy");

            EnableLessonButton(true);
        }
    }

    private void ShowPrice(bool _show)
    {
        priceHolder.SetActive(_show);
    }

    private void ShowDownload(bool _show)
    {
        downloadHolder.SetActive(_show);
    }

    private void ShowDownloading(bool _show)
    {
        loadingHolder.SetActive(_show);
    }

    private void ShowDelete(bool _show)
    {
        deleteHolder.SetActive(_show);
    }

    /// <summary>
    /// Showing the confirmation makes a row tap close it. Hiding it calls SetStatus, which restores
    /// the row's real behaviour and reflects a deletion that may have just happened.
    /// </summary>
    public void ShowConfirmDelete(bool _show)
    {
        confirmDeleteHolder.SetActive(_show);

        if (_show)
        {
            // Press effect on delete button
            Animations.BtnPress(deleteHolder.GetComponent<RectTransform>());

            SetLessonButtonBehaviour("hideDeleteConfirmation");
            EnableLessonButton(true);
        }
        else
        {
            Animations.BtnPress(confirmDeleteCancel.GetComponent<RectTransform>());
            SetStatus();
        }
    }

    /// <summary>
    /// Toggles the picker and swaps the row tap between closing and opening it, keeping the button
    /// active both ways.
    /// </summary>
    private void ShowLanguageSelection(bool _show)
    {
        lessonLanguageSelectionHolder.SetActive(_show);

        if (_show)
        {
            SetLessonButtonBehaviour("hideLanguage");
            EnableLessonButton(true);
        }
        else
        {
            SetLessonButtonBehaviour("showLanguage");
            EnableLessonButton(true);
        }
    }

    private void ShowLanguageSelection()
    {
        // Adds the press animation, for the case where the row button opens the picker.
        Animations.BtnPress(lessonHolder.GetComponent<RectTransform>());
        ShowLanguageSelection(true);
    }

    private void HideLanguageSelection()
    {
        ShowLanguageSelection(false);
    }

    private void SetLanguageSelection(List<Lang> _languages)
    {
        // Entries are created as siblings of the template, inside its parent.
        Transform parentLanguageHolder = languageBtnRef.transform.parent;

        // Clean other language selection if any
        if (parentLanguageHolder.childCount > 1)
        {
            // Clones take the template's active state, so the template is reactivated before the
            // old entries are removed and new ones cloned.
            languageBtnRef.SetActive(true);
            for (int i = 0; i < parentLanguageHolder.childCount; i++)
            {
                // Clones get a "(Clone)" suffix on Instantiate, so the name comparison spares only
                // the template. Destroy waits until the end of the frame, so indexing by position
                // stays valid.
                if (parentLanguageHolder.GetChild(i).name != languageBtnRef.name)
                {
                    Destroy(parentLanguageHolder.GetChild(i).gameObject);
                }
            }
        }

        for (int i = 0; i < _languages.Count; i++)
        {
            // One clone per language, in the sorted order of the list.
            GameObject tempLanguage = (GameObject)Instantiate(languageBtnRef);
            tempLanguage.transform.SetParent(parentLanguageHolder);

            // Measures the display name of the language code in upper case. The label's minimum
            // size is set to that measurement so the text never wraps.
            Vector2 tempTextSize = tempLanguage.transform.FindChild("languageLabel").GetComponent<TextMeshProUGUI>().GetPreferredValues(FenroTor.Localization.LocalizationManager.ISO2ToPrettyName(_languages[i].ToString()).ToUpper());
            tempLanguage.transform.FindChild("languageLabel").GetComponent<LayoutElement>().minHeight = tempTextSize.y;
            tempLanguage.transform.FindChild("languageLabel").GetComponent<LayoutElement>().minWidth = tempTextSize.x;

            // The download icon is a square 1.5 times the label height, and the spacing between
            // them is half the label height.
            tempLanguage.transform.FindChild("downloadIcon").GetComponent<LayoutElement>().minHeight = tempTextSize.y * 1.5f;
            tempLanguage.transform.FindChild("downloadIcon").GetComponent<LayoutElement>().minWidth = tempTextSize.y * 1.5f;
            tempLanguage.transform.FindChild("downloadIcon").GetComponent<LayoutElement>().preferredWidth = tempTextSize.y * 1.5f;

            tempLanguage.GetComponent<HorizontalLayoutGroup>().spacing = tempTextSize.y * 0.5f;

            // Copies the language into a local variable, because the loop's i is shared by all
            // iterations and each click handler must keep its own language.
            Lang languageTemp = _languages[i];
            tempLanguage.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Animations.BtnPress(tempLanguage.GetComponent<RectTransform>(), () =>
                        {
                            SelectLanguage(languageTemp);
                            // The picker is hidden first, so the download disables the row button
                            // it enabled again.
                            HideLanguageSelection();
                            DownloadLesson(false);
                        }
                    );
                }
            );

            tempLanguage.transform.FindChild("languageLabel").GetComponent<TextMeshProUGUI>().text = FenroTor.Localization.LocalizationManager.ISO2ToPrettyName(_languages[i].ToString()).ToUpper();
        }

        // Hides the template so only the clones appear in the picker.
        languageBtnRef.SetActive(false);
    }

    /// <summary>
    /// Each status setter shows the price holder, writes an upper-cased localized label, and sizes
    /// the holder to the label's measured width.
    /// </summary>
    private void SetFreeStatus()
    {
        ShowPrice(true);
        string tempFree = LocalizationManager.GetText("home.Free").ToUpper();
        lessonPrice.text = tempFree;
        priceBg.UpdateSize(true);
        priceHolder.GetComponent<LayoutElement>().preferredWidth = lessonPrice.GetPreferredValues(tempFree).x;
    }

    private void SetBoughtStatus()
    {
        ShowPrice(true);
        string tempBought = LocalizationManager.GetText("lessons.Purchased").ToUpper();
        lessonPrice.text = tempBought;
        priceBg.UpdateSize(true);
        priceHolder.GetComponent<LayoutElement>().preferredWidth = lessonPrice.GetPreferredValues(tempBought).x;
    }

    private void SetDownloadingStatus()
    {
        ShowPrice(true);
        string tempDownloading = LocalizationManager.GetText("lessons.Downloading").ToUpper();
        lessonPrice.text = tempDownloading;
        priceBg.UpdateSize(true);
        priceHolder.GetComponent<LayoutElement>().preferredWidth = lessonPrice.GetPreferredValues(tempDownloading).x;
    }

    private void SetReadyStatus()
    {
        ShowPrice(true);
        string tempReady = LocalizationManager.GetText("lessons.Ready").ToUpper();
        // Adds the selected language to the label, for example "READY (en)". The width is measured
        // on the upper-cased form.
        lessonPrice.text = tempReady + " (" + lessonSelectedLanguage + ")";
        priceBg.UpdateSize(true);
        priceHolder.GetComponent<LayoutElement>().preferredWidth = lessonPrice.GetPreferredValues(tempReady + " (" + lessonSelectedLanguage.ToString().ToUpper() + ")").x;
    }

    private void SetUpdateStatus()
    {
        ShowPrice(true);
        string tempReady = LocalizationManager.GetText("popup.Body.UpdateButton").ToUpper();
        lessonPrice.text = tempReady + " (" + lessonSelectedLanguage + ")";
        priceBg.UpdateSize(true);
        priceHolder.GetComponent<LayoutElement>().preferredWidth = lessonPrice.GetPreferredValues(tempReady + " (" + lessonSelectedLanguage.ToString().ToUpper() + ")").x;
    }

    private void EnableLessonButton(bool _enabled)
    {
        // The row's Button is the single tap target for buy, download, start and picker actions.
        rowHolder.GetComponent<Button>().interactable = _enabled;
    }

    private void SetLessonButtonBehaviour(string _mode)
    {
        // Clears the old listeners first, so only one action is attached at a time.
        rowHolder.GetComponent<Button>().onClick.RemoveAllListeners();

        switch (_mode)
        {
            case "buy":
                if (IsLessonFree())
                {
                    rowHolder.GetComponent<Button>().onClick.AddListener(() => BuyFreeLesson());
                }
                else
                {
                    rowHolder.GetComponent<Button>().onClick.AddListener(() => BuyLesson());
                }
                break;
            case "start":
                rowHolder.GetComponent<Button>().onClick.AddListener(() => StartLesson());
                break;
            case "showLanguage":
                rowHolder.GetComponent<Button>().onClick.AddListener(() => ShowLanguageSelection());
                break;
            case "hideLanguage":
                rowHolder.GetComponent<Button>().onClick.AddListener(() => HideLanguageSelection());
                break;
            case "hideDeleteConfirmation":
                rowHolder.GetComponent<Button>().onClick.AddListener(() => ShowConfirmDelete(false));
                break;
            case "download":
                rowHolder.GetComponent<Button>().onClick.AddListener(() => DownloadLesson());
                break;
            // An unknown mode leaves the row button with no action.
            default:
                break;
        }
    }

    private void SetDownloadButtonBehaviour(string _mode)
    {
        downloadHolder.GetComponent<Button>().onClick.RemoveAllListeners();

        switch (_mode)
        {
            case "download":
                downloadHolder.GetComponent<Button>().onClick.AddListener(() => DownloadLesson());
                break;
            case "language":
                downloadHolder.GetComponent<Button>().onClick.AddListener(() => ShowLanguageSelection());
                break;
            default:
                break;
        }
    }

    private void SelectLanguage(Lang _language)
    {
        this.lessonSelectedLanguage = _language;
        // Find returns the first bundle in that language, so if there are duplicates the earliest
        // one is used. It throws if no bundle has that language.
        this.lessonSelectedBundleId = lessonData.AssetBundles.Find(x => x.Language == _language).IdAssetBundle;
    }

    private bool IsLessonFree()
    {
        // True only when the store price string is exactly "null". An empty or null price counts
        // as not free.
        return ( lessonStorePrice == "null" ? true : false );
    }

    private bool IsLessonBought()
    {
        return lessonData.Buyed;
    }

    private bool IsLessonDownloaded() 
    {
        // Checks the bundles in list order. The first one stored locally decides the selected
        // language, and the rest are not checked.
        for ( int i = 0; i < lessonData.AssetBundles.Count; i++ ) 
        {
            if ( AssetBundleLoadManager.ExistsLocalAssetBundle( lessonData.AssetBundles[i].IdAssetBundle.ToString() ) ) 
            {
                SelectLanguage(lessonData.AssetBundles[i].Language);
                return true;
            }
        }

        return false;
    }

    private bool IsLessonUpdated()
    {
        // Compares the version recorded for the selected bundle with the version the lesson data
        // lists for it. It relies on IsLessonDownloaded having set the bundle id first.
        return AssetBundleLoadManager.CheckAssetBundleVersion(
            AssetBundleLoadManager.Instance.BundleVersionManager.GetBundleVersion(lessonSelectedBundleId.ToString()),
            lessonData.AssetBundles.Find(x => x.IdAssetBundle == lessonSelectedBundleId).Version
        );
    }

    #endregion Layout

    #region Operations

    private void BuyLesson()
    {
        Animations.BtnPress(gameObject.GetComponent<RectTransform>());
        
        // The success callback shows a blocking loading popup, logs a "Buy lesson" analytics event
        // of type "pay", and asks the lessons logic to refresh this row's lesson.
        StoreManager.Manager.BuyProductID(lessonData.StoreCode,
            () =>
            {
                PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);

                Dictionary<string, object> tempPurchaseDictionary = new Dictionary<string, object>();
                tempPurchaseDictionary.Add("type", "pay");
                Analytics.CustomEvent("Buy lesson", tempPurchaseDictionary);

                LessonsManagerRefs.lessonsLogic.UpdateLesson(this, lessonData.IdLesson);
            },
            (Exception e) =>
            {
                // A failed purchase is only logged, and the row stays as it was.
                OnBuyLessonError(e);
            }
        );
    }

    private void BuyFreeLesson()
    {
        Animations.BtnPress(gameObject.GetComponent<RectTransform>());
        
        // Same flow as a paid purchase, but it goes through the free-product call and tags the
        // analytics event "free".
        StoreManager.Manager.BuyFreeProductID(lessonData.StoreCode,
            () =>
            {
                PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);

                Dictionary<string, object> tempPurchaseDictionary = new Dictionary<string, object>();
                tempPurchaseDictionary.Add("type", "free");
                Analytics.CustomEvent("Buy lesson", tempPurchaseDictionary);

                LessonsManagerRefs.lessonsLogic.UpdateLesson(this, lessonData.IdLesson);
            },
            (Exception e) =>
            {
                OnBuyLessonError(e);
            }
        );
    }

    private void OnBuyLessonError(Exception e)
    {
        ZentaRa.Debug.Log("Error while buying the lesson " + e.ToString());
    }

    /// <summary>
    /// Public entry point that animates the row press.
    /// </summary>
    public void DownloadLesson()
    {
    	DownloadLesson(true);
    }

    private void DownloadLesson(bool _animateButton)
    {
        // StartCoroutine runs the coroutine up to its first yield before returning. So the button
        // is disabled and the session data is saved before the label switches to Downloading.
        StartCoroutine(DownloadLessonAsync(_animateButton));
        SetDownloadingStatus();
        ShowDownload(false);
    }

    /// <summary>
    /// Disables the row during the download, stores the lesson, language and bundle id in the
    /// session, and waits for the download coroutine. At the end it runs SetStatus again, which
    /// re-enables the row and picks the new state.
    /// </summary>
    private IEnumerator DownloadLessonAsync(bool _animateButton = true)
    {
        this.EnableLessonButton(false);
        SoundManager.Instance.PlaySound(Sound.Tap);

        if(_animateButton) {
            Animations.BtnPress(lessonHolder.GetComponent<RectTransform>());
        }

        // Save data to get background information.
        DataStorage.gameDataSession.LessonId = lessonData.IdLesson;
        DataStorage.gameDataSession.LessonLanguage = lessonSelectedLanguage.ToString();
        DataStorage.gameDataSession.LessonBundleId = lessonSelectedBundleId.ToString();

        StartCounter();
        ShowDownloading(true);

        // Downloads the selected bundle at the version the lesson data lists for that bundle id.
        yield return StartCoroutine(
            AssetBundleLoadManager.Instance.DownloadAssetBundle(
                lessonSelectedBundleId.ToString(),
                lessonData.AssetBundles.Find(x => x.IdAssetBundle == lessonSelectedBundleId).Version
            )
        );
        
        StopCounter();
        ShowDownloading(false);
        SetStatus();
    }

    private void StartLesson()
    {
        // The button is disabled before the press animation, so a second tap cannot start the
        // lesson twice.
        EnableLessonButton(false);
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(gameObject.GetComponent<RectTransform>(),
            () =>
            {
                DataStorage.gameDataSession.LessonId = lessonData.IdLesson;
                DataStorage.gameDataSession.LessonLanguage = lessonSelectedLanguage.ToString();
                DataStorage.gameDataSession.LessonBundleId = lessonSelectedBundleId.ToString();

                GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "lessons", lessonData.IdLesson);

                // Leaves this scene for the learning scene. The session fields set just before
                // tell that scene which lesson, language and bundle to use.
                Application.LoadLevel(FenroTor.Scenes.Scenes.SceneData[FenroTor.Scenes.SceneBridge.Learning].Name);
            }
        );
	}

    public void DeleteLesson()
    {
        Animations.BtnPress(confirmDeleteAccept.GetComponent<RectTransform>());
        // Removes the local bundle and its recorded version, then saves the version list, so the
        // next IsLessonDownloaded and IsLessonUpdated checks no longer see the bundle.
        AssetBundleLoadManager.DeleteLocalAssetBundle(lessonSelectedBundleId.ToString());
        AssetBundleLoadManager.Instance.BundleVersionManager.RemoveBundleVersion(lessonSelectedBundleId.ToString());
        AssetBundleLoadManager.Instance.BundleVersionManager.SaveBundlesVersions();
        // Closing the confirmation runs SetStatus, which now finds no local bundle and shows the
        // row as bought but not downloaded.
        ShowConfirmDelete(false);
    }

    private void StartCounter()
    {
        downloadCounting = true;
        // Resets the elapsed time at each start, so it measures only the latest download.
        downloadTime = 0;
    }

    private void StopCounter()
    {
        downloadCounting = false;
    }

    private void AlterFontSizes()
    {
        // Applies the same 0.9 font adjustment to the three secondary texts.
        lessonSystemLevel.GetComponent<FontSize>().AlterFontSize(0.9f);
        lessonLanguagesTxt.GetComponent<FontSize>().AlterFontSize(0.9f);
        lessonDescription.GetComponent<FontSize>().AlterFontSize(0.9f);
    }

    private LessonDuration IntToLessonDuration(int _duration)
    {
        LessonDuration tempLessonDuraction = LessonDuration.UShort;

        // Boundaries go to the higher range: 10 is Short, 15 is Medium and 30 is Long. Anything
        // below 10, including negative values, is UShort.
        if (_duration < 10)
        {
            tempLessonDuraction = LessonDuration.UShort;
        }
        else if (_duration >= 10 && _duration < 15)
        {
            tempLessonDuraction = LessonDuration.Short;
        }
        else if (_duration >= 15 && _duration < 30)
        {
            tempLessonDuraction = LessonDuration.Medium;
        }
        else if (_duration >= 30)
        {
            tempLessonDuraction = LessonDuration.Long;
        }

        return tempLessonDuraction;
    }
    #endregion

    #region Localization

    public void LoadLanguage()
    {
        // Reruns every setter that shows localized text. The status runs last, so its label is
        // rebuilt in the new language as well.
        SetTitleDescription();

        SetSystemLevel();

        SetLanguages(lessonAvailableLanguages);

        SetStatus();
    }

    /// <summary>
    /// Delegate from LanguageManager
    /// </summary>
    public void OnChangeLanguage(LanguageManager languageManager)
    {
        // Handler added in Awake. It ignores its argument and rebuilds through LoadLanguage.
        LoadLanguage();
    }

    #endregion Localization
}
