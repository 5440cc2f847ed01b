/*
 * Records a snapshot of a bridge learning section: the contract, played tricks, each player's
 * cards with a shown flag, which on-screen panels are visible, and the trick counters. SaveState
 * fills the public fields by reading the scene through the LearningManagerRefs managers. CopyState
 * fills them from another LearnSectionState, building new collections so the two instances do not
 * share lists or dictionaries. PrintState turns the current fields into one colour-tagged log
 * message. Each instance saves itself at most once.
 */
using ZentaRa.Bidding;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System.Collections.Generic;

public partial class LearnSectionState{
    /// <summary>
    /// Label used as the heading of PrintState's output and exposed through StateName.
    /// </summary>
    string stateName;
    /// <summary>
    /// Set by the first SaveState call so that later calls keep the first snapshot instead of
    /// overwriting it.
    /// </summary>
    bool hasBeenSaved;

    public enum StateMode { Save, Load };

    /// <summary>
    /// SaveVisibilities fills all of these except isTextActive; CopyState carries all six over and
    /// PrintState shows each one in green or red.
    /// </summary>
    public bool isBidTableActive, isPlayTableActive, isBidboxActive, isBidAbstractActive, isWinLoseActive, isTextActive;
    public List<BidCard> savedBidding;
    public Contract savedContract;
    public Position savedContractPosition;
    public bool savedContractIsMini;
    public List<Trick> savedTricks;
    /// <summary>
    /// Maps position, then suit, then card name to the card GameObject's active flag at save time;
    /// PrintState shows true cards in green and false ones in red.
    /// </summary>
    public Dictionary<Position, Dictionary<Suit, Dictionary<string, bool>>> savedPlayersHands; //bool: visible or not
    public Dictionary<Position, bool> savedPlayersVisibility;
    public Dictionary<Position, bool> savedHpVisibility;
    public Dictionary<Position, int> savedHp;
    public int actualTrick;
    /// <summary>
    /// Copied from the state machine's counters, or zero and default(Position) when there is no
    /// state machine.
    /// </summary>
    public Position actualPlayer;
    public int numWinNS, numWinWE;

    public LearnSectionState(string _stateName) {
        stateName = _stateName;
        hasBeenSaved = false;
    }

    /// <summary>
    /// Resolved through the learning manager on every access, so each save step sees the state
    /// machine as it is at that moment, possibly null.
    /// </summary>
    LearnStateMachine StateMachine => LearningManagerRefs.learningManager.StateMachine;
    public string StateName { get => stateName; set => stateName = value; }

    /// <summary>
    /// Runs the save steps once, in this order; a second call returns at once because hasBeenSaved
    /// is already true.
    /// </summary>
    public void SaveState() {
        if (hasBeenSaved) return;
        else hasBeenSaved = true;
        SaveBidding();
        SaveContract();
        SaveTricks();
        SaveHp();
        SavePlayers();
        SavePlayersVisibility();
        SaveVisibilities();
        SaveStateMachineStatus();
    }

    void SaveBidding() {
        savedBidding = new List<BidCard>();
    }

    void SaveContract() {
        // With no deal in play, savedContract keeps the value it already had, which is null on a
        // new state.
        if (LearningManagerRefs.learningManager.DealPlayed != null) {
            savedContract = LearningManagerRefs.learningManager.DealPlayed.getContract();
        }
    }

    void SaveTricks() {
        // The list is rebuilt even without a state machine, so savedTricks ends up empty rather
        // than null; each trick goes through copyTrick instead of keeping the state machine's own
        // objects.
        savedTricks = new List<Trick>();
        if (StateMachine != null) {
            for (int i = 0; i < StateMachine.playedTricks.Count; i++) {
                savedTricks.Add(StateMachine.playedTricks[i].copyTrick());
            }
        }
    }

    void SavePlayers() {
        // Left as an empty dictionary when Players is null.
        savedPlayersHands = new Dictionary<Position, Dictionary<Suit, Dictionary<string, bool>>>();
        if (LearningManagerRefs.learningManager.Players != null) {
            foreach (KeyValuePair<Position, LearnPlayer> item in LearningManagerRefs.learningManager.Players) {
                Dictionary<Suit, Dictionary<string, bool>> suits = new Dictionary<Suit, Dictionary<string, bool>>();
                foreach (KeyValuePair<Suit, LearnSuit> suit in item.Value.Suits) {
                    Dictionary<string, bool> cards = new Dictionary<string, bool>();
                    foreach (LearnCard card in suit.Value.Cards) {
                        // Keyed by card name, so two cards with the same name in one suit would
                        // make Add throw; the value is the card's own activeSelf flag, not whether
                        // it shows in the hierarchy.
                        cards.Add(card.name, card.gameObject.activeSelf);
                    }
                    suits.Add(suit.Key, cards);
                }
                savedPlayersHands.Add(item.Key, suits);
            }
        }
    }

    void SaveVisibilities() {
        isBidTableActive = LearningManagerRefs.tableManager.IsBidTableVisible();
        isPlayTableActive = LearningManagerRefs.tableManager.IsPlayTableVisible();
        isBidboxActive = LearningManagerRefs.bidboxManager.IsBidboxVisible();
        isBidAbstractActive = LearningManagerRefs.bidAbstractManager.IsBidAbstractVisible();
        isWinLoseActive = LearningManagerRefs.dataBarManager.IsWinLoseVisible();
    }

    void SaveStateMachineStatus() {
        // Without a state machine the counters are zeroed and the player reset, so values left by
        // an earlier CopyState do not remain.
        if (StateMachine == null) {
            actualTrick = 0;
            actualPlayer = default(Position);
            numWinNS = 0;
            numWinWE = 0;
            return;
        }
        actualTrick = StateMachine.actualTrick;
        actualPlayer = StateMachine.actualPlayer;
        numWinNS = StateMachine.numTricksNS;
        numWinWE = StateMachine.numTricksWE;
    }

    /// <summary>
    /// Builds a new dictionary entry by entry; the values are ints, so the copy is independent of
    /// the source.
    /// </summary>
    Dictionary<Position, int> CopyHp(Dictionary<Position, int> _hpVisbility) {
        Dictionary<Position, int> result = new Dictionary<Position, int>();
        foreach (KeyValuePair<Position, int> item in _hpVisbility) {
            result.Add(item.Key, item.Value);
        }
        return result;
    }

    Dictionary<Position, bool> CopyHpVisibility(Dictionary<Position, bool> _hpVisbility) {
        Dictionary<Position, bool> result = new Dictionary<Position, bool>();
        foreach (KeyValuePair<Position, bool> item in _hpVisbility) {
            result.Add(item.Key, item.Value);
        }
        return result;
    }

    /// <summary>
    /// Copies the list but not the BidCard objects, so both lists refer to the same cards.
    /// </summary>
    List<BidCard> CopyBidding(List<BidCard> _bidding) {
        List<BidCard> result = new List<BidCard>();
        for (int i = 0; i < _bidding.Count; i++) {
            result.Add(_bidding[i]);
        }
        return result;
    }

    /// <summary>
    /// Duplicates each trick through copyTrick, so the result does not share the source list.
    /// </summary>
    public List<Trick> CopyTricks(List<Trick> _tricks) {
        List<Trick> result = new List<Trick>();
        for (int i = 0; i < _tricks.Count; i++) {
            result.Add(_tricks[i].copyTrick());
        }
        return result;
    }

    /// <summary>
    /// Rebuilds all three levels, so changing a card flag in the copy leaves the source untouched:
    /// North/Spades with one card entry becomes a new outer, suit and card dictionary.
    /// </summary>
    Dictionary<Position, Dictionary<Suit, Dictionary<string, bool>>> CopyPlayersHands(
        Dictionary<Position, Dictionary<Suit, Dictionary<string, bool>>> _playersHands) {
        Dictionary<Position, Dictionary<Suit, Dictionary<string, bool>>> result = new Dictionary<Position, Dictionary<Suit, Dictionary<string, bool>>>();
        foreach (KeyValuePair<Position, Dictionary<Suit, Dictionary<string, bool>>> item in _playersHands) {
            Dictionary<Suit, Dictionary<string, bool>> suits = new Dictionary<Suit, Dictionary<string, bool>>();
            foreach (KeyValuePair<Suit, Dictionary<string, bool>> suit in item.Value) {
                Dictionary<string, bool> cards = new Dictionary<string, bool>();
                foreach (KeyValuePair<string, bool> card in suit.Value) {
                    cards.Add(card.Key, card.Value);
                }
                suits.Add(suit.Key, cards);
            }
            result.Add(item.Key, suits);
        }
        return result;
    }

    Dictionary<Position, bool> CopyPlayersVisibility(
        Dictionary<Position, bool> _playersVisibility) {
        Dictionary<Position, bool> result = new Dictionary<Position, bool>();
        foreach (KeyValuePair<Position, bool> item in _playersVisibility) {
            result.Add(item.Key, item.Value);
        }
        return result;
    }

    /// <summary>
    /// Any exception, such as a null collection in the source, is logged and swallowed. Fields
    /// assigned before the failing line keep their new values and the rest keep their old ones; if
    /// the source's savedTricks is null, the six flags, savedBidding and savedContract are already
    /// copied, but the hands, visibilities, HP and counters are not.
    /// </summary>
    public void CopyState(LearnSectionState _stateToCopy) {
        try {
            isBidboxActive = _stateToCopy.isBidboxActive;
            isBidTableActive = _stateToCopy.isBidTableActive;
            isPlayTableActive = _stateToCopy.isPlayTableActive;
            isBidAbstractActive = _stateToCopy.isBidAbstractActive;
            isWinLoseActive = _stateToCopy.isWinLoseActive;
            isTextActive = _stateToCopy.isTextActive;
            savedBidding = CopyBidding(_stateToCopy.savedBidding);
            // The contract object is shared with the source, not copied.
            savedContract = _stateToCopy.savedContract;
            savedTricks = CopyTricks(_stateToCopy.savedTricks);
            savedPlayersHands = CopyPlayersHands(_stateToCopy.savedPlayersHands);
            savedPlayersVisibility = CopyPlayersVisibility(_stateToCopy.savedPlayersVisibility);
            savedHp = CopyHp(_stateToCopy.savedHp);
            savedHpVisibility = CopyHpVisibility(_stateToCopy.savedHpVisibility);
            actualTrick = _stateToCopy.actualTrick;
            actualPlayer = _stateToCopy.actualPlayer;
            numWinNS = _stateToCopy.numWinNS;
            numWinWE = _stateToCopy.numWinWE;
        }
        catch (System.Exception e) {
            ZentaRa.Debug.Log("Error while copying state.\n" + e.ToString());
        }
    }

    public void PrintState() {
        // Builds one string and logs it once at the end; the <color> tags are markup for the log
        // display.
        string result = "Section state [" + stateName + "] definition:";
        // The position is printed only when a contract exists; otherwise the text reads "no one".
        result += "\n\t- Contract is " + (savedContract == null ? "null" : savedContract.ToString()) + " by " + (savedContract == null ? "no one" : savedContractPosition.ToString());
        result += savedContractIsMini ? " and is Mini" : string.Empty;
        result += "\n\t- Bidding is\t\t";
        // Each loop below throws if its collection is null, for instance on a state that has
        // neither saved nor copied anything.
        foreach (BidCard item in savedBidding) {
            result += " | " + item.ToString();
        }
        result += "\n\t- Tricks are";
        foreach (Trick trick in savedTricks) {
            // Every "strong" substring in a trick's text is replaced with "b".
            result += "\n\t\t" + trick.ToString().Replace("strong", "b");
        }
        result += "\n\t- Players hands are";
        foreach (KeyValuePair<Position, Dictionary<Suit, Dictionary<string, bool>>> item in savedPlayersHands) {
            result += "\n\t\t" + item.Key.ToString();
            foreach (KeyValuePair<Suit, Dictionary<string, bool>> suits in item.Value) {
                result += "\n\t\t\t" + suits.Key.ToString() + "\t";
                foreach (KeyValuePair<string, bool> cards in suits.Value) {
                    result += "<color=" + (cards.Value == true ? "green" : "red") + ">" + cards.Key + "</color>, ";
                }
            }
        }
        result += "\n\t- Players visibilities are\t";
        foreach (KeyValuePair<Position, bool> item in savedPlayersVisibility) {
            result += " | <color=" + (item.Value == true ? "green" : "red") + ">" + item.Key.ToString() + "</color>";
        }
        result += "\n\t- Hp visibilities are\t";
        foreach (KeyValuePair<Position, bool> item in savedHpVisibility) {
            // savedHp is read only for positions whose HP flag is true, so a hidden position needs
            // no entry, while a visible position without one throws. South true with
            // savedHp[South] of 12 prints "South[12]" in green; West false prints "West[]" in red.
            result += " | <color=" + (item.Value == true ? "green" : "red") + ">" + item.Key.ToString() + "[" + (item.Value == true ? savedHp[item.Key].ToString() : string.Empty) + "]</color>";
        }
        result += "\n\t- Elements visibilities are";
        result += "\t<color=" + (isBidboxActive == true ? "green" : "red") + ">bidBox</color>";
        result += " | <color=" + (isBidAbstractActive == true ? "green" : "red") + ">bidAsbtract</color>";
        result += " | <color=" + (isBidTableActive == true ? "green" : "red") + ">bidTable</color>";
        result += " | <color=" + (isPlayTableActive == true ? "green" : "red") + ">playTable</color>";
        result += " | <color=" + (isWinLoseActive == true ? "green" : "red") + ">WinLose</color>";
        result += " | <color=" + (isTextActive == true ? "green" : "red") + ">Text</color>";
        result += "\n\t- StateMachine status is";
        result += "\tNumWinNS " + numWinNS;
        result += " | NumWinWE " + numWinWE;
        result += " | ActualTrick " + actualTrick;
        result += " | ActualPlayer " + actualPlayer;
        ZentaRa.Debug.Log(result);
    }
}
