/*
 * Drives the table view of a lesson scene. It localizes and colors the seat labels, fades the
 * bidding and play tables in and out, and shows the final contract card beside the declarer's
 * seat. Placing a contract (PlaceContract or PlaceContractMini) hides the other bid slots and then
 * calls InitTableMask. InitTableMask measures the seat labels and the contract card, shrinks the
 * four corner masks by those sizes and records turn marker points in turnMarkerPositions.
 * ResetContractPlacing undoes all of this and has to run before another placement, because
 * turnMarkerPositions.Add throws on a seat that is already present. The contract button switches
 * between the bidding summary panel and the lesson text, swapping its own click listener each
 * time.
 */
using FenroTor.Sound;
using FenroTor.Values;
using ZentaRa;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using DG.Tweening;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;

public partial class LearningTable : Pause
{
    #region Constants

    #endregion

    #region Private Fields

    private const string tracePrefix = "<b>[LEARN TABLE]</b> - ";

    #endregion

    #region Unity Editor Fields

    /// <summary>
    /// Its sprite is replaced by LoadTableBg to match the app color setting.
    /// </summary>
    public Image imgSceneBg;

    /// <summary>
    /// Each holder needs a CanvasGroup: ShowBidTable and ShowPlayTable fade its alpha, and the
    /// visibility checks read that alpha.
    /// </summary>
    public GameObject bidTableHolder;
    public GameObject playTableHolder;

    /// <summary>
    /// Both arrays are indexed by (int)Position, so element order must follow the Position values
    /// for N, E, S and W. MarkVulnerability walks both arrays with one index, so they need the same
    /// length. InitTableMask reads the seat from the last character of each play label's name.
    /// </summary>
    public TextMeshProUGUI[] bidPositionLabels;
    public TextMeshProUGUI[] playPositionLabels;

    public Transform trickHolder;
    public GameObject[] trickPositionsReferences;

    /// <summary>
    /// Four corner masks named by two seat letters: WN, NE, ES and SW. InitTableMask and
    /// ResetTableMask choose their anchors by these exact names.
    /// </summary>
    public RectTransform[] tableMaskHolder;

    /// <summary>
    /// Parent of the per-seat contract slots, each named "bid" plus a seat letter, along with area
    /// and trick children that stay visible when a contract is placed.
    /// </summary>
    public GameObject bidHolder;
    public GameObject bidAbstractHolder;
    /// <summary>
    /// Reassigned to the declarer's contract slot on placement. Its Button opens and closes the
    /// bidding summary.
    /// </summary>
    public GameObject bidAbstractShowBtn;
    public GameObject bidAbstractHideBtn;

    /// <summary>
    /// One marker point per seat, in the local space of the mask parent. It is filled by
    /// InitTableMask and emptied by ResetTableMask.
    /// </summary>
    public Dictionary<Position, Vector2> turnMarkerPositions;
    public Dictionary<Position, Vector3> trickPositions;

    /// <summary>
    /// True from PlaceContract or PlaceContractMini until ResetContractPlacing.
    /// </summary>
    public bool isContractPlaced;

    #endregion

    #region Unity Methods
    /// <summary>
    /// Creates the marker dictionary before any placement can add to it. It also writes plain
    /// localized seat names before MarkDealer or MarkVulnerability change the labels.
    /// </summary>
    private void Awake()
    {
        turnMarkerPositions = new Dictionary<Position, Vector2>();
        isContractPlaced = false;

        LocalizatePositionLabels();
        LoadTableBg();
    }

    // Use this for initialization
    void Start()
    {
        // Runs after every Awake in the scene, so objects set up there are ready.
        InitTrickPositions();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Writes the upper-case localized seat names into both label sets. This overwrites any dealer
    /// word or underline tags added earlier. InitTableMask calls it again so that label bounds are
    /// measured on the plain names.
    /// </summary>
    private void LocalizatePositionLabels()
    {
        FenroTor.Localization.LocalizationManager
            .SetTraslationUpper(bidPositionLabels[(int)Position.N], "bid.North");
        FenroTor.Localization.LocalizationManager
            .SetTraslationUpper(bidPositionLabels[(int)Position.E], "bid.East");
        FenroTor.Localization.LocalizationManager
            .SetTraslationUpper(bidPositionLabels[(int)Position.S], "bid.South");
        FenroTor.Localization.LocalizationManager
            .SetTraslationUpper(bidPositionLabels[(int)Position.W], "bid.West");

        FenroTor.Localization.LocalizationManager
            .SetTraslationUpper(playPositionLabels[(int)Position.N], "bid.North");
        FenroTor.Localization.LocalizationManager
            .SetTraslationUpper(playPositionLabels[(int)Position.E], "bid.East");
        FenroTor.Localization.LocalizationManager
            .SetTraslationUpper(playPositionLabels[(int)Position.S], "bid.South");
        FenroTor.Localization.LocalizationManager
            .SetTraslationUpper(playPositionLabels[(int)Position.W], "bid.West");
    }

    /// <summary>
    /// The resource path includes the app color setting. For a setting whose text is "Blue", the
    /// path becomes "Sprites/Common/Tables/imgBlueTableBg_Sliced". When Resources.Load finds
    /// nothing it returns null, and the image is left with no sprite.
    /// </summary>
    public void LoadTableBg()
    {
        Sprite sceneBackground =
            Resources.Load<Sprite>("Sprites/Common/Tables/img" + DataStorage.gameSettings.AppColor + "TableBg_Sliced");

        imgSceneBg.sprite = sceneBackground;
    }

    /// <summary>
    /// A vulnerable seat gets the color stored under true, and its label text is wrapped in
    /// &lt;u&gt; underline tags. A non-vulnerable seat gets the color stored under false. The text
    /// is not reset here, so each call adds another pair of tags around what is already there.
    /// </summary>
    public void MarkVulnerability(Vulnerability _vulnerability)
    {
        switch (_vulnerability)
        {
            case Vulnerability.All:
                // One index serves both label arrays.
                for (int i = 0; i < bidPositionLabels.Length; i++)
                {
                    bidPositionLabels[i].color = Colors.vulnerabilityColors[true];
                    bidPositionLabels[i].text = "<u>" + bidPositionLabels[i].text + "</u>";

                    playPositionLabels[i].color = Colors.vulnerabilityColors[true];
                    playPositionLabels[i].text = "<u>" + bidPositionLabels[i].text + "</u>";
                }
                break;
            // North and South take the vulnerable color and underline; East and West take the
            // plain color.
            case Vulnerability.NS:
                bidPositionLabels[(int)Position.S].color = Colors.vulnerabilityColors[true];
                bidPositionLabels[(int)Position.W].color = Colors.vulnerabilityColors[false];
                bidPositionLabels[(int)Position.N].color = Colors.vulnerabilityColors[true];
                bidPositionLabels[(int)Position.E].color = Colors.vulnerabilityColors[false];

                bidPositionLabels[(int)Position.S].text = "<u>" + bidPositionLabels[(int)Position.S].text + "</u>";
                bidPositionLabels[(int)Position.N].text = "<u>" + bidPositionLabels[(int)Position.N].text + "</u>";

                playPositionLabels[(int)Position.S].color = Colors.vulnerabilityColors[true];
                playPositionLabels[(int)Position.W].color = Colors.vulnerabilityColors[false];
                playPositionLabels[(int)Position.N].color = Colors.vulnerabilityColors[true];
                playPositionLabels[(int)Position.E].color = Colors.vulnerabilityColors[false];

                playPositionLabels[(int)Position.S].text = "<u>" + bidPositionLabels[(int)Position.S].text + "</u>";
                playPositionLabels[(int)Position.N].text = "<u>" + bidPositionLabels[(int)Position.N].text + "</u>";
                break;
            // Mirror of the NS case: East and West are marked, North and South are not.
            case Vulnerability.EW:
                bidPositionLabels[(int)Position.S].color = Colors.vulnerabilityColors[false];
                bidPositionLabels[(int)Position.W].color = Colors.vulnerabilityColors[true];
                bidPositionLabels[(int)Position.N].color = Colors.vulnerabilityColors[false];
                bidPositionLabels[(int)Position.E].color = Colors.vulnerabilityColors[true];

                bidPositionLabels[(int)Position.W].text = "<u>" + bidPositionLabels[(int)Position.W].text + "</u>";
                bidPositionLabels[(int)Position.E].text = "<u>" + bidPositionLabels[(int)Position.E].text + "</u>";

                playPositionLabels[(int)Position.S].color = Colors.vulnerabilityColors[false];
                playPositionLabels[(int)Position.W].color = Colors.vulnerabilityColors[true];
                playPositionLabels[(int)Position.N].color = Colors.vulnerabilityColors[false];
                playPositionLabels[(int)Position.E].color = Colors.vulnerabilityColors[true];

                playPositionLabels[(int)Position.W].text = "<u>" + bidPositionLabels[(int)Position.W].text + "</u>";
                playPositionLabels[(int)Position.E].text = "<u>" + bidPositionLabels[(int)Position.E].text + "</u>";
                break;
            // Only colors change here; the label text is left as it is.
            case Vulnerability.None:
                for (int i = 0; i < bidPositionLabels.Length; i++)
                {
                    bidPositionLabels[i].color = Colors.vulnerabilityColors[false];
                    playPositionLabels[i].color = Colors.vulnerabilityColors[false];
                }
                break;
        }
    }

    /// <summary>
    /// Finds the bid label whose GameObject name is "label" plus the seat, for example "labelS" for
    /// South. That label's seat name is replaced by the upper-case localized dealer word in bold.
    /// If no name matches, nothing changes. ForceMeshUpdate rebuilds the text mesh at once, so its
    /// bounds match the new text.
    /// </summary>
    public void MarkDealer(Position _dealer)
    {
        foreach (TextMeshProUGUI label in bidPositionLabels)
        {
            if (label.name == "label" + _dealer)
            {
                label.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("bid.Dealer").ToUpper();
                label.fontStyle = FontStyles.Bold;
                label.ForceMeshUpdate();
            }
        }
    }

    /// <summary>
    /// Runs the fade as a coroutine on this object, so the caller is not blocked. The fade stops if
    /// this object is disabled.
    /// </summary>
    public void LoadBidTable(bool _load = true, bool _immediately = false)
    {
        StartCoroutine(ShowBidTable(_load, _immediately));
    }

    /// <summary>
    /// Hiding the play table also clears the placed contract and the table masks. The fade
    /// coroutine starts first; the reset then runs in the same call.
    /// </summary>
    public void LoadPlayTable(bool _load = true, bool _immediately = false)
    {
        StartCoroutine(ShowPlayTable(_load, _immediately));
        if (!_load)
        {
            ResetContractPlacing();
        }
    }

    /// <summary>
    /// Fades the CanvasGroup to 1 or 0 over 0.35 s, or 0 s when immediate, and yields until the
    /// tween completes. Callers can yield on it to wait for the fade. An alpha of 0 is what
    /// IsBidTableVisible treats as hidden.
    /// </summary>
    public IEnumerator ShowBidTable(bool _show, bool _immediately = false)
    {
        yield return bidTableHolder.GetComponent<CanvasGroup>()
            .DOFade(_show ? 1f : 0f, _immediately ? 0f : 0.35f).SetEase(Ease.OutSine).WaitForCompletion();
    }

    public IEnumerator ShowPlayTable(bool _show, bool _immediately = false)
    {
        yield return playTableHolder.GetComponent<CanvasGroup>()
            .DOFade(_show ? 1f : 0f, _immediately ? 0f : 0.35f).SetEase(Ease.OutSine).WaitForCompletion();
    }

    /// <summary>
    /// Changes only the declarer's slot ("bid" plus the seat). It enables the slot's button, adds a
    /// listener that opens the bidding panel, loads the contract sprite and sets or hides the
    /// double marker. Every other child is hidden unless its name contains "Area" plus the seat,
    /// contains "trick", or is "bidHideBtn". The method then trims the masks and fades the holder
    /// in.
    /// </summary>
    public void PlaceContract(Contract _contract, Position _position, float _animDuration = 0.5f)
    {
        isContractPlaced = true;
        foreach (Transform child in bidHolder.transform)
        {
            if (child.name == "bid" + _position)
            {
                bidAbstractShowBtn = child.gameObject;
                bidAbstractShowBtn.GetComponent<Button>().interactable = true;

                // AddListener adds to the listeners already there. ResetContractPlacing clears
                // them all, and ChangeBidAbstractBtnListener replaces them whenever the panel
                // toggles.
                bidAbstractShowBtn.GetComponent<Button>().onClick.AddListener(
                delegate {
                    ShowBidding();
                }
                );

                string prefix = "Sprites/Common/BidCardsContract/";
                Sprite contractSprite, xSprite;
                // The sprite name is the level, then the suit's string form, then a fixed suffix.
                // A level of 3 becomes "3", followed by the suit text and
                // "CardplayContractBidCard".
                int value = _contract.getValueContract();
                contractSprite =
                    Resources.Load<Sprite>(prefix + value + _contract.getSuit()+
                    "CardplayContractBidCard");
                if (contractSprite)
                {
                    child.FindChild("contract").GetComponent<Image>().sprite = contractSprite;
                }
                else
                {
                    Debug.LogError("Sprite not found", this);
                }

                // A redouble is checked first and loads the "XX" sprite. A plain double keeps
                // whatever image the double slot already has. A contract with neither hides the
                // double marker.
                if (_contract.isReDouble())
                {
                    xSprite =
                        Resources.Load<Sprite>(prefix + "XX" + "CardplayContractBidCard");
                    if (xSprite)
                    {
                        child.FindChild("double").GetComponent<Image>().sprite = xSprite;
                    }
                    else
                    {
                        Debug.LogError("Sprite not found", this);
                    }
                }
                else if ((!_contract.isDouble()) && (!_contract.isReDouble()))
                {
                    child.Find("double").gameObject.SetActive(false);
                }
            }
            else if (!child.name.Contains("Area" + _position) && !child.name.ToLower().Contains("trick") && child.name != "bidHideBtn")
            {
                child.gameObject.SetActive(false);
            }
        }

        // Runs after the slot loop, because InitTableMask measures and moves the declarer's slot.
        // For the double state it reads LearningManagerRefs.learningManager.Contract, not
        // _contract.
        InitTableMask(_position);

        // ResetContractPlacing sets this alpha to 0, so the holder fades back in from 0 after a
        // reset.
        bidHolder.GetComponent<CanvasGroup>().DOFade(1f, _animDuration);
    }

    /// <summary>
    /// Like PlaceContract, but the slot's button is made non-interactive and gets no listener, and
    /// the double marker is always hidden. The bidHideBtn child is not excepted here, so it is
    /// hidden along with the other seats' slots.
    /// </summary>
    public void PlaceContractMini(Contract _contract, Position _position, float _animDuration = 0.5f)
    {
        isContractPlaced = true;
        foreach (Transform child in bidHolder.transform)
        {
            if (child.name == "bid" + _position)
            {
                bidAbstractShowBtn = child.gameObject;
                child.GetComponent<Button>().interactable = false;

                string prefix = "Sprites/Common/BidCardsContract/Mini/";
                Sprite contractSprite;
                int value = _contract.getValueContract();
                // Level plus 6 gives the trick count. Level 2 gives 8, which is under 9, so the
                // sprite is "partial". Level 3 gives 9, so the sprite is "game".
                string contractType = (value + 6) < 9 ? "partial" : "game";
                contractSprite =
                    Resources.Load<Sprite>(prefix + contractType + _contract.getSuit() + "ContractBidCard");
                if (contractSprite)
                {
                    child.FindChild("contract").GetComponent<Image>().sprite = contractSprite;
                }
                else
                {
                    Debug.LogError("Sprite not found", this);
                }

                child.Find("double").gameObject.SetActive(false);
            }
            else if (!child.name.Contains("Area" + _position) && !child.name.ToLower().Contains("trick"))
            {
                child.gameObject.SetActive(false);
            }
        }

        InitTableMask(_position);

        bidHolder.GetComponent<CanvasGroup>().DOFade(1f, _animDuration);
    }

    /// <summary>
    /// Shows every child again and moves each "bid" child back to anchored position zero. It then
    /// hides the holder through alpha, disables the contract button and removes its listeners, and
    /// restores the masks. It needs bidAbstractShowBtn to refer to an object.
    /// </summary>
    public void ResetContractPlacing()
    {
        isContractPlaced = false;
        foreach (Transform child in bidHolder.transform)
        {
            child.gameObject.SetActive(true);
            if (child.name.Contains("bid"))
            {
                // Undoes the half-size shift that InitTableMask applied to the declarer's slot.
                child.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }
        }

        bidHolder.GetComponent<CanvasGroup>().alpha = 0f;

        bidAbstractShowBtn.GetComponent<Button>().interactable = false;

        bidAbstractShowBtn.GetComponent<Button>().onClick.RemoveAllListeners();

        ResetTableMask();
    }

    /// <summary>
    /// For each seat, works out a mask size as a fraction of the mask parent's rect. Other seats
    /// are measured from their label bounds; the declarer is measured from the contract card. Each
    /// seat also gets a turn marker point, and labels and the card are nudged. Each corner mask is
    /// then pulled toward its outer corner by these sizes. Every seat must end up in maskSizes
    /// exactly once: Add throws on a repeat, and the final loop throws on a missing key.
    /// </summary>
    private void InitTableMask(Position _position)
    {
        // Restores the plain seat names and rebuilds their meshes, so the bounds read below are
        // current this frame.
        LocalizatePositionLabels();
        foreach (TextMeshProUGUI posLbl in playPositionLabels)
        {
            posLbl.ForceMeshUpdate();
        }

        Dictionary<Position, Vector2> maskSizes = new Dictionary<Position, Vector2>();
        Position thisPosition;
        Vector3 localPos;
        float xPerc, yPerc;
        Vector2 markerPos;

        foreach (TextMeshProUGUI posLbl in playPositionLabels)
        {
            // The seat comes from the last character of the label name, so "labelN" gives "N".
            thisPosition = Utils.stringToPosition(posLbl.name.Substring(posLbl.name.Length - 1, 1));

            if (!posLbl.name.EndsWith(_position.ToString()))
            {
                foreach (RectTransform maskHolder in tableMaskHolder)
                {
                    if (maskHolder.name.EndsWith(thisPosition.ToString()))
                    {
                        // The corner at bounds center plus extents is converted into the mask
                        // parent's local space.
                        localPos = maskHolder.transform.parent.InverseTransformPoint(posLbl.transform.TransformPoint(posLbl.bounds.center + posLbl.bounds.extents));
                        // The *100 and /100 cancel out, leaving a plain fraction of the parent's
                        // size. For example, x = 120 in an 800-wide parent gives 0.15. After
                        // Math.Abs and the 1.3 factor, the mask size is 0.195. Math.Abs makes
                        // seats on either side of the parent's origin give a positive size.
                        xPerc = ((localPos.x * 100) / maskHolder.transform.parent.GetComponent<RectTransform>().rect.width) / 100;
                        yPerc = ((localPos.y * 100) / maskHolder.transform.parent.GetComponent<RectTransform>().rect.height) / 100;
                        maskSizes.Add(thisPosition, new Vector2(Math.Abs(xPerc) * 1.3f, Math.Abs(yPerc) * 1.3f));

                        markerPos = localPos;
                        // The marker moves 30% further from the origin along the seat's outward
                        // axis: x for North and South, y for East and West.
                        if (thisPosition == Position.N || thisPosition == Position.S)
                        {
                            markerPos.x *= 1.3f;
                        }
                        else
                        {
                            markerPos.y *= 1.3f;
                        }

                        // The South marker is lowered by the label's full height, which is twice
                        // extents.y.
                        if (thisPosition == Position.S)
                        {
                            markerPos.y = markerPos.y - posLbl.bounds.extents.y * 2;
                        }
                        turnMarkerPositions.Add(thisPosition, markerPos);

                        // Each label is shifted by half its height: East and South move down, West
                        // and the remaining seat (North) move up. ResetTableMask puts them back at
                        // zero.
                        RectTransform textRect = posLbl.GetComponent<RectTransform>();
                        if (posLbl.name.EndsWith("E"))
                        {
                            textRect.anchoredPosition = new Vector2(textRect.anchoredPosition.x, textRect.anchoredPosition.y - posLbl.bounds.extents.y);
                        }
                        else if (posLbl.name.EndsWith("W"))
                        {
                            textRect.anchoredPosition = new Vector2(textRect.anchoredPosition.x, textRect.anchoredPosition.y + posLbl.bounds.extents.y);
                        }
                        else if (posLbl.name.EndsWith("S"))
                        {
                            textRect.anchoredPosition = new Vector2(textRect.anchoredPosition.x, textRect.anchoredPosition.y - posLbl.bounds.extents.y);
                        }
                        else
                        {
                            textRect.anchoredPosition = new Vector2(textRect.anchoredPosition.x, textRect.anchoredPosition.y + posLbl.bounds.extents.y);
                        }
                    }
                }
            }
            else if (posLbl.name.EndsWith(_position.ToString()))
            {
                posLbl.gameObject.SetActive(false);

                //Invert Dummy Bid place
                foreach (Transform child in bidHolder.transform)
                {
                    if (child.name == "bid" + _position)
                    {
                        // Each seat letter ends exactly one mask name (WN, NE, ES or SW), so the
                        // loop finds one mask for the declarer.
                        RectTransform mask = null;
                        RectTransform contractCard = child.GetComponent<RectTransform>();
                        foreach (RectTransform maskHolder in tableMaskHolder)
                        {
                            if (maskHolder.name.EndsWith(_position.ToString()))
                            {
                                mask = maskHolder;
                            }
                        }
                        // Uses the card rect's center plus half its size, which is its top-right
                        // corner.
                        localPos = mask.transform.parent.InverseTransformPoint(child.transform.TransformPoint(contractCard.rect.center + (contractCard.rect.size / 2)));
                        xPerc = ((localPos.x * 100) / mask.transform.parent.GetComponent<RectTransform>().rect.width) / 100;
                        yPerc = ((localPos.y * 100) / mask.transform.parent.GetComponent<RectTransform>().rect.height) / 100;
                        thisPosition = _position;

                        // A contract with no double halves the fractions and then applies 1.3,
                        // which is 0.65 of the card corner. A doubled or redoubled contract
                        // applies 1.15 instead. For a raw fraction of 0.2, that gives 0.13 or
                        // 0.23.
                        if (!LearningManagerRefs.learningManager.Contract.isDouble() && !LearningManagerRefs.learningManager.Contract.isReDouble())
                        {
                            xPerc = (xPerc / 2);
                            yPerc = (yPerc / 2);
                        }

                        if (!LearningManagerRefs.learningManager.Contract.isDouble() && !LearningManagerRefs.learningManager.Contract.isReDouble())
                        {
                            maskSizes.Add(thisPosition, new Vector2(Math.Abs(xPerc) * 1.3f, Math.Abs(yPerc) * 1.3f));
                        }
                        else
                        {
                            maskSizes.Add(thisPosition, new Vector2(Math.Abs(xPerc) * 1.15f, Math.Abs(yPerc) * 1.15f));
                        }


                        // The marker is scaled the same way as the mask size.
                        markerPos = (Vector2)localPos;
                        if (thisPosition == Position.N || thisPosition == Position.S)
                        {
                            if (!LearningManagerRefs.learningManager.Contract.isDouble() && !LearningManagerRefs.learningManager.Contract.isReDouble())
                            {
                                markerPos.x *= 1.3f;
                                markerPos.x /= 2;
                            }
                            else
                            {
                                markerPos.x *= 1.15f;
                            }
                        }
                        else
                        {
                            if (!LearningManagerRefs.learningManager.Contract.isDouble() && !LearningManagerRefs.learningManager.Contract.isReDouble())
                            {
                                markerPos.y *= 1.3f;
                                markerPos.y /= 2;
                            }
                            else
                            {
                                markerPos.y *= 1.15f;
                            }
                        }

                        // For South, West and East, one marker coordinate is taken from the hidden
                        // label's bounds instead. South uses the label's bottom edge for y; West
                        // and East use its right edge for x. North keeps the card-based value.
                        if (thisPosition == Position.S)
                        {
                            markerPos.y = mask.transform.parent.InverseTransformPoint(posLbl.transform.TransformPoint(posLbl.bounds.center - posLbl.bounds.extents)).y;
                        }
                        else if (thisPosition == Position.W)
                        {
                            markerPos.x = mask.transform.parent.InverseTransformPoint(posLbl.transform.TransformPoint(posLbl.bounds.center + posLbl.bounds.extents)).x;
                        }
                        else if (thisPosition == Position.E)
                        {
                            markerPos.x = mask.transform.parent.InverseTransformPoint(posLbl.transform.TransformPoint(posLbl.bounds.center + posLbl.bounds.extents)).x;
                        }
                        turnMarkerPositions.Add(thisPosition, markerPos);

                        // The card is shifted by half its size: East moves right, West moves left,
                        // and North and South both move down. ResetContractPlacing sets it back to
                        // zero.
                        RectTransform contractRect = child.GetComponent<RectTransform>();
                        switch (_position)
                        {
                            case Position.E:
                                contractRect.anchoredPosition = new Vector2(contractRect.anchoredPosition.x + (contractRect.rect.width/2), contractRect.anchoredPosition.y);
                                break;
                            case Position.W:
                                contractRect.anchoredPosition = new Vector2(contractRect.anchoredPosition.x - (contractRect.rect.width / 2), contractRect.anchoredPosition.y);
                                break;
                            case Position.N:
                                contractRect.anchoredPosition = new Vector2(contractRect.anchoredPosition.x, contractRect.anchoredPosition.y - (contractRect.rect.height / 2));
                                break;
                            case Position.S:
                                contractRect.anchoredPosition = new Vector2(contractRect.anchoredPosition.x, contractRect.anchoredPosition.y - (contractRect.rect.height / 2));
                                break;
                        }
                    }
                }
            }
        }

        // The first letter of a mask name is a seat, and the second size comes from
        // Utils.nextPlayer of that seat. For WN, the right edge moves left by the next seat's
        // width fraction and the bottom edge moves up by West's height fraction. Each corner
        // shrinks toward its outer corner of the parent.
        Position pos = Position.E;
        foreach (RectTransform maskHolder in tableMaskHolder)
        {
            string namePos = maskHolder.name;
            pos = Utils.stringToPosition(namePos.Substring(0, 1));
            if (namePos == "WN")
            {
                maskHolder.anchorMax = new Vector2(maskHolder.anchorMax.x - maskSizes[Utils.nextPlayer(pos)].x, maskHolder.anchorMax.y);
                maskHolder.anchorMin = new Vector2(maskHolder.anchorMin.x, maskHolder.anchorMin.y + maskSizes[pos].y);
            }
            else if (namePos == "NE")
            {
                maskHolder.anchorMin = new Vector2(maskHolder.anchorMin.x + maskSizes[pos].x, maskHolder.anchorMin.y + maskSizes[Utils.nextPlayer(pos)].y);
            }
            else if (namePos == "ES")
            {
                maskHolder.anchorMax = new Vector2(maskHolder.anchorMax.x, maskHolder.anchorMax.y - maskSizes[pos].y);
                maskHolder.anchorMin = new Vector2(maskHolder.anchorMin.x + maskSizes[Utils.nextPlayer(pos)].x, maskHolder.anchorMin.y);
            }
            else if (namePos == "SW")
            {
                maskHolder.anchorMax = new Vector2(maskHolder.anchorMax.x - maskSizes[pos].x, maskHolder.anchorMax.y - maskSizes[Utils.nextPlayer(pos)].y);
            }
        }
    }

    /// <summary>
    /// Gives each corner mask its quarter of the parent again; for example, WN spans x 0 to 0.5 and
    /// y 0.5 to 1. Clearing the markers lets the next InitTableMask add them again. Labels return
    /// to anchored zero, but the declarer's hidden label stays hidden until ActivatePositionLabels
    /// runs.
    /// </summary>
    public void ResetTableMask()
    {
        turnMarkerPositions.Clear();

        foreach (RectTransform maskHolder in tableMaskHolder)
        {
            switch (maskHolder.name)
            {
                case "WN":
                    maskHolder.anchorMin = new Vector2(0f, 0.5f);
                    maskHolder.anchorMax = new Vector2(0.5f, 1f);
                    break;
                case "NE":
                    maskHolder.anchorMin = new Vector2(0.5f, 0.5f);
                    maskHolder.anchorMax = new Vector2(1f, 1f);
                    break;
                case "ES":
                    maskHolder.anchorMin = new Vector2(0.5f, 0f);
                    maskHolder.anchorMax = new Vector2(1f, 0.5f);
                    break;
                case "SW":
                    maskHolder.anchorMin = new Vector2(0f, 0f);
                    maskHolder.anchorMax = new Vector2(0.5f, 0.5f);
                    break;
            }
        }

        foreach (TextMeshProUGUI posLbl in playPositionLabels)
        {
            posLbl.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }
    }

    /// <summary>
    /// Also brings back the declarer's label that InitTableMask hid.
    /// </summary>
    public void ActivatePositionLabels()
    {
        foreach (TextMeshProUGUI posLbl in playPositionLabels)
        {
            posLbl.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shrinks the lesson text to zero width over 0.25 s and then deactivates it. The bidding panel
    /// is then shown and grown to full scale over 0.25 s. After that, the contract button is
    /// switched to hiding and the hide button appears.
    /// </summary>
    public void ShowBidding() {
        SoundManager.Instance.PlaySound(Sound.Swipe);
		LearningManagerRefs.lessonTextManager.lessonTextHolder.transform.DOScaleX(0f, 0.25f).SetEase(Ease.OutSine).OnComplete(delegate () {
            LearningManagerRefs.lessonTextManager.lessonTextHolder.gameObject.SetActive(false);
            bidAbstractHolder.SetActive(true);
            RectTransform bidAbstractRT = bidAbstractHolder.transform.GetComponent<RectTransform>();
            HOTween.To(bidAbstractRT, 0.25f, new TweenParms()
                    .Prop("localScale", new Vector3(1f, 1f, 1f))
                    .Ease(EaseType.EaseInSine)
                    .OnComplete((TweenDelegate.TweenCallback)delegate () {
                        ChangeBidAbstractBtnListener("hideBidding");
                        bidAbstractHideBtn.gameObject.SetActive(true);
                    })
            );
        });
    }

    /// <summary>
    /// Reverse of ShowBidding: the panel shrinks to zero width and is hidden, the lesson text grows
    /// back, and only then does the button switch to showing again.
    /// </summary>
    public void HideBidding() {
        SoundManager.Instance.PlaySound(Sound.Swipe);
        RectTransform bidAbstractRT = bidAbstractHolder.transform.GetComponent<RectTransform>();
        HOTween.To(bidAbstractRT, 0.25f, new TweenParms()
                .Prop("localScale", new Vector3(0f, 1f, 1f))
                .Ease(EaseType.EaseOutSine)
                .OnComplete((TweenDelegate.TweenCallback)delegate () {
                    bidAbstractHolder.SetActive(false);
                    bidAbstractHideBtn.gameObject.SetActive(false);
                    LearningManagerRefs.lessonTextManager.lessonTextHolder.gameObject.SetActive(true);
                    LearningManagerRefs.lessonTextManager.lessonTextHolder.transform.DOScaleX(1f, 0.25f).SetEase(Ease.InSine).OnComplete(delegate () {
                        ChangeBidAbstractBtnListener("showBidding");
                    });
                })
        );
    }

    /// <summary>
    /// Sets the end state of HideBidding without animation. The panel's x scale is set to 0, so the
    /// next ShowBidding grows it from nothing.
    /// </summary>
    public void HideBiddingImmediately() {
        bidAbstractHolder.SetActive(false);
        bidAbstractHideBtn.gameObject.SetActive(false);
        bidAbstractHolder.transform.localScale = new Vector3(0f, 1f, 1f);

        LearningManagerRefs.lessonTextManager.lessonTextHolder.gameObject.SetActive(true);
        LearningManagerRefs.lessonTextManager.lessonTextHolder.transform.localScale = new Vector3(1f, 1f, 1f);

        ChangeBidAbstractBtnListener("showBidding");
    }

    /// <summary>
    /// Removing all listeners first leaves exactly one handler. Any string other than the two names
    /// leaves the button with no listener. Exceptions, for example from a missing Button, are
    /// logged and not rethrown.
    /// </summary>
    private void ChangeBidAbstractBtnListener(string _method) {
        try {
            bidAbstractShowBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            if (_method == "showBidding") {
                bidAbstractShowBtn.GetComponent<Button>().onClick.AddListener(ShowBidding);
            } else if (_method == "hideBidding") {
                bidAbstractShowBtn.GetComponent<Button>().onClick.AddListener(HideBidding);
            }
        } catch (Exception ex) {
            ZentaRa.Debug.Log(ex.ToString());
        }
    }

    /// <summary>
    /// activeSelf reads only the panel's own active flag, not whether its parents are active.
    /// </summary>
    public bool IsBiddingActive() {
        return bidAbstractHolder.activeSelf;
    }

    /// <summary>
    /// A missing CanvasGroup or an alpha of exactly 0 counts as hidden. Any other alpha counts as
    /// visible, including partway through a fade.
    /// </summary>
    public bool IsBidTableVisible() {
        if (bidTableHolder.GetComponent<CanvasGroup>() == null || bidTableHolder.GetComponent<CanvasGroup>().alpha == 0f) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same test as IsBidTableVisible, applied to the play table's CanvasGroup.
    /// </summary>
    public bool IsPlayTableVisible() {
        if (playTableHolder.GetComponent<CanvasGroup>() == null || playTableHolder.GetComponent<CanvasGroup>().alpha == 0f) {
            return false;
        }
        return true;
    }
    #endregion

    #region Private Methods
    #endregion
}
