/*
 * Builds the bidding-review panel for one Deal on a results screen. Start registers the component
 * in the scene's reference holder and loads the row prefab. generateBidding then picks a layout by
 * the active scene. In the league results scene or the master lobby it rebuilds the auction grid
 * of four bid slots per row, colours the seat labels by vulnerability and shows the result. In the
 * mini results scene it hides the grid and shows only the contract and the result. Deal must be
 * set before generateBidding, and Start must have run before ResetBiddingRows.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using FenroTor.Definitions;
using ZentaRa.Model;
using ZentaRa.Utilities;
using ZentaRa.Bidding.ExtendedModel;
using FenroTor.Values;
using TMPro;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using FenroTor.Scenes;
using ZentaRa.Client;

public class ReviewBidding : MonoBehaviour
{
    /// <summary>
    /// Folder under Resources; setSpriteBidCard appends the bid name and a fixed suffix to it.
    /// </summary>
    private const string pathSprites = "Sprites/Common/BidCards/";
    /// <summary>
    /// Only its rect height is read, and resizeRows uses it to size every row.
    /// </summary>
    public RectTransform templateRow;

    public CanvasGroup canvasGroup;

    public GameObject PositionRow;
    /// <summary>
    /// First auction row; ResetBiddingRows replaces it with a fresh prefab instance and
    /// fillBidCards clones it for further rows.
    /// </summary>
    public GameObject BiddingRow;
    public GameObject ResultBox;
    public GameObject BiddingVL;
    public GameObject surrenderClaimRow;
    
    public TextMeshProUGUI[] positions;
    public TextMeshProUGUI resultTxt;
    public TextMeshProUGUI percentageTxt;

    public GameObject contractRow;
    public TextMeshProUGUI contractText;

    public VerticalLayoutGroup holderVLG;

    private Deal d;
    private float sizeTemplateY;
    /// <summary>
    /// Row prefab loaded in Start; it stays null until Start runs.
    /// </summary>
    private GameObject biddingRefRow;

    public Deal Deal
    {
        get { return d; }
        set { d = value; }
    }

    // Use this for initialization
    void Start()
    {
		// Both scene names come from the same lookup, so the branch follows the gamesMode whose
		// results scene is loaded.
		if (SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.league]))
		{
            ResultsLeagueManagerRefs.ReviewBiddingLogic = this;
        }
        else if (SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.mini]))
        {
            ResultsMiniManagerRefs.ReviewBiddingLogic = this;

            // In the mini results scene the bidding column is narrowed to the middle 30% of its
            // parent (anchors 0.35 to 0.65), and the vertical anchors are kept.
            BiddingVL.GetComponent<RectTransform>().anchorMax = new Vector2(0.65f, BiddingVL.GetComponent<RectTransform>().anchorMax.y);
            BiddingVL.GetComponent<RectTransform>().anchorMin = new Vector2(0.35f, BiddingVL.GetComponent<RectTransform>().anchorMin.y);
        }

        biddingRefRow = Resources.Load(FenroTor.Paths.prefabsFolder + "ReviewHand/ReviewHandBiddingRow") as GameObject;        
    }

    #region Public Methods

    public void ShowReviewBidding(bool _show, bool _immediately = false)
    {
        // Only hiding can be instant; showing always fades over 0.1 s, so the panel is not fully
        // visible on the same frame.
        if (!_show && _immediately)
        {
            canvasGroup.alpha = 0f;
        }
        else
        {
            canvasGroup.DOFade(_show ? 1f : 0f, 0.1f);
        }
    }

    public void generateBidding()
    {
        BiddingVL.SetActive(true);
		// In scenes other than these three, nothing beyond activating BiddingVL happens.
		if (SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.league])
		    || (SceneManager.GetActiveScene().name).Equals(Scenes.SceneEnumToName(SceneBridge.MasterLobby)))
		{
            contractRow.SetActive(false);
            // Old rows are cleared before sizing, so resizeRows applies the height to the new
            // BiddingRow instance.
            ResetBiddingRows();

            // Rect height of the template: yMin -40 and yMax 40 give 80, and the position and
            // result rows then get 80% of it.
            sizeTemplateY = Mathf.Abs(templateRow.rect.yMin - templateRow.rect.yMax);

            resizeRows();

            colorVulnerability();

            // fillBidCards runs after resizeRows, so clones made from BiddingRow inherit its
            // height.
            fillBidCards();

            fillResult();
        }
        else if (SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.mini]))
        {
            PositionRow.gameObject.SetActive(false);
            BiddingRow.gameObject.SetActive(false);
            contractRow.SetActive(true);

            sizeTemplateY = Mathf.Abs(templateRow.rect.yMin - templateRow.rect.yMax);

            resizeRows();

            fillContract();

            fillResult();
        }
    }

    private void fillContract()
    {
        // Builds TextMeshPro sprite tags: the contract's bid suit as an atlas index, then a second
        // tag for doubled (index 5) or redoubled (index 6).
        contractText.text = "<sprite=" + FenroTor.Tools.Suit.BidSuitToAtlasId(d, gamesMode.mini) + ">";

        if (d.getContract().isDouble())
        {
            contractText.text += "<sprite=5>";
        }
        else if (d.getContract().isReDouble())
        {
            contractText.text += "<sprite=6>";
        }
    }

    /// <summary>
    /// Removes every child of BiddingVL whose name contains "BiddingRow", which also catches the
    /// "(Clone)" copies made earlier, then adds a fresh prefab instance as the new BiddingRow.
    /// </summary>
    public void ResetBiddingRows()
    {
        List<GameObject> auxList = new List<GameObject>();
        foreach (Transform transChild in BiddingVL.transform)
        {
            if (transChild.name.Contains("BiddingRow"))
            {
                auxList.Add(transChild.gameObject);
            }
        }

        foreach (GameObject go in auxList)
        {
            // Destroy only takes effect at the end of the frame, so detaching first takes the row
            // out of the layout at once.
            go.transform.SetParent(null);
            Destroy(go);
        }

        GameObject root = Instantiate<GameObject>(biddingRefRow);
        // Passing false keeps the prefab's local layout values instead of its world position.
        root.transform.SetParent(BiddingVL.transform, false);

        BiddingRow = root;
    }
    #endregion

    #region Private Methods

    private void resizeRows()
    {
        PositionRow.GetComponent<LayoutElement>().minHeight = sizeTemplateY * 0.8f;
        BiddingRow.GetComponent<LayoutElement>().minHeight = sizeTemplateY;
        contractRow.GetComponent<LayoutElement>().minHeight = sizeTemplateY;
        ResultBox.GetComponent<LayoutElement>().minHeight = sizeTemplateY * 0.8f;

        // The surrender/claim row is sized with the others but always hidden here;
        // ActivateSurrenderClaimRow shows it.
        surrenderClaimRow.GetComponent<LayoutElement>().minHeight = sizeTemplateY;
        surrenderClaimRow.SetActive(false);
    }

    private void colorVulnerability()
    {
        // Seats 0 to 3 map to Position values by cast, so positions must hold four labels in that
        // order.
        for (int i = 0; i < 4; i++)
        {
            positions[i].color = GameUtils.Values.vulnerabilityColors[Utils.isVul(d.getVulnerability(), (Position)i)];
        }
    }

    /// <summary>
    /// Lays out the auction as a grid of four seats per row, with the first bid under the dealer's
    /// column.
    /// </summary>
    private void fillBidCards()
    {
        GameObject obj;
        int dealerPosition = (int)d.getDealer();
        // Counts the rows from the top-left slot of the grid to the last bid. With dealer 2 and 7
        // bids this is 9/4 = 2.25, so 3 rows: the first row plus 2 clones.
        double endRowsArrivals = (dealerPosition + d.getAuction().Count) / 4d;
        // Create new rows if necessary
        for (int j = 1; j < System.Math.Ceiling(endRowsArrivals); j++)
        {
            // Clones are made before the first row is filled, so they start from the unfilled
            // prefab images.
            obj = Instantiate(BiddingRow) as GameObject;
            obj.transform.SetParent(BiddingRow.transform.parent, false);
            // Row j starts at slot j*4. With dealer 2, row 1 shows bids 2 to 5 and row 2 shows bid
            // 6 plus three transparent slots.
            fillRowBidCard(obj, j * 4, dealerPosition);
            obj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        }

        
        // Keeps the result box below all newly added rows.
        ResultBox.transform.SetAsLastSibling();

        // Fill the first row
        fillFirstRowBidCard(dealerPosition);
    }

    private void fillRowBidCard(GameObject row, int initPosition, int dealerPosition)
    {
        Image im;
        Color aux;
        int bidCardPos;
        for (int i = 0; i < 4; i++)
        {
            im = row.transform.GetChild(0).GetChild(i).GetComponent<Image>();
            // Slot index minus the dealer offset gives the auction index. A slot at or beyond the
            // auction's end is made transparent rather than removed, so the four columns stay
            // aligned.
            bidCardPos = i + initPosition - dealerPosition;
            if (bidCardPos >= d.getAuction().Count)
            { // Transparent bidCard
                aux = im.color;
                aux.a = 0f;
                im.color = aux;
            }
            else
            {
                setSpriteBidCard(im, d.getAuction().ElementAt(bidCardPos));
            }
        }
    }

    private void fillFirstRowBidCard(int dealerPosition)
    {
        Image im;
        Color aux;
        for (int i = 0; i < 4; i++)
        {
            im = BiddingRow.transform.GetChild(0).GetChild(i).GetComponent<Image>();
            // Columns before the dealer are blank, and column i after them shows bid i - dealer,
            // so dealer 2 puts bids 0 and 1 in columns 2 and 3.
            if (i < dealerPosition)
            { // Transparent bidCard
                aux = im.color;
                aux.a = 0f;
                im.color = aux;
            }
            else
            {
                setSpriteBidCard(im, d.getAuction().ElementAt(i - dealerPosition));
            }
        }
    }

    private void setSpriteBidCard(Image bidcardImage, BidCard bidcard)
    {
        // When no sprite exists for a bid name, the error is logged and the image keeps whatever
        // sprite it had.
        Sprite spr = Resources.Load<Sprite>(pathSprites + bidcard.getName() + "BiddingBidBidCard");
        if (spr)
        {
            bidcardImage.sprite = spr;
        }
        else
        {
            ZentaRa.Debug.LogError("Sprite not found", this);
        }
    }

    private void fillResult()
    {
        // A passed-out deal hides both texts and tints the box grey instead of showing a score.
        if (d.getContract().isPass())
        {
            resultTxt.gameObject.SetActive(false);
            percentageTxt.gameObject.SetActive(false);
            ResultBox.GetComponent<Image>().color = new Color(0.8392157f, 0.8392157f, 0.8392157f);
        }
        else
        {
            ResultBox.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);

            if (SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(SceneBridge.MasterLobby))
            {
                MasterLobbyLogic masterLobbyLogic = GameObject.Find("SceneManager").GetComponent<MasterLobbyLogic>();
    
                // Difference between the tricks and the contract's value plus six. With value 4,
                // 11 tricks give +1, 10 give "=" and 9 give -1.
                int result = Deal.getResult() - (Deal.getContract().getValueContract() + 6);

                if (result == 0)
                {
                    resultTxt.text = "=";
                }
                else
                {
                    resultTxt.text = result > 0 ? ("+" + result.ToString()) : (result.ToString());
                }

                resultTxt.gameObject.SetActive(true);
                percentageTxt.gameObject.SetActive(false);
            }
            else
            {
                // In the results scenes the score comes from the server record of the user being
                // reviewed, not from the Deal, and that record also carries a percentage.
                MPLocal mpLog = null;
                if (SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.league]))
                {
                    mpLog = ResultsLeagueManagerRefs.resultsLogic.ListMPsLoadedServer.Find(x => x.IDUser == ResultsLeagueManagerRefs.reviewLogic.ActualUserId);
                }
                else if (SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.mini]))
                {
                    mpLog = ResultsMiniManagerRefs.resultsLogic.ListMPsLoadedServer.Find(x => x.IDUser == ResultsMiniManagerRefs.reviewLogic.ActualUserId);
                }

                int result = mpLog.Result - (mpLog.Contract.getValueContract() + 6);

                if (result == 0)
                {
                    resultTxt.text = "=";
                }
                else
                {
                    resultTxt.text = result > 0 ? ("+" + result.ToString()) : (result.ToString());
                }

                percentageTxt.text = mpLog.Percentage.ToString() + "%";

                resultTxt.gameObject.SetActive(true);
                percentageTxt.gameObject.SetActive(true);
            }
        }
    }

    public void ActivateSurrenderClaimRow(bool _value, string _text)
    {
        // Moved to the end so it sits after the result box in the vertical layout.
        surrenderClaimRow.transform.SetAsLastSibling();
        surrenderClaimRow.SetActive(_value);
        surrenderClaimRow.GetComponentInChildren<TextMeshProUGUI>().text = _text;
    }
    #endregion
}
