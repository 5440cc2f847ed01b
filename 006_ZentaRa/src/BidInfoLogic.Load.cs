using System.Linq;
using TMPro;
using ZentaRa.Model;

// The half of BidInfoLogic that shows a loaded bid explanation.
public partial class BidInfoLogic
{
    /// <summary>
    /// Shows the explanation that the "sendName" job (a bidbox card, byName) or the "sendNumber"
    /// job (a played card) left in boxInfoCard: the texts go to the holder's children named after
    /// their BoxInfoElement, the four suits to the ranges, the pair's points to the strength
    /// indicator. Only a bidbox card can be played from the panel. CloseBidinfo undoes it.
    /// </summary>
    private void endLoadBidInfo(bool byName)
    {
        BidManagerRefs.bidboxManager.EnableUnselectBidcardButton(false);
        BidManagerRefs.bidboxManager.gameObject.SetActive(false);

        if (byName)
        {
            this.bidcard = BidManagerRefs.bidManager.bidding.getBidCard(checkedBidInfos.Last());
            this.acceptBidBtn.Init(this.bidcard);
        }
        this.acceptBidBtn.gameObject.SetActive(byName);

        foreach (BoxInfoElement element in new BoxInfoElement[] { BoxInfoElement.namecard, BoxInfoElement.convention, BoxInfoElement.request, BoxInfoElement.ownpoints })
        {
            this.bidinfoDataHolder.transform.Find(element.ToString()).GetComponent<TextMeshProUGUI>().text = this.boxInfoCard.getElement(element);
        }

        foreach (BoxInfoElement element in new BoxInfoElement[] { BoxInfoElement.suit1, BoxInfoElement.suit2, BoxInfoElement.suit3, BoxInfoElement.suit4 })
        {
            this.drawBoxInfoSuit(element, this.boxInfoCard.getElement(element));
        }

        BidManagerRefs.bidTableManager.showFuerza(this.boxInfoCard.getElement(BoxInfoElement.teampoints));

        this.bidinfoDataHolder.SetActive(true);
        this.btnCloseBidInfoCanvas.interactable = true;
        this.bidinfoLoaded = true;
    }
}
