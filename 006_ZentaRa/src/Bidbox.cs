using System.Collections.Generic;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using DG.Tweening;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;

/// <summary>
/// Drives the bidbox in one of two layouts, normal (35 level/suit cards plus pass, double and
/// redouble) or mini (a partial and a game card per suit). Start keeps only the holder for the
/// current game mode active, and InitCardsSize acts only on active holders.
/// </summary>
public class Bidbox : MonoBehaviour
{       
    public GameObject bidboxHolder;                                     // Bidbox holder

    public GameObject bidboxNormalHolder;                               // Normal bidbox holder
    public GameObject bidboxMiniHolder;                                 // Mini bidbox holder

    public GameObject bidcardBtnHolder;                                 // The bidcard button holder is the parent of all bid card buttons for the horizontal layout group to properly arrange itself
    public Transform blockedBidcardsHolder;                             // The blocked bidcard holder is the parent of blocked bidcard buttons for the horizontal layout group to properly arrange itself Transform
    public GameObject specialBtnHolder;                                 // Special bid card holder to arrange the pass, double, redouble bid cards

    public Transform partialBtnHolder;                                  // Partial bidcard holder for each suit
    public Transform gameBtnHolder;                                     // Game bidcard holder for each suit

    public BoxCollider audioCollider;                                   // Audio collider to play pass sound if a bidcard is hovered on

    public Button unselectBidcardButton;                                // Unselect a selected bidbox card

    public RectTransform playedBidcardSizeRef;                          // Bidcard size reference to dynamically calculate bidcard, layout spacings and padding

    private Vector2 playedBidcardSize;                                  // Bidcard size property and variable
    public Vector2 PlayedBidcardSize
    {
        get { return playedBidcardSize; }
        private set { playedBidcardSize = value; }
    }

    private float bidboxCardsSpacing;                                   // The spacing between all cards

    public Dictionary<string, BidboxBidcard> bidButtons;                // A dictionary of all possible cards in normal mode
    public Dictionary<string, BidboxBidcard> specialBidButtons;         // A dictionary of all possible special cards in normal mode
    public Dictionary<string, BidboxBidcard> miniBidButtons;            // A dictionary of all possible cards in mini mode

    private BidboxBidcard lastBidEnlarged;                              // The last bid card enlarged is used to track if any bid card is enlarged
    
    private Vector2 lastScrollPosition;                                 // Stores the current postion of the bidbox card holder

    /// <summary>
    /// Creates the bidbox normal and mini cards
    /// </summary>
    private void Awake()
    {
        // Both holders start moved off screen. HideBidboxNormal also saves the scroll position
        // here, before any card exists.
        HideBidboxNormal(true);
        HideBidboxMini(true);

        lastBidEnlarged = null;

        GameObject normalBidbox = Resources.Load<GameObject>("Prefabs/Bidding/bidboxBidcard");
        
        // This sets the scale on the loaded prefab asset itself, not on a scene copy.
        normalBidbox.GetComponent<RectTransform>().localScale = Vector3.one;

        #region Create the 35 cards needed for bidbox normal

        bidButtons = new Dictionary<string, BidboxBidcard>();

        int c = 0;
        // Levels 1 to 7 times every BidSuit value gives the 35 cards. Level runs in the outer
        // loop, so all five suits of one level are added before the next level. UpdateBidbox
        // depends on this order.
        for (int i = 1; i <= 7; i++)
        {
            for (int j = 0; j < System.Enum.GetValues(typeof(BidSuit)).Length; j++)
            {
                BidCard b = new BidCard((BidSuit)j, i);

                BidboxBidcard obj = Instantiate(normalBidbox).GetComponent<BidboxBidcard>();                
                obj.transform.SetParent(bidcardBtnHolder.transform);
                obj.Init(b);
                // The key is the card's getName(). UpdateBidbox compares these keys with
                // BidCard.ToString(), so the two must give the same text.
                bidButtons.Add(b.getName(), obj);

                // Reset after SetParent, because reparenting keeps the world scale and can leave a
                // UI card scaled by its new parent.
                obj.GetComponent<RectTransform>().localScale = Vector3.one;

                c++;
            }
        }

        specialBidButtons = new Dictionary<string, BidboxBidcard>();

        BidboxBidcard sb = null;

        /// The 3 cards needed for bidbox normal

        // Special X card obj.transform.GetChild(0)
        sb = specialBtnHolder.transform.GetChild(0).GetComponent<BidboxBidcard>();    
        // The special cards are fixed children of specialBtnHolder, read by index. Moving them in
        // the hierarchy changes which card gets which role.
        sb.Init(new BidCard(Special.X));        
        specialBidButtons.Add("X", sb);
        // Special PASS card obj.transform.GetChild(1)         
        sb = specialBtnHolder.transform.GetChild(1).GetComponent<BidboxBidcard>();                          
        sb.Init(new BidCard(Special.PASS));
        specialBidButtons.Add("PASS", sb);
        // Special XX card obj.transform.GetChild(2)            
        sb = specialBtnHolder.transform.GetChild(2).GetComponent<BidboxBidcard>();
        sb.Init(new BidCard(Special.XX));        
        specialBidButtons.Add("XX", sb);

        #endregion

        #region Create the 10 cards needed for bidbox mini

        miniBidButtons = new Dictionary<string, BidboxBidcard>();

        // There are 10 buttons needed in the bidbox mini representing a partial and
        // a game position for each suit.
        // These buttons are found within partialBtnHolder and gameBtnHolder.

        for (int i = 1; i <= 2; i++)
        {            
            c = 0;
            // Suits run from the last enum value down to 0, so the first child of each holder gets
            // the highest BidSuit value.
            for (int j = System.Enum.GetValues(typeof(BidSuit)).Length - 1; j >= 0; j--)
            {
                int val = 0;
                // Row 1 is the partial row and is always level 1. Row 2 is the game row, and its
                // level depends on the suit.
                if (i == 1)  
                    val = i;
                else
                {
                    switch ((BidSuit)j)
                    {
                        case BidSuit.C:
                        case BidSuit.D:
                        val = 5;
                        break;
                        case BidSuit.H:
                        case BidSuit.S:
                        val = 4;
                        break;
                        case BidSuit.NT:
                        val = 3;
                        break;
                    }  
                }

                BidCard b = new BidCard((BidSuit)j, val);
                BidboxBidcard obj = null;

                // Each of the two holders needs at least as many children as BidSuit has values,
                // or GetChild throws.
                if (i == 1)
                    obj = partialBtnHolder.transform.GetChild(c).GetComponent<BidboxBidcard>();
                else
                    obj = gameBtnHolder.transform.GetChild(c).GetComponent<BidboxBidcard>();

                obj.Init(b, true);                
                // Keys come from getName() on the level and suit, so partial and game cards of the
                // same suit do not collide. Two identical level/suit pairs would throw on Add.
                miniBidButtons.Add(b.getName(), obj);

                c++;
            }            
        }

        #endregion
    }

    private void Start()
    {
        // These four modes use the mini layout. InitBidbox must use the same list, or the layout
        // it sizes would be the inactive one.
        if (BidManagerRefs.bidManager.gameMode == FenroTor.Definitions.gamesMode.mini || BidManagerRefs.bidManager.gameMode == FenroTor.Definitions.gamesMode.practiseMini || BidManagerRefs.bidManager.gameMode == FenroTor.Definitions.gamesMode.learningMini || BidManagerRefs.bidManager.gameMode == FenroTor.Definitions.gamesMode.replayMini)
            DeactivateBidboxNormal();
        else
            DeactivateBidboxMini();
    }

    /// <summary>
    /// The initialization of the bidbox layout
    /// </summary>
    public void InitBidbox()
    {
        if (BidManagerRefs.bidManager.gameMode == FenroTor.Definitions.gamesMode.mini || BidManagerRefs.bidManager.gameMode == FenroTor.Definitions.gamesMode.practiseMini || BidManagerRefs.bidManager.gameMode == FenroTor.Definitions.gamesMode.learningMini || BidManagerRefs.bidManager.gameMode == FenroTor.Definitions.gamesMode.replayMini)
            InitBidboxMini();
        else
            InitBidboxNormal();
    }

    /// <summary>
    /// Initializes the normal bid box mode
    /// </summary>
    private void InitBidboxNormal()
    {
        // Both sides are taken from the reference height, so cards are square. Spacing is 20% of
        // that: a 100 px reference gives 100×100 cards with 20 px spacing.
        playedBidcardSize = new Vector2(playedBidcardSizeRef.rect.height, playedBidcardSizeRef.rect.height);
        bidboxCardsSpacing = playedBidcardSize.x * 0.2f;

        // Audio collider for pass sound
        audioCollider.size = new Vector3(bidboxCardsSpacing * 0.5f, playedBidcardSize.y, bidboxCardsSpacing);
        // The collider is placed half a spacing to the left of the holder's origin and centred
        // vertically on the card row. Cards that pass over it trigger the pass sound.
        audioCollider.GetComponent<RectTransform>().anchoredPosition = new Vector2(-bidboxCardsSpacing * 0.5f, -playedBidcardSize.y * 0.5f);
        
        // Spacing betwwen the two bidbox holders list of cards
        bidboxNormalHolder.GetComponent<VerticalLayoutGroup>().spacing = bidboxCardsSpacing * 2f;
        // RectOffset needs whole pixels, so the spacing is rounded. For example, 20.4 becomes 20.
        bidboxNormalHolder.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(0, 0, 0, System.Convert.ToInt32(bidboxCardsSpacing));
        
        specialBtnHolder.GetComponent<HorizontalLayoutGroup>().spacing = bidboxCardsSpacing * 1.5f;
        bidcardBtnHolder.GetComponent<HorizontalLayoutGroup>().spacing = bidboxCardsSpacing;
        // The right padding of one spacing leaves a gap after the last card in the scrolling row.
        bidcardBtnHolder.GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(0, System.Convert.ToInt32(bidboxCardsSpacing), 0, 0);

        blockedBidcardsHolder.GetComponent<HorizontalLayoutGroup>().spacing = bidboxCardsSpacing;

        // Initializes the normal bidbox cards
        InitCardsSize();

        // Save the bidbox scrolled position in case user bids a wrong card, then redoes his bid
        GetBidboxLastPosition();
    }

    /// <summary>
    /// Initializes the mini bidbox mode
    /// </summary>
    private void InitBidboxMini()
    {
        // Same size rule as normal mode. This must run before InitCardsSize, which reads
        // playedBidcardSize.
        playedBidcardSize = new Vector2(playedBidcardSizeRef.rect.height, playedBidcardSizeRef.rect.height);
        bidboxCardsSpacing = playedBidcardSize.x * 0.2f;

        // Spacing betwwen the two bidbox holders list of cards
        bidboxMiniHolder.GetComponent<VerticalLayoutGroup>().spacing = bidboxCardsSpacing * 0.5f;
        bidboxMiniHolder.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(0, 0, System.Convert.ToInt32(bidboxCardsSpacing), System.Convert.ToInt32(bidboxCardsSpacing * 1.5f));

        partialBtnHolder.transform.parent.GetComponent<VerticalLayoutGroup>().spacing = bidboxCardsSpacing;
        partialBtnHolder.GetComponent<HorizontalLayoutGroup>().spacing = bidboxCardsSpacing * 2;
        gameBtnHolder.transform.parent.GetComponent<VerticalLayoutGroup>().spacing = bidboxCardsSpacing;
        gameBtnHolder.GetComponent<HorizontalLayoutGroup>().spacing = bidboxCardsSpacing * 2;        

        // Initialize the mini bidbox mode cards
        InitCardsSize();
    }

    /// <summary>
    /// Initializes the playable cards in the bidbox
    /// (normal mode or mini mode)
    /// </summary>
    private void InitCardsSize()
    {
        // Initialize normal cards size
        if( bidboxNormalHolder.activeSelf )
        {
            // Bid cards
            foreach (KeyValuePair<string, BidboxBidcard> pair in bidButtons)
            {
                pair.Value.SetSize(playedBidcardSize);
                pair.Value.GetComponent<RectTransform>().localScale = Vector3.one;
            }

            // Special cards
            foreach (KeyValuePair<string, BidboxBidcard> pair in specialBidButtons)
            {   
                pair.Value.SetSlicedBackgroundSprite();

                if ( pair.Value.Card.Special == Special.X || pair.Value.Card.Special == Special.XX ) 
                    pair.Value.SetSize(new Vector2(playedBidcardSize.x * 2.5f, playedBidcardSize.y));
                else 
                    pair.Value.SetSize(new Vector2(playedBidcardSize.x * 3, playedBidcardSize.y));
            }
        }

        // Initialize mini cards size
        if( bidboxMiniHolder.activeSelf )
        {                      
            foreach (KeyValuePair<string, BidboxBidcard> pair in miniBidButtons)
                pair.Value.SetSize(playedBidcardSize);            
        }        
    }   

    /// <summary>
    /// Deactivate the bidbox mini holder
    /// </summary>
    public void DeactivateBidboxMini()
    {
        bidboxMiniHolder.SetActive(false);
    }

    /// <summary>
    /// Deactivate the bidbox normal holder
    /// </summary>
    public void DeactivateBidboxNormal()
    {
        bidboxNormalHolder.SetActive(false);
    }

    /// <summary>
    /// Hides the bidbox mini
    /// </summary>
    /// <param name="_immediately">If true it hides it immediately, if false it hides it with a tween</param>
    public void HideBidboxMini(bool _immediately = false)
    {
        if (_immediately)
            bidboxMiniHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -ResolutionManager.Instance.ScreenSizePx.x * 0.5f);
        else
            bidboxMiniHolder.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -ResolutionManager.Instance.ScreenSizePx.x * 0.5f), 0.35f).SetEase(Ease.InSine);
    }

    /// <summary>
    /// Shows the bidbox mini
    /// </summary>
    public void ShowBidboxMini()
    {
        bidboxMiniHolder.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.35f).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// Hides the bidbox normal
    /// </summary>
    /// <param name="_immediately">If true it hides it immediately, if false it hides it with a tween</param>
    public void HideBidboxNormal(bool _immediately = false)
    {
        // Saves the scroll position before hiding, so the next ShowBidboxNormal can restore it.
        GetBidboxLastPosition();
       
        if (_immediately)
            bidboxNormalHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -ResolutionManager.Instance.ScreenSizePx.x * 0.5f);
        else
            bidboxNormalHolder.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -ResolutionManager.Instance.ScreenSizePx.x * 0.5f), 0.35f).SetEase(Ease.InSine);
    }

    /// <summary>
    /// Shows the bidbox normal
    /// </summary>
    public void ShowBidboxNormal()
    {
        bidboxNormalHolder.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.35f).SetEase(Ease.OutSine);
        // Restores the scroll position saved by the last hide or update. The tween runs together
        // with the slide-in tween.
        SetBidboxPosition();
    }

    /// <summary>
    /// Updates the bidbox normal with the card the user bid last
    /// </summary>
    /// <param name="_bidcard"></param>
    public void UpdateBidbox(BidCard _bidcard)
    {
        // A null bid changes nothing, and the saved scroll position is not refreshed.
        if (_bidcard == null)
            return;

        // Get the width of the cards to overlap        
        float total = 0;
        // Get the number of cards to be pushed
        int count = 0;

        // Walks the cards in insertion order, from lowest to highest. Each card not yet greyed out
        // is moved to the blocked row, up to and including the bid card itself, so every card at
        // or below the last bid is blocked. If no key matches, every card gets blocked.
        foreach (KeyValuePair<string, BidboxBidcard> pair in bidButtons)
        {
            if( !pair.Value.ReadabilityAltered )
            {
                pair.Value.EnableButton(false);
                pair.Value.EnableCollider(false);
                pair.Value.AlterReadability(false);
                pair.Value.transform.SetParent(blockedBidcardsHolder);
                // Total is summed but never read afterwards. Count sets the tween length: 0.1 s
                // per newly blocked card.
                total += playedBidcardSize.x;
                count++;
            }
                        
            // The break comes after the block step, so the card that was bid is blocked too.
            if (pair.Key == _bidcard.ToString())
                break;
        }

        HorizontalLayoutGroup blockedBidcardsHolderHLG = blockedBidcardsHolder.GetComponent<HorizontalLayoutGroup>();
        RectOffset rangeX = null;
        int capacity = 0;
        // This is the width of the cards still playable. A row of n cards is n card widths plus
        // (n-1) gaps.
        float totalCapacity = bidcardBtnHolder.transform.childCount * playedBidcardSize.x + (bidcardBtnHolder.transform.childCount - 1) * bidboxCardsSpacing;
        
        // Counts how many more card slots fit before the width reaches the screen's y size. If the
        // row already reaches it, capacity stays 0.
        while (totalCapacity < ResolutionManager.Instance.ScreenSizePx.y)
        {
            totalCapacity = totalCapacity + playedBidcardSize.x + bidboxCardsSpacing;
            capacity++;
        }                       
        
        // A negative left padding slides the blocked row left so that only about capacity cards
        // stay visible. For example, with 10 blocked cards, capacity 3, a 100 px card and a 20 px
        // gap: -(7×100 + 6×20) = -820.
        rangeX = new RectOffset(-System.Convert.ToInt32((blockedBidcardsHolder.childCount - capacity) * playedBidcardSize.x + (blockedBidcardsHolder.childCount - capacity - 1) * bidboxCardsSpacing), 0, 0, 0);            
        DOTween.To(() => blockedBidcardsHolderHLG.padding,
                   x => blockedBidcardsHolderHLG.padding = x,
                   rangeX,
                   count * 0.1f);
        
        // Gets the last scrolled position
        GetBidboxLastPosition();
    }

    /// <summary>
    /// Saves the bidbox last scroll position
    /// </summary>
    private void GetBidboxLastPosition()
    {
        lastScrollPosition = bidcardBtnHolder.GetComponent<RectTransform>().localPosition;
    }

    /// <summary>
    /// Sets the bidbox and position if user cancelled a bid requiring confirmation
    /// </summary>
    private void SetBidboxPosition()
    {
        // Tweens back to the local position saved by GetBidboxLastPosition.
        bidcardBtnHolder.GetComponent<RectTransform>().DOLocalMove(lastScrollPosition, 0.4f).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// Enables the X button if the active player can double, otherwise disables it
    /// </summary>
    public void CheckBlockDouble()
    {
        // The rule comes from the active player in the bidding model. Call this each turn, because
        // the button state persists until it is set again.
        if (BidManagerRefs.bidManager.bidding.Active.canIDouble())
            specialBidButtons["X"].EnableSpecial();
        else
            specialBidButtons["X"].DisableSpecial();
    }

    /// <summary>
    /// Enables the XX button if the active player can redouble, otherwise disables it
    /// </summary>
    public void CheckBlockRedouble()
    {
        if (BidManagerRefs.bidManager.bidding.Active.canIRedouble())
            specialBidButtons["XX"].EnableSpecial();
        else
            specialBidButtons["XX"].DisableSpecial();
    }

    /// <summary>
    /// Enlarges the selected bid button
    /// </summary>
    /// <param name="_bidboxBidcard"></param>
    public void EnlargeBidBtn(BidboxBidcard _bidboxBidcard)
    {
        // Shrinks any card enlarged before, so at most one card is enlarged at a time.
        ReduceBidBtn();
        _bidboxBidcard.Enlarge(true);
        lastBidEnlarged = _bidboxBidcard;
    }

    /// <summary>
    /// Reduces the last enlarged bid button
    /// </summary>
    public void ReduceBidBtn()
    {
        if (lastBidEnlarged != null)
        {
            lastBidEnlarged.Enlarge(false);
            lastBidEnlarged = null;
        }
    }

    /// <summary>
    /// Enables the unselect bidcard button
    /// </summary>
    /// <param name="_enable"></param>
    public void EnableUnselectBidcardButton(bool _enable = true)
    {
        unselectBidcardButton.gameObject.SetActive(_enable);
    }

    /// <summary>
    /// Disables the unselect bidcard button
    /// </summary>
    public void DisableUnselectBidcardButton()
    {
        EnableUnselectBidcardButton(false);
    }
}
