/*
 * Fills the bidding help screen's text labels with translated strings and refreshes them whenever
 * the language changes. Awake subscribes to LocalizationManager.instance.OnChangeLanguage and then
 * loads the texts once, so the labels are set before any change event arrives. OnDestroy removes
 * the same handler. Each reload passes every label with its fixed key to
 * LocalizationManager.SetTraslationUpper, so the label-to-key pairs in LoadLanguage are the whole
 * mapping for this screen.
 */
using UnityEngine;
using TMPro;
using FenroTor.Localization;
using SmartLocalization;
using ZentaRa;

public class HelpBiddingLanguageManager : MonoBehaviour, ILocalization
{
    private const string tracePrefix = "[HELP BID. LANG.MANAGER] ";

    // All labels in Help bidding scene for localization
    public TextMeshProUGUI labelTable, labelHand, labelBids, labelVulnerability, labelBidbox, labelHp,
        labelTapToSelect, labelSlide, labelTouchBidcard, labelHold, labelStoppers, labelControls, labelForcing,
        labelPromisedHp, labelNumberHp, labelCardsHp, labelHelpsRemaining, labelBidHelp, labelTapToConfirm, 
        labelTapOutside, labelTapHere;

    /// <summary>
    /// Needs LocalizationManager.instance to exist by the time this component wakes; otherwise the
    /// subscription line throws before any label is set.
    /// </summary>
    private void Awake()
    {
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
        LoadLanguage();
    }

    /// <summary>
    /// Unsubscribing keeps the long-lived event from holding and calling this destroyed component,
    /// whose label references would no longer be usable.
    /// </summary>
    private void OnDestroy() {
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    public void LoadLanguage()
    {
        ZentaRa.Debug.Log(tracePrefix + "Loading language...");
        LocalizationManager.SetTraslationUpper(labelTable, "help.Bid.Table");
        LocalizationManager.SetTraslationUpper(labelHand, "help.Bid.Hand");
        LocalizationManager.SetTraslationUpper(labelBids, "help.Bid.Bid");
        LocalizationManager.SetTraslationUpper(labelVulnerability, "help.Bid.Vul");
        LocalizationManager.SetTraslationUpper(labelBidbox, "help.Bid.Bidbox");
        LocalizationManager.SetTraslationUpper(labelHp, "help.Bid.Hp");
        LocalizationManager.SetTraslationUpper(labelTapToSelect, "help.Bid.Tap");
        LocalizationManager.SetTraslationUpper(labelSlide, "help.Bid.Slide");
        LocalizationManager.SetTraslationUpper(labelTouchBidcard, "help.Bid.Touchbid");
        LocalizationManager.SetTraslationUpper(labelHold, "help.Bid.Hold");
        LocalizationManager.SetTraslationUpper(labelStoppers, "help.Bid.Stopper");
        LocalizationManager.SetTraslationUpper(labelControls, "help.Bid.Control");
        LocalizationManager.SetTraslationUpper(labelForcing, "help.Bid.Forcing");
        LocalizationManager.SetTraslationUpper(labelPromisedHp, "help.Bid.Promised");
        // Some keys here are not help.Bid ones: "bid.Hp" is also read by the mini help screen and
        // "help.Anytime" by all three help screens, so editing those entries changes text on each
        // of them.
        LocalizationManager.SetTraslationUpper(labelNumberHp, "bid.Hp");
        LocalizationManager.SetTraslationUpper(labelCardsHp, "help.Bid.Suit");
        LocalizationManager.SetTraslationUpper(labelHelpsRemaining, "help.Bid.Help");
        LocalizationManager.SetTraslationUpper(labelBidHelp, "bid.Help");
        LocalizationManager.SetTraslationUpper(labelTapToConfirm, "help.Bid.Confirm");
        LocalizationManager.SetTraslationUpper(labelTapOutside, "help.Bid.Dismiss");
        LocalizationManager.SetTraslationUpper(labelTapHere, "help.Anytime");
    }

    /// <summary>
    /// The argument is ignored; any language change simply reruns the full reload.
    /// </summary>
    public void OnChangeLanguage(LanguageManager languagueManager)
    {
        LoadLanguage();
    }
}
