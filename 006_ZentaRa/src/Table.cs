/*
 * Sets up the card-play table and switches between it and the bidding summary. Awake localizes the
 * N/E/S/W labels and loads a background sprite chosen by the app colour. The LoadTable coroutine
 * then lays out the table in a fixed order: PlaceTable swaps labels and masks to their partners or
 * shifts the table sideways, MarkVulnerability colours the labels, and PlaceContract or
 * PlaceContractMini shows the declarer's contract card and calls InitTableMask. InitTableMask
 * parses the label and mask object names that InvertBidTable rewrites, so PlaceTable must run
 * first. showBidding and hideBidding tween between the two views and set the shared Pause._paused
 * flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using ZentaRa.Client;
using ZentaRa.Model;
using ZentaRa.Utilities;
using PathologicalGames;

using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public partial class Table : Pause, IDropHandler
{

    // Conancat this prefix to all logged messages for this object
    private const string tracePrefix = "[TABLE] - ";

	public Image imgSceneBg;
	public GameObject tableHolder;
    public RectTransform tableDespRT;

    /// <summary>
    /// Each mask's name encodes two positions, one in its first character and one in its last, and
    /// InitTableMask parses both.
    /// </summary>
    public RectTransform[] tableMaskHolder;
    public TurnMarkerLogic turnMarker;

    public GameObject bidHolder;
    /// <summary>
    /// Each label's name ends in its position letter ("labelN" and so on). MarkVulnerability and
    /// InvertBidTable also rely on array order, with indices 0 and 2 as one partnership and 1 and 3
    /// as the other.
    /// </summary>
    public TextMeshProUGUI[] positionLabels;

    public GameObject bidAbstractHolder;
    public GameObject bidAbstractBtnArea;

	public Transform trickHolder;
    public GameObject trickPosHolder;
    public Transform lastTrickHolder;
    public GameObject lastTrickBg;
    public GameObject[] _tricksPositions;

	/// <summary>
	/// Backing field for Deal, filled lazily from the play manager when first read.
	/// </summary>
	Deal _deal;

    public Dictionary<Position, Vector3> trickPositions = new Dictionary<Position, Vector3>();
    /*******************************************************************************

        CONSTRUCTOR, GETTERS & SETTERS

    *******************************************************************************/

	public Deal Deal
	{
		// If DealPlayed is still null, the getter returns null and tries again on the next read,
		// because _deal stays null.
		get
		{
			if(_deal == null)
            {
                _deal = PlayManagerRefs.playManager.DealPlayed;
                return _deal;
            }
			else
				return _deal;
		}

        // Setting null makes the next read fetch DealPlayed from the play manager again.
        set
        {
            _deal = value;
        }
	}

    /*******************************************************************************

        CLASS METHODS

    *******************************************************************************/
   
	void Awake()
	{
        // Localizing must happen before any inversion, because InvertBidTable swaps the label
        // texts that are written here.
        LocalizatePositionLabels();
		LoadTableBg();
	}
    #region LOCALIZATION
    void LocalizatePositionLabels()
    {
        ZentaRa.Debug.Log(tracePrefix + "Localizating position labels.");
        foreach (TextMeshProUGUI _positionLabel in positionLabels)
        {
            // Matches on the GameObject name, not on array position. A label whose name is not one
            // of the four cases keeps its existing text.
            switch (_positionLabel.name)
            {
                case "labelN":
                    _positionLabel.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("bid.North").ToUpper();
                    break;
                case "labelE":
                    _positionLabel.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("bid.East").ToUpper();
                    break;
                case "labelS":
                    _positionLabel.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("bid.South").ToUpper();
                    break;
                case "labelW":
                    _positionLabel.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("bid.West").ToUpper();
                    break;
                default:
                    break;
            }
        }
    }
    #endregion
    #region TABLE
    public void LoadTableBg()
	{
		ZentaRa.Debug.Log(tracePrefix +"Loading table background image.");
		// Builds the path from the AppColor value, e.g. "Sprites/Common/Tables/img" + colour +
		// "TableBg_Sliced". If no sprite exists there, Resources.Load returns null and the image's
		// sprite is cleared.
		Sprite _spriteToBeLoad = Resources.Load<Sprite>("Sprites/Common/Tables/img" + DataStorage.gameSettings.AppColor.ToString() +  "TableBg_Sliced");
		imgSceneBg.sprite = _spriteToBeLoad;
    }

    /// <summary>
    /// Coroutine: the caller must start it with StartCoroutine. The layout steps run synchronously
    /// and only the fade-in yields.
    /// </summary>
    public IEnumerator LoadTable()
    {
        // PlaceTable goes first: it may rename labels and masks, and the later contract and mask
        // steps look up objects by those names.
        PlaceTable(PlayManagerRefs.playManager.DummyInverted, PlayManagerRefs.playManager.Dummy);
        MarkVulnerability(Deal.getVulnerability());

        // The four mini modes get the simplified contract card, where the bid card is not
        // interactive and no double marker is shown.
        if (PlayManagerRefs.playManager.gameMode == FenroTor.Definitions.gamesMode.mini || PlayManagerRefs.playManager.gameMode == FenroTor.Definitions.gamesMode.practiseMini || PlayManagerRefs.playManager.gameMode == FenroTor.Definitions.gamesMode.replayMini || PlayManagerRefs.playManager.gameMode == FenroTor.Definitions.gamesMode.learningMini)
        {
            PlaceContractMini(Deal, Deal.getDeclarer());
        }
        else
        {
            PlaceContract(Deal, Deal.getDeclarer());
        }
        // The report button and the chat button are optional scene objects found by name. If
        // either is missing, that step is skipped.
        GameObject reportHolder = GameObject.Find("reportHolder");
        if (reportHolder != null)
        {
            reportHolder.GetComponent<reportBtnBehaviour>().ShowReportBtn(true, 0.35f, false);
        }

        if(PlayManagerRefs.playManager.gameMode == FenroTor.Definitions.gamesMode.master)
        {
            GameObject chatHolder = GameObject.Find("chatHolder");
            if (chatHolder != null)
            {
                ZentaRa.Debug.Log("moving table and report");
                chatHolder.GetComponent<ChatBtn>().ShowChatButton(true, 0.35f, false);
            }
        }

        // Waits for the table's CanvasGroup to fade to full opacity over 0.35 s, so the turn
        // marker only appears once the table is visible.
        yield return tableHolder.GetComponent<CanvasGroup>().DOFade(1, 0.35f).SetEase(Ease.OutSine).WaitForCompletion();
        turnMarker.InitTurnMarker(PlayManagerRefs.playManager.DummyInverted);
        // The first turn goes to the player after the declarer, as given by Utils.nextPlayer.
        MarkTurn(Utils.nextPlayer(Deal.getDeclarer()));
    }

    /// <summary>
    /// Inverted dummy: labels and masks swap to their partners and the table stays put. Otherwise,
    /// only an East or West dummy shifts the table horizontally. Trick positions are set up
    /// afterwards in both cases.
    /// </summary>
    public void PlaceTable(bool isDummyInverted, Position dummyPos)
    {
        string debugString = tracePrefix + "Placing the table... ";
        if (isDummyInverted)
        {
            InvertBidTable();
            PlayManagerRefs.signalManager.InvertSignalsPositions();
        }
        else
        {
            // Stays 0 for a North or South dummy, so the report and chat buttons are then moved by
            // zero.
            float diffPos = 0;
            switch (dummyPos)
            {
                case Position.E:
                    debugString += "Moving to East.";
                    // Converts tableDespRT's world x into tableHolder's local space and uses it as
                    // the horizontal offset: positive for East, negated for West. The y anchored
                    // position is kept.
                    diffPos = tableHolder.transform.InverseTransformPoint(new Vector3(tableDespRT.position.x, 0f, 0f)).x;
                    tableHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(diffPos, tableHolder.GetComponent<RectTransform>().anchoredPosition.y);
                    break;
                case Position.W:
                    debugString += "Moving to West.";
                    diffPos = -tableHolder.transform.InverseTransformPoint(new Vector3(tableDespRT.position.x, 0f, 0f)).x;
                    tableHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(diffPos, tableHolder.GetComponent<RectTransform>().anchoredPosition.y);
                    break;
                default:
                    break;
            }
            // Called for every non-inverted dummy position, including N and S, where only the
            // signal manager decides what moves.
            PlayManagerRefs.signalManager.MoveSignalPositions(dummyPos);
            GameObject reportHolder = GameObject.Find("reportHolder");
            if (reportHolder != null)
            {
                ZentaRa.Debug.Log("moving table and report");
                // Moves the report button by the same horizontal offset as the table, so it stays
                // aligned with the table.
                reportHolder.GetComponent<reportBtnBehaviour>().MoveReportBtn(diffPos, 0f);
            }

            if(PlayManagerRefs.playManager.gameMode == FenroTor.Definitions.gamesMode.master)
            {
                GameObject chatHolder = GameObject.Find("chatHolder");
                if (chatHolder != null)
                {
                    ZentaRa.Debug.Log("moving table and report");
                    chatHolder.GetComponent<ChatBtn>().MoveChatBtn(diffPos, 0f);
                }
            }
        }
        ZentaRa.Debug.Log(debugString);

        // Runs after any shift or inversion, so trick positions are computed from the final
        // layout.
        InitTrickPositions();
    }

    /// <summary>
    /// All tainted positions to their inverted positions.
    /// The labels change too.
    /// </summary>
    void InvertBidTable()
    {
        ZentaRa.Debug.Log(tracePrefix + "Inverting table positions (actually the labels).");
        // Swaps texts 0↔2 and 1↔3, i.e. each label takes the text of the label opposite it.
        string text_temporal = positionLabels[0].text;
        positionLabels[0].text = positionLabels[2].text;
        positionLabels[2].text = text_temporal;

        text_temporal = positionLabels[1].text;
        positionLabels[1].text = positionLabels[3].text;
        positionLabels[3].text = text_temporal;

        foreach (TextMeshProUGUI _positionLabel in positionLabels)
        {
            // Renames each label after the partner of its trailing position letter, keeping the
            // "label" prefix, so that names match the swapped texts. ForceMeshUpdate regenerates
            // the TMP mesh, so the bounds that InitTableMask reads reflect the new text.
            _positionLabel.name = "label" + Utils.partner(Utils.stringToPosition(_positionLabel.name.Substring(_positionLabel.name.Length - 1, 1))).ToString();
            _positionLabel.ForceMeshUpdate();
        }

        foreach (RectTransform _maskHolder in tableMaskHolder)
        {
            // Both position letters of each mask name are replaced by their partners. Only the
            // first and last characters are kept, so a mask name is expected to be exactly two
            // letters.
            _maskHolder.name = Utils.partner(Utils.stringToPosition(_maskHolder.name.Substring(0, 1))).ToString()
                             + Utils.partner(Utils.stringToPosition(_maskHolder.name.Substring(_maskHolder.name.Length - 1, 1))).ToString();
        }
    }

    /// <summary>
    /// Assumes at least four labels, with entries 0 and 2 as one partnership (NS) and entries 1 and
    /// 3 as the other (EW). None only sets colours and does not touch the font style.
    /// </summary>
    void MarkVulnerability(Vulnerability _vulnerability)
    {
        string debugString = tracePrefix + "Marking vulnerabilities... ";
        switch (_vulnerability)
        {
            case Vulnerability.All:
                debugString += "ALL.";
                for (int i = 0; i < positionLabels.Length; i++)
                {
                    // vulnerabilityColors is keyed by a bool, with true meaning vulnerable.
                    positionLabels[i].color = FenroTor.Values.Colors.vulnerabilityColors[true];
                    positionLabels[i].fontStyle = FontStyles.Underline;
                }
                break;
            case Vulnerability.NS:
                debugString += "NS.";
                positionLabels[0].color = FenroTor.Values.Colors.vulnerabilityColors[true];
                positionLabels[1].color = FenroTor.Values.Colors.vulnerabilityColors[false];
                positionLabels[2].color = FenroTor.Values.Colors.vulnerabilityColors[true];
                positionLabels[3].color = FenroTor.Values.Colors.vulnerabilityColors[false];
                // Only the vulnerable pair is underlined. The non-vulnerable labels keep whatever
                // font style they already had.
                positionLabels[0].fontStyle = FontStyles.Underline;
                positionLabels[2].fontStyle = FontStyles.Underline;
                break;
            case Vulnerability.EW:
                debugString += "EW.";
                positionLabels[0].color = FenroTor.Values.Colors.vulnerabilityColors[false];
                positionLabels[1].color = FenroTor.Values.Colors.vulnerabilityColors[true];
                positionLabels[2].color = FenroTor.Values.Colors.vulnerabilityColors[false];
                positionLabels[3].color = FenroTor.Values.Colors.vulnerabilityColors[true];
                positionLabels[1].fontStyle = FontStyles.Underline;
                positionLabels[3].fontStyle = FontStyles.Underline;

                break;
            case Vulnerability.None:
                debugString += "None.";
                for (int i = 0; i < positionLabels.Length; i++)
                {
                    positionLabels[i].color = FenroTor.Values.Colors.vulnerabilityColors[false];
                }
                break;
            // Any other value changes neither colour nor style and only logs.
            default:
                break;
        }
		ZentaRa.Debug.Log(debugString);
    }

    public void PlaceContract(Deal _deal, Position _position)
    {
        string debugString = tracePrefix + "Placing the contract... ";
        Sprite _spriteToBeLoad;
        // Walks every child of bidHolder. The child named "bid" + declarer receives the contract
        // card. Other children are hidden unless their name contains "Area" + declarer or,
        // ignoring case, "trick". For declarer S, "bidS" is set up, "AreaS…" and trick objects
        // stay, and "bidN" is hidden.
        foreach (Transform _child in bidHolder.transform)
        {
            if (_child.name == ("bid" + _position.ToString()))
            {
                // The data bar is given the declarer's bid object to track tricks won and lost.
                PlayManagerRefs.dataBarManager.initTrickWinLose(_child.gameObject);
                _child.GetComponent<Button>().interactable = true;

                string _path = "Sprites/Common/BidCardsContract/";

                //Which contract will be played
                int _valuecontract = _deal.getContract().getValueContract();

                // Sprite name is level + suit name + suffix, e.g. level 4 gives
                // "Sprites/Common/BidCardsContract/4" + suit + "CardplayContractBidCard".
                _spriteToBeLoad = Resources.Load<Sprite>(_path + _valuecontract + _deal.getContract().getSuit().ToString() + "CardplayContractBidCard");
                // Uses Unity's object-to-bool conversion. If the sprite is missing, the previous
                // sprite stays and an error is logged.
                if (_spriteToBeLoad)
                {
                    _child.FindChild("contract").GetComponent<Image>().sprite = _spriteToBeLoad;

                }
                else
                {
                    ZentaRa.Debug.LogError("Sprite not found", this);
                    
                }

                // A redouble shows the shared XX sprite. A contract that is only doubled matches
                // neither branch, so its "double" child stays active with the sprite it already
                // had.
                if (_deal.getContract().isReDouble())
                {
                    debugString += "Redouble!";
                    _spriteToBeLoad = Resources.Load<Sprite>("Sprites/Common/BidCardsContract/XXCardplayContractBidCard");
                    if (_spriteToBeLoad)
                    {
                        _child.FindChild("double").GetComponent<Image>().sprite = _spriteToBeLoad;
              
                    }
                    else
                    {
                        ZentaRa.Debug.LogError("Sprite not found", this);
                    }
                  
                }
                else if (!_deal.getContract().isDouble() && !_deal.getContract().isReDouble())
                {
                    debugString += "Just a plain normal and unflavoured contract...";
                    _child.Find("double").gameObject.SetActive(false);
                }
            } 
            else
            {
               if (!(_child.name.Contains("Area" + _position.ToString())) && !(_child.name.ToLower().Contains("trick")))
                {
                    _child.gameObject.SetActive(false);
                }
            }
        }
        ZentaRa.Debug.Log(debugString);

        // The masks are built after the bid card is configured, because InitTableMask measures and
        // repositions that card.
        InitTableMask(_position);
    }

    public void PlaceContractMini(Deal _deal, Position _position)
    {
        string debugString = tracePrefix + "Placing the contract... ";
        Sprite _spriteToBeLoad;
        foreach (Transform _child in bidHolder.transform)
        {
            if (_child.name == ("bid" + _position.ToString()))
            {
                PlayManagerRefs.dataBarManager.initTrickWinLose(_child.gameObject);
                // In mini modes the contract card cannot be pressed, unlike in PlaceContract.
                _child.GetComponent<Button>().interactable = false; 
                
                // Adds 6 to the contract level to get the tricks needed and chooses "partial"
                // below 9. Level 2 gives 8, so "partial". Level 3 gives 9, so "game".
                _spriteToBeLoad = Resources.Load<Sprite>("Sprites/Common/BidCardsContract/Mini/" + (_deal.getContract().getValueContract() + 6 < 9 ? "partial" : "game") + _deal.getContract().getSuit().ToString() + "ContractBidCard");
                if (_spriteToBeLoad)
                {
                    _child.FindChild("contract").GetComponent<Image>().sprite = _spriteToBeLoad;

                }
                else
                {
                    ZentaRa.Debug.LogError("Sprite not found", this);
                }

                // The double marker is hidden in every mini contract, whatever the doubling.
                _child.Find("double").gameObject.SetActive(false);
            }
            else
            {
                if (!(_child.name.Contains("Area" + _position.ToString())) && !(_child.name.ToLower().Contains("trick")))
                {
                    _child.gameObject.SetActive(false);
                }
            }
        }
        ZentaRa.Debug.Log(debugString);

        InitTableMask(_position);
    }

    /// <summary>
    /// Works in two phases. First it records, per position, how far to pull the masks in, as
    /// fractions of the mask parent's rect. Then it shrinks each corner mask's anchors by those
    /// amounts. The positionsToMove.Add calls throw on a repeated position, and the final indexer
    /// throws on a missing one. All four positions therefore need exactly one entry: three from the
    /// other labels, each with a mask ending in its letter, and one from the declarer branch.
    /// </summary>
    void InitTableMask(Position _position)
    {
        string debugString = tracePrefix + "Setting up table's masks... ";
        Dictionary<Position, Vector2> positionsToMove = new Dictionary<Position, Vector2>();
        Position tuplasPosition = Position.N; //Just initialized
        Vector3 pointPosition;
        float pointPositionX;
        float pointPositionY;
        Vector2 size;
        foreach (TextMeshProUGUI _positionLabel in positionLabels)
        {
            debugString += "\n\t-Label " + _positionLabel.name + ".";
            // Reads the position from the label name's last character.
            tuplasPosition = Utils.stringToPosition(_positionLabel.name.Substring(_positionLabel.name.Length - 1, 1));
            if (!(_positionLabel.name.EndsWith(_position.ToString())))   //DONT do it for declarer
            {
                debugString += "\n\t\tFinding mask for label " + tuplasPosition.ToString() + "...";
                foreach (RectTransform _maskHolder in tableMaskHolder)
                {
                    if (_maskHolder.name.EndsWith(tuplasPosition.ToString())) //Find the right mask
                    {
                        // Takes the label's top-right bounds corner (centre plus extents) into the
                        // mask parent's local space.
                        pointPosition = _maskHolder.transform.parent.InverseTransformPoint
                                          (_positionLabel.transform.TransformPoint(_positionLabel.bounds.center + _positionLabel.bounds.extents));
                        // The ×100 and /100 cancel, so this is x divided by the parent's width.
                        // For example, x = 150 and width = 600 give 0.25, and ×1.3 stores 0.325.
                        pointPositionX = (pointPosition.x * 100) / _maskHolder.transform.parent.GetComponent<RectTransform>().rect.width / 100;
                        pointPositionY = (pointPosition.y * 100) / _maskHolder.transform.parent.GetComponent<RectTransform>().rect.height / 100;
                        positionsToMove.Add(tuplasPosition, new Vector2(Math.Abs(pointPositionX) * 1.3f,
                            Math.Abs(pointPositionY) * 1.3f)); //To what we move the mask in X and Y
                        var size2 = (Vector2)pointPosition;
                        if (tuplasPosition == Position.N || tuplasPosition == Position.S)
                        {
                            size2.x *= 1.3f;  //Although we move it more in x, it's actually the Y axes the one that gets restricted
                        }
                        else
                        {
                            size2.y *= 1.3f;  //Although we move it more in x, it's actually the Y axes the one that gets restricted
                        }
                        if (tuplasPosition == Position.N && !PlayManagerRefs.playManager.DummyInverted)
                        {
                            size2.y -= _positionLabel.bounds.extents.y * 2;
                        }
                       
                       // Every non-declarer label is then nudged vertically by half its text
                       // height. East moves down, or up when inverted. West does the opposite.
                       // South moves down only when not inverted. Every other label moves up.
                       var _labelToBeChanged = _positionLabel.GetComponent<RectTransform>();   //Label of East is a separated case, it move diagonally... such a hack behind :(
                        if (_positionLabel.name.EndsWith("E"))
                        {
                            debugString += "\n\t\t-Label East (as the only abnormal label here) moves \"up\" (fake right).";
                            if (!PlayManagerRefs.playManager.DummyInverted)
                            {
                                _labelToBeChanged.anchoredPosition = new Vector2(_labelToBeChanged.anchoredPosition.x, _labelToBeChanged.anchoredPosition.y - _positionLabel.bounds.extents.y); //avoiding hell in diagonal move
                            }
                            else
                            {
                                _labelToBeChanged.anchoredPosition = new Vector2(_labelToBeChanged.anchoredPosition.x, _labelToBeChanged.anchoredPosition.y + _positionLabel.bounds.extents.y);
                            }
                        }
                        else if (_positionLabel.name.EndsWith("W"))
                        {
                            debugString += "\n\t\t-Label East (as the only abnormal label here) moves \"up\" (fake right).";
                            if (!PlayManagerRefs.playManager.DummyInverted)
                            {
                                _labelToBeChanged.anchoredPosition = new Vector2(_labelToBeChanged.anchoredPosition.x, _labelToBeChanged.anchoredPosition.y + _positionLabel.bounds.extents.y);  //avoiding hell in diagonal move
                            }
                            else
                            {
                                _labelToBeChanged.anchoredPosition = new Vector2(_labelToBeChanged.anchoredPosition.x, _labelToBeChanged.anchoredPosition.y - _positionLabel.bounds.extents.y);
                            }
                        }
                        else if (_positionLabel.name.EndsWith("S") && !PlayManagerRefs.playManager.DummyInverted)
                        {
                            debugString += "\n\t\t-Label East (as the only abnormal label here) moves \"up\" (fake right).";
                            _labelToBeChanged.anchoredPosition = new Vector2(_labelToBeChanged.anchoredPosition.x, _labelToBeChanged.anchoredPosition.y - _positionLabel.bounds.extents.y); //avoiding hell in diagonal move
                         
                        } else
                        {
                            debugString += "\n\t\t-Like the rest of normal labels this one moves really up.";
                            _labelToBeChanged.anchoredPosition = new Vector2(_labelToBeChanged.anchoredPosition.x, _labelToBeChanged.anchoredPosition.y + _positionLabel.bounds.extents.y);
                        }
                    }
                }
            }
            else if (_positionLabel.name.EndsWith(_position.ToString()))
            {
                debugString += " (Deactivated, is declarer)";
                _positionLabel.gameObject.SetActive(false);
                foreach (Transform _child in bidHolder.transform)
                {
                    if (_child.name == ("bid" + _position.ToString()))
                    {
                        // Takes the last mask whose name ends with the declarer's letter. If there
                        // is none, it stays null and the measurement below fails.
                        RectTransform _maskHolderToMove = null;
                        var _bidToBeHoleded = _child.GetComponent<RectTransform>();
                        foreach (RectTransform _maskHolder in tableMaskHolder)
                        {
                            if (_maskHolder.name.EndsWith(_position.ToString()))
                            {
                                _maskHolderToMove = _maskHolder;
                            }
                        }

                        // Top-right corner of the bid card's rect (centre plus half its size) in
                        // the mask parent's space, normalized the same way as the labels.
                        pointPosition = _maskHolderToMove.transform.parent.InverseTransformPoint(_child.transform.TransformPoint(_bidToBeHoleded.rect.center + _bidToBeHoleded.rect.size / 2));
                        pointPositionX = (pointPosition.x * 100) / _maskHolderToMove.transform.parent.GetComponent<RectTransform>().rect.width / 100;
                        pointPositionY = (pointPosition.y * 100) / _maskHolderToMove.transform.parent.GetComponent<RectTransform>().rect.height / 100;

                        tuplasPosition = _position;
                      
                        // Doubling is read from the play manager's Contract. An undoubled card is
                        // halved and then scaled by 1.3; a doubled or redoubled one is scaled by
                        // 1.15 without halving. For a fraction of 0.4, undoubled gives 0.2 × 1.3 =
                        // 0.26 and doubled gives 0.4 × 1.15 = 0.46.
                        if (!PlayManagerRefs.playManager.Contract.isDouble() && !PlayManagerRefs.playManager.Contract.isReDouble())
                        {
                            pointPositionX = pointPositionX / 2;
                            pointPositionY = pointPositionY / 2;
                        }

                        if (!PlayManagerRefs.playManager.Contract.isDouble() && !PlayManagerRefs.playManager.Contract.isReDouble())
                        {
                            positionsToMove.Add(tuplasPosition, new Vector2(Math.Abs(pointPositionX) * 1.3f,
                            Math.Abs(pointPositionY) * 1.3f)); //To what we move the mask in X and Y
                        } else
                        {
                            positionsToMove.Add(tuplasPosition, new Vector2(Math.Abs(pointPositionX) * 1.15f,
                            Math.Abs(pointPositionY) * 1.15f)); //To what we move the mask in X and Y
                        }
                        size = (Vector2)pointPosition;
                        if (tuplasPosition == Position.N || tuplasPosition == Position.S)
                        {
                            if (!PlayManagerRefs.playManager.Contract.isDouble() && !PlayManagerRefs.playManager.Contract.isReDouble())
                            {
                                size.x *= 1.3f;
                                size.x = size.x / 2;
                            }
                            else
                            {
                                size.x *= 1.15f;
                            }
                              //Although we move it more in x, it's actually the Y axes the one that gets restricted
                        }
                        else
                        {
                            if (!PlayManagerRefs.playManager.Contract.isDouble() && !PlayManagerRefs.playManager.Contract.isReDouble())
                            {
                                size.y *= 1.3f;
                                size.y = size.y / 2;  //Although we move it more in x, it's actually the Y axes the one that gets restricted
                            } else
                            {
                                size.y *= 1.15f;
                            }
                        }

                        #region tapashold que est치bamos midiendo de mas
                        if (tuplasPosition == Position.N && !PlayManagerRefs.playManager.DummyInverted)
                        {
                            pointPosition = _maskHolderToMove.transform.parent.InverseTransformPoint(_positionLabel.transform.TransformPoint(_positionLabel.bounds.center - _positionLabel.bounds.extents));
                            size.y = pointPosition.y;
                        }
                        else if (tuplasPosition == Position.S && PlayManagerRefs.playManager.DummyInverted)
                        {
                            pointPosition = _maskHolderToMove.transform.parent.InverseTransformPoint(_positionLabel.transform.TransformPoint(_positionLabel.bounds.center - _positionLabel.bounds.extents));
                            size.y = pointPosition.y;
                        }
                        //W
                        else if (tuplasPosition == Position.W)
                        {
                            pointPosition = _maskHolderToMove.transform.parent.InverseTransformPoint(_positionLabel.transform.TransformPoint(_positionLabel.bounds.center + _positionLabel.bounds.extents));
                            size.x = pointPosition.x;
                        }
                        //EST
                        else if (tuplasPosition == Position.E)
                        {
                            pointPosition = _maskHolderToMove.transform.parent.InverseTransformPoint(_positionLabel.transform.TransformPoint(_positionLabel.bounds.center + _positionLabel.bounds.extents));
                            size.x = pointPosition.x;
                        }
                        #endregion


                        //CORRIGIENDO POSICIONES DE LOS CUADROS BID DECLARER
                        var _bidRectTransform = _child.GetComponent<RectTransform>();
                        // Shifts the declarer's bid card by half its width outward for East or
                        // West. North and South are both shifted down by half the card's height.
                        switch (_position)
                        {
                            case Position.E:
                                _bidRectTransform.anchoredPosition = new Vector2(_bidRectTransform.anchoredPosition.x + _bidRectTransform.rect.width / 2, _bidRectTransform.anchoredPosition.y);
                                break;
                            case Position.W:
                                _bidRectTransform.anchoredPosition = new Vector2(_bidRectTransform.anchoredPosition.x - _bidRectTransform.rect.width / 2, _bidRectTransform.anchoredPosition.y);
                                break;
                            case Position.N:
                                _bidRectTransform.anchoredPosition = new Vector2(_bidRectTransform.anchoredPosition.x, _bidRectTransform.anchoredPosition.y - _bidRectTransform.rect.height / 2);
                                break;
                            case Position.S:
                                _bidRectTransform.anchoredPosition = new Vector2(_bidRectTransform.anchoredPosition.x, _bidRectTransform.anchoredPosition.y - _bidRectTransform.rect.height / 2);
                                break;
                        }
                    }
                }
            }
        }
        ZentaRa.Debug.Log(debugString);

        // Second phase: each mask is trimmed by the recorded fraction of its first position and of
        // the player after it (Utils.nextPlayer).
        Position _anotherPosition = Position.E; //Just initialized
        foreach (RectTransform _maskHolder in tableMaskHolder)
        {
            string _nameMaskHolder = _maskHolder.name;
            _anotherPosition = Utils.stringToPosition(_nameMaskHolder.Substring(0, 1));  //Position
            // When the dummy is inverted, the name used for comparison is the partnered form of
            // the current name, so the four cases below match the uninverted layout. The offsets
            // are still keyed by the current first letter in _anotherPosition.
            if (PlayManagerRefs.playManager.DummyInverted)
            {
                _nameMaskHolder = Utils.partner(Utils.stringToPosition(_maskHolder.name.Substring(0, 1))).ToString()
                                 + Utils.partner(Utils.stringToPosition(_maskHolder.name.Substring(_maskHolder.name.Length - 1, 1))).ToString();
            }

            if (_nameMaskHolder == (Position.W.ToString() + Position.N.ToString()))
            {
                // "WN" case: the right edge moves left by the next player's x fraction and the
                // bottom edge moves up by the first position's y. For example, an x of 0.325 takes
                // anchorMax.x from 1 to 0.675.
                _maskHolder.anchorMax = new Vector2(_maskHolder.anchorMax.x - positionsToMove[Utils.nextPlayer(_anotherPosition)].x, _maskHolder.anchorMax.y);
                _maskHolder.anchorMin = new Vector2(_maskHolder.anchorMin.x, _maskHolder.anchorMin.y + positionsToMove[_anotherPosition].y);                          //NW
            }
            else if (_nameMaskHolder == (Position.N.ToString() + Position.E.ToString()))
            {
                // "NE" case: only anchorMin moves, raising the bottom edge by the next player's y
                // and moving the left edge right by the first position's x.
                _maskHolder.anchorMin = new Vector2(_maskHolder.anchorMin.x + positionsToMove[_anotherPosition].x, _maskHolder.anchorMin.y + positionsToMove[Utils.nextPlayer(_anotherPosition)].y); //NE
            }
            else if (_nameMaskHolder == (Position.E.ToString() + Position.S.ToString()))
            {
                // "ES" case: the top edge is lowered by the first position's y and the left edge
                // moved right by the next player's x.
                _maskHolder.anchorMax = new Vector2(_maskHolder.anchorMax.x, _maskHolder.anchorMax.y - positionsToMove[_anotherPosition].y);
                _maskHolder.anchorMin = new Vector2(_maskHolder.anchorMin.x + positionsToMove[Utils.nextPlayer(_anotherPosition)].x, _maskHolder.anchorMin.y);                          //ES
            }
            else if (_nameMaskHolder == (Position.S.ToString() + Position.W.ToString()))
            {
                // "SW" case: only anchorMax moves, pulling the right and top edges in.
                _maskHolder.anchorMax = new Vector2(_maskHolder.anchorMax.x - positionsToMove[_anotherPosition].x, _maskHolder.anchorMax.y - positionsToMove[Utils.nextPlayer(_anotherPosition)].y);
            }   //SW
           
        }
    }

    public void MarkTurn(Position _position)
    {
        turnMarker.MarkTurn(_position);
    }

	#endregion

    #region TRICKS
    //DESCRIPTION Behaviour for when the trick holder button is pressed
    public void resetLastTrick()
	{
        // Expects lastTrickHolder to hold one card per player, four in all. The fixed array is
        // filled from the children and every slot is despawned back to the "playcards" pool.
        Transform[] _lastTrickCards = new Transform[4];

        for (int i = 0; i<lastTrickHolder.childCount; i++)
        {
            _lastTrickCards[i] = lastTrickHolder.GetChild(i);
        }

        for (int i = 0; i<_lastTrickCards.Length; i++)
        {
            PoolManager.Pools["playcards"].Despawn(_lastTrickCards[i]);
        }

        // Detaches the despawned cards so the holder is empty for the next last-trick display.
        lastTrickHolder.DetachChildren();
        lastTrickBg.SetActive(false);
        
        // Reopening the game flow is the final step, after the last-trick overlay is hidden.
        Pause._paused = false;

    }
    #endregion

    #region BIDDING
    public void showBidding()
	{
        // Pauses play while the bidding summary is shown. hideBidding and HideBiddingImmediately
        // clear the flag again.
        Pause._paused = true;
        foreach (KeyValuePair<Position, PlayPlayer> _pairValue in PlayManagerRefs.playManager.Players)
        {
            // Any expanded suit is collapsed first, so no expanded hand is left showing behind the
            // bidding view.
            if (_pairValue.Value.suitExpanded())   //If some suit is expanded then collapse it..
            {
                _pairValue.Value.CollapseSuitBtn();
            }
        }
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Swipe);

        // The trick area collapses horizontally with DOTween while the table collapses with
        // HOTween. Both take 0.25 s.
        trickHolder.DOScaleX(0, 0.25f).SetEase(Ease.OutSine);
        GameObject reportHolder = GameObject.Find("reportHolder");
        if (reportHolder != null)
        {
            reportHolder.GetComponent<reportBtnBehaviour>().ShowReportBtn(false, 0.1f, true);
        }

        if (PlayManagerRefs.playManager.gameMode == FenroTor.Definitions.gamesMode.master)
        {
            GameObject chatHolder = GameObject.Find("chatHolder");
            if (chatHolder != null)
            {
                chatHolder.GetComponent<ChatBtn>().ShowChatButton(false, 0.1f, true);
            }
        }
        

        // Squeezes the table to zero width. Only on completion is the table deactivated and the
        // bidding summary enabled and grown back to full scale, so the two never show together.
        HOTween.To(tableHolder.GetComponent<RectTransform>().transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(0, 1, 1)).Ease(EaseType.EaseOutSine).OnComplete(()
          => {
              PlayManagerRefs.tableManager.tableHolder.SetActive(false);
              bidAbstractHolder.SetActive(true);
              HOTween.To(bidAbstractHolder.transform.GetComponent<RectTransform>(), 0.25f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseInSine));
          }));

        // The button area is enabled immediately rather than in the tween callback, so it is
        // usable during the animation.
        this.bidAbstractBtnArea.SetActive(true);

	}

	public void hideBidding()
	{
        SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Swipe);

        // Mirror of showBidding: the summary collapses first, and on completion the table is
        // re-enabled and grown back. The report and chat buttons reappear only after the table
        // tween finishes.
        HOTween.To(bidAbstractHolder.transform.GetComponent<RectTransform>(), 0.25f, new TweenParms().Prop("localScale", new Vector3(0, 1, 1)).Ease(EaseType.EaseOutSine).OnComplete(()
          => {
              PlayManagerRefs.tableManager.tableHolder.SetActive(true);
              bidAbstractHolder.SetActive(false);
              HOTween.To(tableHolder.transform.GetComponent<RectTransform>(), 0.25f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseInSine).OnComplete(()
                  => {
                      GameObject reportHolder = GameObject.Find("reportHolder");
                      if (reportHolder != null)
                      {
                          reportHolder.GetComponent<reportBtnBehaviour>().ShowReportBtn(true, 0.25f, false);
                      }
                      if (PlayManagerRefs.playManager.gameMode == FenroTor.Definitions.gamesMode.master)
                      {
                          GameObject chatHolder = GameObject.Find("chatHolder");
                          if (chatHolder != null)
                          {
                              chatHolder.GetComponent<ChatBtn>().ShowChatButton(true, 0.25f, false);
                          }
                      }
                  }));

              // RectifyTrickCards runs once right away and again when the trick area has regained
              // full width.
              trickHolder.DOScaleX(1, 0.25f).SetEase(Ease.OutSine).OnComplete(()
               => {
                   RectifyTrickCards();
               });
              RectifyTrickCards();
          }));
        // The button area is hidden and the pause cleared at once, before either tween has
        // finished.
        bidAbstractBtnArea.SetActive(false);
        Pause._paused = false;

    }

/// <summary>
/// Same end state as hideBidding with no tweens or sound. The report and chat buttons are not
/// re-shown here.
/// </summary>
public void HideBiddingImmediately()
    {
        bidAbstractHolder.SetActive(false);
        bidAbstractHolder.transform.localScale = new Vector3(0, 1, 1);
        tableHolder.SetActive(true);
        tableHolder.transform.localScale = new Vector3(1, 1, 1);
        // Adds 1 to the trick area's x scale. It assumes the zero width left by showBidding,
        // giving 1.
        trickHolder.localScale += new Vector3(1, 0, 0);
        RectifyTrickCards();
        bidAbstractBtnArea.SetActive(false);
        Pause._paused = false;
    }

    /// <summary>
    /// Only hides the bidding objects, so they can be shown again later. DeleteBidding removes them
    /// for good.
    /// </summary>
    public void DeactivateBidding()
	{
        bidHolder.SetActive(false);
        bidAbstractHolder.gameObject.SetActive(false);
        bidAbstractBtnArea.gameObject.SetActive(false);
    }

	/// <summary>
	/// Unity destroys these at the end of the frame. The fields are nulled, so showBidding,
	/// hideBidding and ActivateBidAbstractBtn cannot be used afterwards.
	/// </summary>
	public void DeleteBidding()
	{
        Destroy(bidHolder);
        bidHolder = null;
        Destroy(bidAbstractHolder);
        bidAbstractHolder = null;
        Destroy(bidAbstractBtnArea);
        bidAbstractBtnArea = null;
    }

	public void ActivateBidAbstractBtn(bool _value)
	{
		// Turns pointer hits on or off for everything under bidHolder's CanvasGroup, while leaving
		// it visible.
		bidHolder.GetComponent <CanvasGroup>().blocksRaycasts = _value;
	}
    #endregion
    /// <summary>
    /// Drop handler from the UI event system. It only logs the dragged object's name, or, when
    /// nothing was dragged, the name of the object under the pointer.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        ZentaRa.Debug.Log("entra el ondrop");
        if(eventData.pointerDrag != null)
        {
            ZentaRa.Debug.Log("DROPPED ON: " + eventData.pointerDrag.name);
        } else
        {
            ZentaRa.Debug.Log("raycast go!!! " + eventData.pointerCurrentRaycast.gameObject.name);
        }
    }
}
