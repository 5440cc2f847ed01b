/*
 * Builds a bidding summary panel: a grid of bid cards under N/E/S/W header labels. Start runs
 * once, setting each label to the first letter of its localized seat name and sizing the grids
 * from bidRef's rect. It then reorders two labels when dummy is inverted, and moves the panel onto
 * the table holder when the declarer is South or West. LoadBidAbstract is called separately: it
 * adds invisible spacer cells so the dealer's first bid lands in the dealer's column, then one
 * card per auction bid, and finally hides the template bidOri. Deal, inversion and declarer all
 * come from PlayManagerRefs.playManager.
 */
using System;
using System.Collections.Generic;
using FenroTor.Values;
using ZentaRa.Model;
using TMPro;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;

public class BidAbstract : MonoBehaviour
{
    private const string tracePrefix = "[BID ABSTRACT] - ";
    public GameObject bidOri;
    public Transform bidContainer;
    public TextMeshProUGUI[] positionLabels;
    private ZentaRa.Client.Deal _deal;

    /// <summary>
    /// Lazily taken from playManager.DealPlayed on the first read while unset; assigning null makes
    /// the next read fetch it again.
    /// </summary>
    public ZentaRa.Client.Deal Deal
    {
        get
        {
            if (_deal == null)
            {
                _deal = PlayManagerRefs.playManager.DealPlayed;
                return _deal;
            }

            return _deal;
        }
        set { _deal = value; }
    }

    public RectTransform bidRef;
    private GridLayoutGroup bidsGlg;

    private Vector2 originalBidCellSize;

    public GridLayoutGroup labelsBidGlg;

    public VerticalLayoutGroup headVlg;
    /// <summary>
    /// Guards Start so labels and layout are set up only once.
    /// </summary>
    private bool biddingInitializated;

    private void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        if (!biddingInitializated)
        {
            biddingInitializated = true;
            LocalizatePositionLabels();
            InitLayoutBidAbstract();

            if (PlayManagerRefs.playManager.DummyInverted)
            {
                InvertBidAbstract();
            }
            
            if (PlayManagerRefs.playManager.Declarer == Position.S ||
                PlayManagerRefs.playManager.Declarer == Position.W)
            {
                MoveBidAbstract();
            }
        }
    }

    private void LocalizatePositionLabels()
    {
        for (int i = 0; i < positionLabels.Length; i++)
        {
            switch (positionLabels[i].name)
            {
                case "Nlabel":
                    // Only the first character is kept and upper-cased, so a localized "North"
                    // becomes "N". Labels whose name matches no case keep their text.
                    positionLabels[i].text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("bid.North").Substring(0, 1).ToUpper();
                    break;
                case "Elabel":
                    positionLabels[i].text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("bid.East").Substring(0, 1).ToUpper();
                    break;
                case "Slabel":
                    positionLabels[i].text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("bid.South").Substring(0, 1).ToUpper();
                    break;
                case "Wlabel":
                    positionLabels[i].text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("bid.West").Substring(0, 1).ToUpper();
                    break;
            }
        }
    }

    public void InitLayoutBidAbstract()
    {
        bidsGlg = bidContainer.GetComponent<GridLayoutGroup>();
        // Every size below scales from bidRef. For a 100x60 bidRef, bid spacing is 5x3, label
        // cells are 100x18 with spacing 5x0.9, and padding is (int)10 = 10.
        originalBidCellSize = new Vector2(bidRef.rect.width, bidRef.rect.height);
        bidsGlg.cellSize = originalBidCellSize;
        bidsGlg.spacing = originalBidCellSize * 0.05f;

        labelsBidGlg.cellSize = new Vector2(originalBidCellSize.x, originalBidCellSize.y * 0.3f);
        labelsBidGlg.spacing = labelsBidGlg.cellSize * 0.05f;

        int verticalPadding = (int) (originalBidCellSize.x * 0.1f);

        headVlg.padding = new RectOffset(verticalPadding, verticalPadding, verticalPadding, 0);
        headVlg.spacing = verticalPadding;

        labelsBidGlg.padding = new RectOffset(verticalPadding, verticalPadding, verticalPadding, verticalPadding);
    }

    private void InvertBidAbstract()
    {
        InvertBidAbstractLabels();
    }

    /// <summary>
    /// Moves the first two array labels to the end of their sibling list. If the labels are
    /// siblings in array order A,B,C,D, the result is C,D,A,B: the headers rotate two seats,
    /// matching the two-column shift in LoadBidAbstract.
    /// </summary>
    private void InvertBidAbstractLabels()
    {
        positionLabels[0].transform.SetAsLastSibling();
        positionLabels[1].transform.SetAsLastSibling();
    }

    private void MoveBidAbstract()
    {
        // Places the panel at the table holder's anchored position, copied once at Start.
        GetComponent<RectTransform>().anchoredPosition = PlayManagerRefs.tableManager.tableHolder
            .GetComponent<RectTransform>().anchoredPosition;
    }

    /// <summary>
    /// Sides are matched by the first letter of each label's GameObject name. Vulnerable labels get
    /// the "true" colour and underline; the rest get the "false" colour, and their font style is
    /// left as it was.
    /// </summary>
    private void MarkBidAbstractVulnerability(Vulnerability _vulnerability)
    {
        switch (_vulnerability)
        {
            case Vulnerability.All:
                for (int i = 0; i < positionLabels.Length; i++)
                {
                    positionLabels[i].color = Colors.vulnerabilityColors[true];
                    positionLabels[i].fontStyle = FontStyles.Underline;
                }

                break;
            case Vulnerability.NS:
                for (int i = 0; i < positionLabels.Length; i++)
                {
                    if (positionLabels[i].name.StartsWith("N") || positionLabels[i].name.StartsWith("S"))
                    {
                        positionLabels[i].color = Colors.vulnerabilityColors[true];
                        positionLabels[i].fontStyle = FontStyles.Underline;
                    }
                    else
                    {
                        positionLabels[i].color = Colors.vulnerabilityColors[false];
                    }
                }

                break;
            case Vulnerability.EW:
                for (int i = 0; i < positionLabels.Length; i++)
                {
                    if (positionLabels[i].name.StartsWith("E") || positionLabels[i].name.StartsWith("W"))
                    {
                        positionLabels[i].color = Colors.vulnerabilityColors[true];
                        positionLabels[i].fontStyle = FontStyles.Underline;
                    }
                    else
                    {
                        positionLabels[i].color = Colors.vulnerabilityColors[false];
                    }
                }

                break;
            case Vulnerability.None:
                for (int i = 0; i < positionLabels.Length; i++)
                {
                    positionLabels[i].color = Colors.vulnerabilityColors[false];
                }

                break;
        }
    }

    public void LoadBidAbstract()
    {
        List<ZentaRa.Bidding.ExtendedModel.BidCard> auction = Deal.getAuction();
        Position dealer = Deal.getDealer();
        // num is the dealer's column, and so the count of empty leading cells: N=0, E=1, S=2, W=3.
        // When dummy is inverted, the column moves two seats, so dealer S gives 0 and dealer E
        // gives 3.
        int num = 0;
        switch (dealer)
        {
            case Position.E:
                num = 1;
                if (PlayManagerRefs.playManager.DummyInverted)
                {
                    num = 3;
                }

                break;
            case Position.S:
                num = 2;
                if (PlayManagerRefs.playManager.DummyInverted)
                {
                    num = 0;
                }

                break;
            case Position.N:
                num = 0;
                if (PlayManagerRefs.playManager.DummyInverted)
                {
                    num = 2;
                }

                break;
            case Position.W:
                num = 3;
                if (PlayManagerRefs.playManager.DummyInverted)
                {
                    num = 1;
                }

                break;
        }

        if (num != 0)
        {
            for (int i = 0; i < num; i++)
            {
                // Spacers keep the Image component disabled, so each takes a grid slot but draws
                // nothing. This pushes the first real bid into the dealer's column.
                GameObject gameObject = Instantiate(bidOri);
                gameObject.transform.SetParent(bidContainer, false);
                gameObject.transform.localScale = bidOri.transform.localScale;
                gameObject.GetComponent<Image>().enabled = false;
                gameObject.SetActive(true);
            }
        }

        // Cells are only appended: a second call adds spacers and bids after the existing children
        // without removing them.
        for (int i = 0; i < auction.Count; i++)
        {
            GameObject gameObject2 = Instantiate(bidOri);
            gameObject2.transform.SetParent(bidContainer);
            gameObject2.transform.localScale = bidOri.transform.localScale;
            gameObject2.name = "BidCard" + i;
            // The sprite path is the bid's getName() result plus a fixed suffix. If no sprite is
            // found, the error is logged and the card is still shown with the template's sprite.
            Sprite sprite = Resources.Load<Sprite>("Sprites/Common/BidCards/" + auction[i].getName() +
                                                   "BiddingBidBidCard");

            if (sprite)
                gameObject2.GetComponent<Image>().sprite = sprite;
            else
                ZentaRa.Debug.LogError("Sprite not found", this);

            gameObject2.SetActive(true);
        }

        // The template is hidden only after cloning. Clones are activated explicitly, so they stay
        // visible either way.
        bidOri.SetActive(false);
    }
}
