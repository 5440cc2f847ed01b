using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ZentaRa.Utilities;
using GameUtils;
using FenroTor.Localization;
using FenroTor.Values;
using FenroTor.Definitions;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using FenroTor;

/// \brief The row with the information for the results in Blitz. 
public class blitzRowResults : MonoBehaviour
{
    //The cell or label for the deal status,ex: deal unfinished
    public TextMeshProUGUI dealStatusTxt;
    //The cell for the contract
    public TextMeshProUGUI contractTxt;
    //The cell for the declarer
    public TextMeshProUGUI declarerTxt;
    //The cell for the tricks result
    public TextMeshProUGUI tricksTxt;
    //The cell for the score
    public TextMeshProUGUI scoreTxt;

    /// \brief Call to update the data.
    /// Depending on the status of the deal it updates accordingly. Or set the deal has not played,
    /// deal unfinished or the result.
    public void setData(Deal _deal)
    {
        //It's not defined or not played yet
        if (_deal == null || !_deal.isPlayed())
        {
            //My session deal
            Deal temp = new Deal(null);
            //Find if there is an ongoing deal in the game
            string temp_serialized = DataStorage.gameDataSession.getDealUnfinished(gamesMode.blitz);
            //There is a session ongoing
            if (temp_serialized != null)
            {
                //Get the information
                temp.deserializeDeal(temp_serialized);
                //the deal is really the unplayed
                if (_deal != null && temp.getId() == _deal.getId())
                {
                    // Only the deal whose id matches the stored unfinished one is marked ongoing.
                    dealStatusTxt.text = LocalizationManager.instance.GetTextValue("results.Blitz.OnGoing");
                }
                else
                {
                    dealStatusTxt.text = LocalizationManager.instance.GetTextValue("results.NotPlayed");
                }
            }
            else //no deal pending, not played
            {
                // No unfinished deal is stored, so the deal counts as not played.
                dealStatusTxt.text = LocalizationManager.instance.GetTextValue("results.NotPlayed");
            }

            dealStatusTxt.gameObject.SetActive(true);
        }
        //PASS
        else if (_deal.getContract().isPass())
        {
            //bold and color
            contractTxt.text = "<b>PASS</b>";
            // A pass always shows score 0, in the non-vulnerable color.
            contractTxt.color = Colors.vulnerabilityColors[false];
            contractTxt.gameObject.SetActive(true);
            scoreTxt.text = "0";
            scoreTxt.gameObject.SetActive(true);
            dealStatusTxt.gameObject.SetActive(false);
        }
        else
        {
            //Contract with the suit color
            contractTxt.text = "<b><color=#" + Colors.RgbToHex(Colors.bidSuitColors32[_deal.getContract().getSuit()]) + ">" + _deal.getContract().getValueContract() + "</color></b>";
            //Add the suit sprite next to the contract
            contractTxt.text += "<sprite=" + FenroTor.Tools.Suit.BidSuitToAtlasId(_deal.getContract().getSuit()) + ">";
            // Double and redouble are exclusive here, so at most one marker sprite is appended.
            if (_deal.getContract().isDouble())//add double sprite
            {
                contractTxt.text += "<sprite=5>";
            }
            else if (_deal.getContract().isReDouble())//add redouble sprite
            {
                contractTxt.text += "<sprite=6>";
            }
            //Declarer value and color in hexadecimal
            string color = Colors.RgbToHex(Values.vulnerabilityColors[Utils.isVul(_deal.getVulnerability(), _deal.getDeclarer())]);
            // The declarer is colored according to Utils.isVul for the deal's vulnerability and
            // declarer.
            declarerTxt.text = "<b><color=#" + color + ">" + _deal.getDeclarer() + "</color></b>";
            //active
            declarerTxt.gameObject.SetActive(true);
            //hold the result as a number
            int tricksResult = 0;
            //get the value
            tricksResult = _deal.getResult() - (_deal.getContract().getValueContract() + 6);
            // Tricks relative to the contract: the result minus (contract value + 6). Example:
            // value 4 with result 11 shows "+1", 9 shows "-1", and 10 shows "=".
            if(tricksResult < 0)
            {
                //It's a negative value already
                tricksTxt.text = tricksResult.ToString();
            }
            else if (tricksResult > 0)
            {
                //It's a positive value, put the + symbol
                tricksTxt.text = "+"+tricksResult;
            }
            else
            {
                //equal
                tricksTxt.text = "=";
            }
            tricksTxt.gameObject.SetActive(true);
            //The obtained score
            scoreTxt.text = _deal.getScore().ToString();
            scoreTxt.gameObject.SetActive(true);
            // The status cell is hidden whenever the deal has a result, so a reused row drops any
            // earlier status.
            dealStatusTxt.gameObject.SetActive(false);
        }

        //This is done to avoid blurriness and stretching
        AlterRowLabelsSpacing();
    }

    // Fix the letter spacing according to the number of characters to avoid stretching or overlapping
    private void AlterRowLabelsSpacing()
    {
        // Only the score cell gets its spacing adjusted.
        scoreTxt.GetComponent<FontSize>().AlterCharSpacing();
    }
}
