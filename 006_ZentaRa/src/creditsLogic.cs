/*
 * Runs the credits screen. It builds a two-part header from localized team and thanks titles,
 * flips between two holders with scale tweens, shows the bundle version, and opens external links
 * after a button-press animation. Awake sets the Team section, subscribes to language changes and
 * builds the header text. Start then sizes the testers block and fills in the version, and
 * OnDestroy removes the subscription. actualSection is the shared state: SetSection toggles it and
 * MarkSection reads it to decide which title is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using SmartLocalization;
using FenroTor.Functions;
using FenroTor.Localization;
using FenroTor.Sound;

public class creditsLogic : MonoBehaviour
{
    public enum CreditsSection { Team, Thanks }

    /// <summary>
    /// Duration in seconds of each half of a flip, so a full switch between sections takes 0.4
    /// seconds.
    /// </summary>
    private const float flipTime = 0.2f;
    private const string tracePrefix = "[CREDITS] ";

    public TextMeshProUGUI txtBundleVersion;
    public TextMeshProUGUI teamThanksLabel;
    public RectTransform teamHolderRt;
    public RectTransform thanksHolderRt;
    public LayoutElement testersTextLE;
    public Button sectionBtn;
    public RectTransform mailBtnRt, twitterBtnRt, facebookBtnRt, webBtnRt, boBtnRt;

    /// <summary>
    /// Current section; Awake sets it to Team and only SetSection changes it afterwards.
    /// </summary>
    private creditsLogic.CreditsSection actualSection;
    /// <summary>
    /// Upper-cased localized titles, cached so MarkSection can rebuild the header without looking
    /// them up again.
    /// </summary>
    private string teamText;
    private string thanksText;

    // Unity functions

    void Awake()
    {
        actualSection = CreditsSection.Team;

        // This subscription pairs with the unsubscribe in OnDestroy, so a destroyed screen is not
        // called on later language switches.
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
        LocalizateTeamThanksLabels();
    }

    void Start()
    {
        InitLayout();
        GetBundleVersion();
    }

    void OnDestroy()
    {
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    // Methods

    private void InitLayout()
    {
        // Height scales with screen width in pixels: a screen 1080 px wide gives a preferred
        // height of 297.
        testersTextLE.preferredHeight = ResolutionManager.Instance.ScreenSizePx.x * 0.275f;
    }

    private void LocalizateTeamThanksLabels()
    {
        teamText = LocalizationManager.instance.GetTextValue("credits.Team").ToUpper();
        thanksText = LocalizationManager.instance.GetTextValue("credits.Thanks").ToUpper();

        // The header must be rebuilt after the titles change, or it keeps showing the previous
        // language.
        MarkSection();
    }

    public void SetSection()
    {
        // The button stays disabled until the second tween finishes, so a tap during a flip cannot
        // start overlapping tweens.
        sectionBtn.interactable = false;
        SoundManager.Instance.PlaySound(Sound.Tap);

        // Any section other than Thanks counts as Team here, so the else branch switches to
        // Thanks.
        if (actualSection.Equals(CreditsSection.Thanks))
        {
            actualSection = CreditsSection.Team;
            MarkSection();
            SoundManager.Instance.PlaySound(Sound.Woosh);

            // First shrink the visible holder to zero width, then grow the other one back to 1;
            // the nested OnComplete keeps the two halves in order.
            thanksHolderRt.DOScaleX(0, flipTime).SetEase(Ease.OutQuad).OnComplete(delegate ()
            {
                teamHolderRt.DOScaleX(1, flipTime).SetEase(Ease.InQuad).OnComplete(delegate () { sectionBtn.interactable = true; });
            });
        }
        else
        {
            actualSection = CreditsSection.Thanks;
            MarkSection();
            SoundManager.Instance.PlaySound(Sound.Woosh);

            teamHolderRt.DOScaleX(0, flipTime).SetEase(Ease.OutQuad).OnComplete(delegate ()
            {
                thanksHolderRt.DOScaleX(1, flipTime).SetEase(Ease.InQuad).OnComplete(delegate () { sectionBtn.interactable = true; });
            });
        }
    }

    private void MarkSection()
    {
        // Wraps each title in a TMP rich-text color tag: the selected section gets #000000 and the
        // other gets #B1B1B1, with a bar between them.
        if (actualSection.Equals(CreditsSection.Thanks))
            teamThanksLabel.text = "<#B1B1B1>" + teamText + "</color> | <#000000>" + thanksText + "</color>";
        else
            teamThanksLabel.text = "<#000000>" + teamText + "</color> | <#B1B1B1>" + thanksText + "</color>";
    }

    private void GetBundleVersion()
    {
        txtBundleVersion.text = DataStorage.bundleVersion;
    }

    //buttons

    public void btnMail()
    {
        SoundManager.Instance.PlaySound(Sound.Tap);
        // The link is opened inside the callback passed to Animations.BtnPress rather than
        // straight away.
        Animations.BtnPress(mailBtnRt, delegate ()
        {
            string to = "info@cardstudio.example"; //Email
            string subject = "Feedback"; //Email subject
            // Builds a mailto link with a fixed subject; the subject contains no spaces, so it is
            // used unescaped.
            Application.OpenURL("mailto:" + to + "?subject=" + subject);
        });
    }

    public void twitterBridgeRedirect()
    {
        // Follows the same pattern as btnMail: a tap sound, the press animation on this button,
        // then a fixed link.
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(twitterBtnRt, delegate ()
        {
            Application.OpenURL("https://twitter.com/CardStudioGames");
        });
    }

    public void facebookBridgeRedirect()
    {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(facebookBtnRt, delegate ()
        {
            Application.OpenURL("https://www.facebook.com/cardstudiogames");
        });
    }

    public void webBridgeRedirect()
    {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(webBtnRt, delegate ()
        {
            Application.OpenURL("http://cardstudio.example/");
        });
    }

    public void boRedirect()
    {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(boBtnRt, delegate ()
        {
            Application.OpenURL("http://homepage.example/");
        });
    }

    // Callbacks
    public void OnChangeLanguage(LanguageManager languageManager)
    {
        // Rebuilding the labels also reapplies the current section's highlight through
        // MarkSection.
        LocalizateTeamThanksLabels();
    }
}
