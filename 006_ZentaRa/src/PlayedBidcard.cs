/*
 * Shows a bid as a player makes it. Init resets the card to zero scale and zero preferred size,
 * records the bid, displays it, and has Play grow it into the layout. Stop and alert cards remove
 * themselves after one second. Remove shrinks the card, asks the player at playedAtPosition to
 * drop it, and despawns it to the "bidcards" pool. ShowBidInfo passes the number, position and
 * alert flag to the bid info manager, which may change the flag through ref.
 */
using DG.Tweening;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using TMPro;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;

public class PlayedBidcard : Bidcard
{
    private const string tracePrefix = "[PLAYED BIDCARD] - ";

    public Image backgroundWhite;

    private int cardNumber;
    public int CardNumber { get { return cardNumber; } }

    private BidType bidtype;
    public BidType Bidtype { get { return bidtype; } }

    private ZentaRa.Model.Position playedAtPosition;
    public ZentaRa.Model.Position PlayedAtPosition { get { return playedAtPosition; } }

    private bool alerted;
    private bool readabilityAltered;

    private void Start()
    {
    }

    public void Init(Transform _parent, int _cardNumber, BidType _type, ZentaRa.Bidding.ExtendedModel.BidCard _bidcard, ZentaRa.Model.Position _playedAtPosition, bool _playImmediately = false)
    {
        bidcardType = BidcardType.Played;
        // Zero scale and zero preferred size let Play tween both upward, so neighbouring cards
        // slide apart instead of jumping.
        this.rectTransform.localScale = Vector3.zero;
        this.layoutElement.preferredHeight = 0f;
        this.layoutElement.preferredWidth = 0f;
        this.transform.SetParent(_parent, false);

        cardNumber = _cardNumber;
        bidtype = _type;
        card = _bidcard;
        playedAtPosition = _playedAtPosition;
        readabilityAltered = false;
        // Both flags are reset on every Init because pooled instances are reused. alerted becomes
        // true below only for alerted bids.
        alerted = false;
        
        switch (bidtype)
        {
            case BidType.stop:
                name = "stop";
                SetValue(bidtype);
                break;
            case BidType.alert:
                name = "alert";
                SetValue(bidtype);
                break;
            case BidType.normal:
            case BidType.alerted:
                if (bidtype == BidType.alerted)
                {
                    alerted = true;
                }

                if (!card.IsSpecial)
                {
                    name = card.Value.ToString() + card.BidSuit.ToString();
                    SetValue(card.Value, card.BidSuit);
                }
                else
                {
                    name = card.Special.ToString();
                    SetValue(card.Special);
                }
                break;
        }


        // Play starts before the delayed Remove, so a stop or alert card grows for 0.5 s and then
        // holds for about 0.5 s before shrinking.
        Play(_playImmediately);

        // Normal and alerted bids stay until Remove is called.
        if (bidtype == BidType.stop || bidtype == BidType.alert)
            Invoke("Remove", 1f);
    }

    private void Play(bool _immediately)
    {
        // Width and height both use PlayedBidcardSize.y, so the card grows into a square.
        layoutElement.DOPreferredSize(new Vector2(BidManagerRefs.bidboxManager.PlayedBidcardSize.y, BidManagerRefs.bidboxManager.PlayedBidcardSize.y), _immediately ? 0f : 0.45f)
               .SetEase(Ease.OutSine);
        this.rectTransform.DOScale(Vector3.one, _immediately ? 0f : 0.5f).SetEase(Ease.OutSine);
    }

    public void Remove()
    {
        this.rectTransform.DOScale(Vector3.zero, .7f).SetEase(Ease.OutSine);

        // The player removal and the despawn wait for this 0.75 s size tween, which outlasts the
        // 0.7 s scale-down, so the card is out of view before it is released.
        layoutElement.DOPreferredSize(Vector2.zero, 0.75f)
             .SetEase(Ease.OutSine)
             .OnComplete(() => 
             {
                // Players are looked up by the string form of the position.
                BidManagerRefs.bidManager.bidPlayers[playedAtPosition.ToString()].RemovePlayedCard(this);
                PathologicalGames.PoolManager.Pools["bidcards"].Despawn(this.transform, 0.01f);
             });
    }

    public void AlterReadability(bool _makeReadable)
    {
        readabilityAltered = true;
        // An unreadable card fades to 0.75 alpha over 0.2 s, and a readable one returns to full
        // alpha.
        value.DOFade(_makeReadable ? 1f : 0.75f, 0.2f);
		background.DOFade (_makeReadable ? 1f : 0.75f, 0.2f);
        backgroundWhite.gameObject.SetActive(true);
    }

    protected void SetBackgroundWhiteSprite()
    {
        backgroundWhite.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "Bidding/bidcardBackground");
    }

    public void DisableShowBidinfo()
    {
        DisableButton();
    }

    public void ShowBidInfo()
    {
        BidManagerRefs.bidInfoManager.checkBidInfo(cardNumber, playedAtPosition, ref alerted);
    }

    private void OnSpawned(PathologicalGames.SpawnPool pool)
    {
        // On spawn, the card is resized to the bidbox's played card size.
        SetSize(BidManagerRefs.bidboxManager.PlayedBidcardSize);
    }

    private void OnDespawned(PathologicalGames.SpawnPool pool)
    {
        transform.SetParent(PathologicalGames.PoolManager.Pools["bidcards"].transform, false);
    }
}
