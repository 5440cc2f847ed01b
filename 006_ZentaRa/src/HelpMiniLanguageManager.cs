/*
 * Localizes the mini help screen, mixing plain key lookups with labels built from fixed text plus
 * a translated word. Like the other help screens it subscribes to
 * LocalizationManager.instance.OnChangeLanguage in Awake, loads at once, and unsubscribes in
 * OnDestroy, and every language change reruns LoadLanguage in full.
 */
using UnityEngine;
using TMPro;
using FenroTor.Localization;
using SmartLocalization;
using ZentaRa;

public class HelpMiniLanguageManager : MonoBehaviour, ILocalization
{
    private const string tracePrefix = "[HELP MINI LANG.MANAGER] ";

    // All labels in Mini bid scene for localization
    public TextMeshProUGUI partnerHandLabel, tableLabel, yourHandLabel, hpMeansLabel, table1Label, aceHpLabel, kingHpLabel,
        queenHpLabel, jackHpLabel, chooseBidLabel, gameBonusLabel, ntTricksLabel, dcTricksLabel, hsTricksLabel, labelTapHere;

    private void Awake()
    {
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
        LoadLanguage();
    }

    private void OnDestroy()
    {
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    public void LoadLanguage()
    {
        ZentaRa.Debug.Log(tracePrefix + "Loading language...");

        LocalizationManager.SetTraslationUpper(partnerHandLabel, "help.Mini.PartnerHand");
        // tableLabel and table1Label share one key and so always show the same text.
        LocalizationManager.SetTraslationUpper(tableLabel, "help.Bid.Table");
        LocalizationManager.SetTraslationUpper(yourHandLabel, "help.Bid.Hand");
        LocalizationManager.SetTraslationUpper(hpMeansLabel, "help.Mini.HpMeans");
        LocalizationManager.SetTraslationUpper(table1Label, "help.Bid.Table");

        // Only the word is translated and uppercased; the prefix stays as written, so if "bid.Hp"
        // translates to "hp" this label reads "A = 4 HP".
        aceHpLabel.text = "A = 4 " + LocalizationManager.GetText("bid.Hp").ToUpper();
        kingHpLabel.text = "K = 3 " + LocalizationManager.GetText("bid.Hp").ToUpper();
        queenHpLabel.text = "Q = 2 " + LocalizationManager.GetText("bid.Hp").ToUpper();
        jackHpLabel.text = "J = 1 " + LocalizationManager.GetText("bid.Hp").ToUpper();

        LocalizationManager.SetTraslationUpper(chooseBidLabel, "help.Mini.ChooseBid");
        LocalizationManager.SetTraslationUpper(gameBonusLabel, "help.Mini.GameBonus");

        // Trick counts are fixed in code; only the word from "general.Tricks" is looked up and
        // uppercased, so a translation "tricks" gives "9 TRICKS".
        ntTricksLabel.text = "9 " + LocalizationManager.GetText("general.Tricks").ToUpper();
        dcTricksLabel.text = "11 " + LocalizationManager.GetText("general.Tricks").ToUpper();
        hsTricksLabel.text = "10 " + LocalizationManager.GetText("general.Tricks").ToUpper();

        LocalizationManager.SetTraslationUpper(labelTapHere, "help.Anytime");
    }

    public void OnChangeLanguage(LanguageManager languageManager)
    {
        LoadLanguage();
    }
}
