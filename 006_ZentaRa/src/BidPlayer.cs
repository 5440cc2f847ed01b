/*
 * Drives one seat's view during bidding: it finds the seat's layout objects by name, prepares its
 * suits and honor-point text, sizes and overlaps the row of played bid cards, counts the points up
 * on screen, and moves the real card objects to positions given by each suit. Init must run before
 * the layout methods, because it sets the holders and hpText. Suits must be filled before
 * ShowPlayer, AwakePlayer, GetShowCardsPositions or the Place methods run.
 */
using FenroTor.Sound;
using static FenroTor.Tools;
using ZentaRa;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Play;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class BidPlayer : MonoBehaviour {
    private TextMeshProUGUI hpText;

    private Transform playerHolder;
    public Transform bidsHolder;
    public List<PlayedBidcard> playedCards;

    private int hp;

    private bool awake;
    public Transform suitsHolder;
    public Transform emptySuitsHolder;

    public Position position;

    public Dictionary<ZentaRa.Model.Suit, BiddingSuit> Suits;

    /// <summary>
    /// Copies the seat and the player's own honor points and starts an empty played-card list; hp
    /// is set only here, so the counters count up to this value.
    /// </summary>
    public BidPlayer(ZentaRa.Bidding.ExtendedModel.Player _player)
    {
        position = _player.Position;

        hp = _player.BidKnowledge.OwnHonorPoints;

        playedCards = new List<PlayedBidcard>();
    }

    /// <summary>
    /// Only this class can set the value: AwakePlayer sets it to true and Init resets it to false.
    /// </summary>
    public bool Awaken
    {
        get {
            return awake;
        }

        private set
        {
            awake = value;
        }
    }

    /// <summary>
    /// Layout objects are found by name, so position S looks up "playerLayoutS", which must exist
    /// and be active for GameObject.Find to return it.
    /// </summary>
    public void Init(Position _position, List<Card> _hand)
    {
        position = _position;
        awake = false;

        playerHolder = GameObject.Find("playerLayout" + position.ToString()).transform;
        emptySuitsHolder = playerHolder.Find("emptySuitsHolder");
        bidsHolder = playerHolder.Find("bidsHolder");

        // South always gets suits and the point text, North only in mini mode, and East and West
        // get the point text alone in mini mode.
        if (position == Position.S || ( (position == Position.N) && GameMode.IsMini(BidManagerRefs.bidManager.gameMode)))
        {
            InitSuits(_hand);
            InitHpHolder();
        }
        else
        {
            if (GameMode.IsMini(BidManagerRefs.bidManager.gameMode))
            {
                InitHpHolder();
            }
        }

        InitBidcardsHolder();
    }

    /// <summary>
    /// North and South lay played cards in a horizontal row, East and West in a vertical column.
    /// The holder's thickness is the played card's height, with a spacing of 10% of it (a height of
    /// 100 gives 10).
    /// </summary>
    private void InitBidcardsHolder()
    {
        if (position == Position.N || position == Position.S)
        {
            this.bidsHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(0, BidManagerRefs.bidboxManager.PlayedBidcardSize.y);
            bidsHolderHLG = bidsHolder.GetComponent<HorizontalLayoutGroup>();
            this.bidsHolderHLG.spacing = BidManagerRefs.bidboxManager.PlayedBidcardSize.y * 0.1f;
        }
        else
        {
            this.bidsHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(BidManagerRefs.bidboxManager.PlayedBidcardSize.y, 0);
            bidsHolderVLG = bidsHolder.GetComponent<VerticalLayoutGroup>();
            this.bidsHolderVLG.spacing = BidManagerRefs.bidboxManager.PlayedBidcardSize.y * 0.1f;
        }
    }

    private void InitHpHolder()
    {
        // Looks up the seat's text object by name, so seat N needs an object named "NHpText".
        this.hpText = GameObject.Find(position.ToString() + "HpText").GetComponent<TextMeshProUGUI>();
    }

    private HorizontalLayoutGroup bidsHolderHLG;
    private VerticalLayoutGroup bidsHolderVLG;

    public void ShowPlayer(bool _value)
    {
        foreach (KeyValuePair<ZentaRa.Model.Suit, BiddingSuit> suit in Suits)
        {
            foreach (BiddingCard card in suit.Value.Cards)
            {
                card.ShowRealCard(_value);
            }
        }
    }

    /// <summary>
    /// Each suit's awakening finishes before the next one starts, then the cards are revealed and
    /// the counter runs.
    /// </summary>
    public IEnumerator AwakePlayer()
    {
        this.awake = true;
        foreach (KeyValuePair<ZentaRa.Model.Suit, BiddingSuit> suit in Suits)
        {
            yield return suit.Value.StartCoroutine(suit.Value.AwakeSuit());
        }

        ShowPlayer(true);

        hpText.text = "0";

        int hp = 0;

        // Runs hp + 1 steps from 0 through hp inclusive. For example, hp 12 shows 0 to 12 in 13
        // ticks of 0.02 s, with a sound on each tick.
        while (hp <= this.hp)
        {
            this.hpText.text = hp.ToString();
            SoundManager.Instance.PlaySound(Sound.CounterPass, -1);
            yield return new WaitForSeconds(0.02f);
            hp++;
        }
    }

    public IEnumerator LoadHCP()
    {
        hpText.text = "0";

        int hp = 0;

        while (hp <= this.hp)
        {
            this.hpText.text = hp.ToString();
            SoundManager.Instance.PlaySound(Sound.CounterPass, -1);
            yield return new WaitForSeconds(0.02f);
            hp++;
        }
        yield return null;
    }

    public void RemovePlayedCard(PlayedBidcard _playedCard)
    {
        this.playedCards.Remove(_playedCard);
    }

    /// <summary>
    /// Dims the bid before the newest one. If that bid was a pass, it dims the one before the pass
    /// instead, so with 4 cards where index 2 is a pass, index 1 is dimmed.
    /// </summary>
    public void SetReadability()
    {
        if (playedCards.Count > 1)
            if (!playedCards.ElementAt(playedCards.Count - 2).Card.IsSpecialPASS)
            {
                playedCards[playedCards.Count - 2].AlterReadability(false);
            }
            else
            {
                if (playedCards.Count >= 3)
                {
                    playedCards[playedCards.Count - 3].AlterReadability(false);
                }
            }
    }

    public void CompressPlayedBidcards()
    {
        if (position == Position.N || position == Position.S)
        {
            // Fires only while the row is wider than 95% of the table and holds at most 8 cards.
            // Over 1 s it tweens the spacing to -20% of the card height if it is still positive,
            // otherwise to -35%. With a height of 100 the spacing goes 10, then -20, then -35.
            if (this.bidsHolderHLG.preferredWidth > BidManagerRefs.bidTableManager.TableSize.x * 0.95f && playedCards.Count <= 8)
            {
                DOTween.To(() => { return this.bidsHolderHLG.spacing; }, x => { this.bidsHolderHLG.spacing = x; }, bidsHolderHLG.spacing > 0 ? BidManagerRefs.bidboxManager.PlayedBidcardSize.y * -0.2f : BidManagerRefs.bidboxManager.PlayedBidcardSize.y * -0.35f, 1).SetEase(Ease.OutSine);
            }
        }
        else
        {
            // The vertical column is measured against the table's x size as well.
            if (this.bidsHolderVLG.preferredHeight > BidManagerRefs.bidTableManager.TableSize.x * 0.95f && playedCards.Count <= 8)
            {
                DOTween.To(() => { return this.bidsHolderVLG.spacing; }, x => { this.bidsHolderVLG.spacing = x; }, bidsHolderVLG.spacing > 0 ? BidManagerRefs.bidboxManager.PlayedBidcardSize.y * -0.2f : BidManagerRefs.bidboxManager.PlayedBidcardSize.y * -0.35f, 1).SetEase(Ease.OutSine);
            }
        }
    }

    private Dictionary<ZentaRa.Model.Suit, Vector3[]> GetShowCardsPositions()
    {
        Dictionary<ZentaRa.Model.Suit, Vector3[]> _cardsPositions = new Dictionary<ZentaRa.Model.Suit, Vector3[]>();
        Dictionary<ZentaRa.Model.Suit, int> originalContraintsCount = new Dictionary<ZentaRa.Model.Suit, int>();
        Dictionary<ZentaRa.Model.Suit, Vector2> originalSpacing = new Dictionary<ZentaRa.Model.Suit, Vector2>();

        foreach (KeyValuePair<ZentaRa.Model.Suit, BiddingSuit> suit in Suits)
        {
            // East and West are measured as a single overlapped column: the spacing is -45% of the
            // play cell height, and the original grid settings are kept so they can be restored.
            if (position == Position.E || position == Position.W)
            {
                originalContraintsCount.Add(suit.Key, suit.Value.suitGlg.constraintCount);
                originalSpacing.Add(suit.Key, suit.Value.suitGlg.spacing);

                suit.Value.suitGlg.constraintCount = 1;
                suit.Value.suitGlg.spacing = new Vector2(0, -(PlayManagerRefs.playManager.OriginalCellSize.y * 0.45f));
            }
        }

        //Hay que guardarse previamente los tamaños de los palos
        foreach (KeyValuePair<ZentaRa.Model.Suit, BiddingSuit> suit in Suits)
        {
            _cardsPositions.Add(suit.Key, suit.Value.GetPositions());
        }

        // Puts each suit's grid back once its positions are stored, so the on-screen layout is
        // unchanged.
        foreach (KeyValuePair<ZentaRa.Model.Suit, BiddingSuit> suit in Suits)
        {
            if (position == Position.E || position == Position.W)
            {
                suit.Value.suitGlg.constraintCount = originalContraintsCount[suit.Key];
                suit.Value.suitGlg.spacing = originalSpacing[suit.Key];
            }
        }

        return _cardsPositions;
    }

    /// <summary>
    /// Pairs the nth card with the nth position, so GetPositions must return at least as many
    /// entries as the suit has cards.
    /// </summary>
    public IEnumerator PlaceSuitCards(ZentaRa.Model.Suit _suit)
    {
        int iterator = 0;
        Vector3[] cardsPositions = Suits[_suit].GetPositions();

        foreach (BiddingCard card in Suits[_suit].Cards)
        {
            card.GetRealCard().GetComponent<PlayCardReal>().MoveToPosition(cardsPositions[iterator]);
            iterator++;
        }
        yield return null;
    }

    public IEnumerator PlaceCards()
    {
        foreach (KeyValuePair<ZentaRa.Model.Suit, BiddingSuit> suit in Suits)
        {
            int iterator = 0;
            Vector3[] cardsPositions = suit.Value.GetPositions();

            foreach (BiddingCard card in suit.Value.Cards)
            {
                card.GetRealCard().GetComponent<PlayCardReal>().MoveToPosition(cardsPositions[iterator]);
                // Only the first card in the hierarchy shows its suit marker, and the rest hide
                // it.
                if (card.transform.GetSiblingIndex() == 0)
                {
                    card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
                }
                else
                {
                    card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
                }
                iterator++;
            }
            // Waits 0.1 s between suits so they move in one after another.
            yield return new WaitForSeconds(0.1f);
        }
    }
}
