/*
 * Drives one seat's display during bidding. The constructor finds the seat's scene objects by name
 * and sizes the bids row, and InitPlayer binds the hand through InitSuits. The coroutines then
 * reveal the hand, count up the honour-point text and move the real cards into the layout
 * positions of their suits. playedCards holds the bid cards this seat has shown, which
 * SetReadability and CompressPlayedBidcards use to keep the row legible. placeBidbox lines up the
 * bidbox children along one axis.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa;
using TMPro;
using FenroTor;
using FenroTor.Sound;
using UnityEngine.UI;
using DG.Tweening;
using Holoville.HOTween;
using Definitions = FenroTor.Definitions;

public partial class PlayerBidGO : MonoBehaviour {
        
        public GameObject positionGO;
        public Transform bidboxGO;
        public Transform bidsHolder;
        TextMeshProUGUI hp;
        public List<PlayedBidcard> playedCards;

        Vector3 bidboxGOPosOri;
        int intHP;
        public Transform suitsHolder;
        Transform imgHand;
        bool awoke;
        CanvasGroup playerCv;
        public GameObject emptyPlayerGo;
        public Transform emptySuitsHolder;
        public Position playerPos;
        public Dictionary<Suit, BiddingSuit> Suits;
        public GameObject playerGo;
		HorizontalLayoutGroup bidsHolderHLG;
		VerticalLayoutGroup bidsHolderVLG;
        
        /// <summary>
        /// Looks up "playersGO/&lt;Position&gt;/BidBox" and the "bidsHolder" child of
        /// "playerLayout&lt;Position&gt;", so those objects must already exist in the scene.
        /// playerPos is set first because InitBidcardsHolder picks its layout axis from it.
        /// </summary>
        public PlayerBidGO(Player player){
            playerPos = player.Position;
            positionGO = GameObject.Find("playersGO").transform.Find(player.Position.ToString()).gameObject;
            bidboxGO = positionGO.transform.Find("BidBox");
            bidsHolder = GameObject.Find("playerLayout" + player.Position.ToString()).transform.Find("bidsHolder");


            // South always gets an HP text and value. Other seats get them only in the four mini
            // modes, so otherwise hp stays null and intHP stays 0.
            if (player.Position == Position.S) {
                hp = GameObject.Find("hpHolder").transform.Find(player.Position.ToString()+"HpHolder").
                    Find(player.Position.ToString() + "HpText").GetComponent<TextMeshProUGUI>();
                intHP = player.BidKnowledge.OwnHonorPoints;
                
            }
            else {
                if (BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.mini || BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.practiseMini || BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.learningMini || BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.replayMini) {
                     hp = BidManagerRefs.bidTableManager.hpMiniHolder.transform.Find(player.Position.ToString()+"HpHolder").
                            Find(player.Position.ToString() + "HpText").GetComponent<TextMeshProUGUI>();
                    intHP = player.BidKnowledge.OwnHonorPoints;
                }
            }

			bidboxGOPosOri = bidboxGO.transform.position;
            
            playedCards = new List<PlayedBidcard>();
            InitBidcardsHolder();
        }

        public bool Awoken {
            get {
                return awoke;
            }
            private set {
                awoke = value;
            }
        }

        /// <summary>
        /// Clears awoke so that a later AwakePlayer marks this seat as awoken again.
        /// </summary>
        public void InitPlayer(Position _position, List<Card> _hand){
            playerPos = _position;
            awoke = false;
            emptyPlayerGo = GameObject.Find("playerLayout" + playerPos.ToString());
            emptySuitsHolder = emptyPlayerGo.transform.Find("emptySuitsHolder");
            playerCv = emptyPlayerGo.GetComponent<CanvasGroup>();
            InitSuits(_hand);
		}

		/// <summary>
		/// N and S use a horizontal row and E and W a vertical column. The row's thickness is the
		/// card's y size and the spacing is 10% of it, so a y of 100 gives a spacing of 10.
		/// </summary>
		void InitBidcardsHolder(){
            if(playerPos == Position.N || playerPos == Position.S){
                bidsHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(0, BidManagerRefs.bidboxManager.PlayedBidcardSize.y);
                bidsHolderHLG = bidsHolder.GetComponent<HorizontalLayoutGroup>();
                bidsHolderHLG.spacing = BidManagerRefs.bidboxManager.PlayedBidcardSize.y * 0.1f;
            }else{
                bidsHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(BidManagerRefs.bidboxManager.PlayedBidcardSize.y , 0);
                bidsHolderVLG = bidsHolder.GetComponent<VerticalLayoutGroup>();
                bidsHolderVLG.spacing = BidManagerRefs.bidboxManager.PlayedBidcardSize.y * 0.1f;
            }
        }

        public void ShowPlayer(bool _value){
			foreach (KeyValuePair<Suit, BiddingSuit> suit in Suits){
				foreach (BiddingCard card in suit.Value.Cards){
					card.ShowRealCard(_value);
                }
            }
        }

        /// <summary>
        /// Each suit's AwakeSuit finishes before the next one starts. The hand is then revealed and
        /// the counter runs from 0 to intHP in 0.02 s steps with one sound per step, so an intHP of
        /// 12 gives 13 steps, about 0.26 s.
        /// </summary>
        public IEnumerator AwakePlayer(){
			Awoken = true;
			foreach (KeyValuePair<Suit, BiddingSuit> suit in Suits){
                yield return suit.Value.StartCoroutine(suit.Value.AwakeSuit());
			}

			ShowPlayer(true);
			//Incremental HP
			hp.text = "0";
			for (int i = 0; i <= intHP; i++){
				hp.text = i.ToString();
                SoundManager.Instance.PlaySound(Sound.CounterPass,-1);
				yield return new WaitForSeconds(0.02f);
			}
        }

		/// <summary>
		/// Runs the same counter as AwakePlayer without awakening the suits or revealing the cards.
		/// </summary>
		public IEnumerator LoadHCP()
		{
            hp.text = "0";
			for (int i = 0; i <= intHP; i++)
			{
				hp.text = i.ToString();
                SoundManager.Instance.PlaySound(Sound.CounterPass,-1);
				yield return new WaitForSeconds(0.02f);
			}
			yield return null;
		}

		public void RemovePlayedCard(PlayedBidcard _playedCard){
			playedCards.Remove(_playedCard);
		}

		/// <summary>
		/// Dims the bid before the newest one. If that entry is alerted, the one before it is
		/// dimmed instead, so with four cards and an alerted entry at index 2, index 1 is dimmed.
		/// With fewer than two cards nothing changes.
		/// </summary>
		public void SetReadability()
        {
            if (playedCards.Count > 1)
            {
                if (playedCards.ElementAt(playedCards.Count - 2).Bidtype != BidType.alerted)
                {
                    playedCards[playedCards.Count - 2].AlterReadability(false);
                }
                else if (playedCards.Count >= 3)
                {
                    playedCards[playedCards.Count - 3].AlterReadability(false);

                }
            }
        }
        
        /// <summary>
        /// Acts only when the row grows past 95% of the table width and holds at most 8 cards.
        /// Spacing tweens over 1 s to -20% of the card's y size if it is still positive, otherwise
        /// to -35%. For example, with a y of 100 a spacing of 10 goes to -20, and a later call
        /// takes it to -35.
        /// </summary>
        public void CompressPlayedBidcards()
        {
            if(playerPos == Position.N || playerPos == Position.S)
            {
                ZentaRa.Debug.Log(bidsHolderHLG.preferredWidth.ToString() + " - " + BidManagerRefs.bidTableManager.TableSize.x.ToString() + " / " + playedCards.Count.ToString());
                if (bidsHolderHLG.preferredWidth > (BidManagerRefs.bidTableManager.TableSize.x * 0.95f) && playedCards.Count <= 8)
                {
                    DOTween.To(() => bidsHolderHLG.spacing, x => bidsHolderHLG.spacing = x, bidsHolderHLG.spacing > 0 ? BidManagerRefs.bidboxManager.PlayedBidcardSize.y * -0.2f : BidManagerRefs.bidboxManager.PlayedBidcardSize.y * -0.35f, 1f).SetEase(Ease.OutSine);
                }
            }
            else
            {
                ZentaRa.Debug.Log(bidsHolderVLG.preferredHeight.ToString() + " - " + BidManagerRefs.bidTableManager.TableSize.x.ToString() + " / " + playedCards.Count.ToString());
                // The vertical column is also measured against TableSize.x.
                if (bidsHolderVLG.preferredHeight > (BidManagerRefs.bidTableManager.TableSize.x * 0.95f) && playedCards.Count <= 8)
                {
                    DOTween.To(() => bidsHolderVLG.spacing, x => bidsHolderVLG.spacing = x, bidsHolderVLG.spacing > 0 ? BidManagerRefs.bidboxManager.PlayedBidcardSize.y * -0.2f : BidManagerRefs.bidboxManager.PlayedBidcardSize.y * -0.35f, 1f).SetEase(Ease.OutSine);
                }

            }
        }

			/// <summary>
			/// Centres the children at 0.7 steps apart. children / 2 is integer division, so h is
			/// floor(n/2) for odd n and floor(n/2) - 0.5 for even n. N and S negate h and count up,
			/// while E and W count down from h. With 4 children on S, h runs -1.5, -0.5, 0.5, 1.5,
			/// giving x = -1.05, -0.35, 0.35, 1.05. With 3 children on W, y = 0.7, 0, -0.7.
			/// </summary>
			public void placeBidbox(global::ZentaRa.Model.Position pos){
				int children = bidboxGO.transform.childCount;
				float jump = 0.7f; //separation between
				float h;
				float i = Mathf.Floor(children / 2);
				if (children % 2 != 0) {
					h = i;
				} else {
					h = i - 0.5f;
				}
				if (pos == Position.S || pos == Position.N) {
					h = -h;
				}
				foreach (Transform t in bidboxGO.transform){
                    if (pos == Position.N || pos == Position.S) {
                        HOTween.To(t.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0 + jump * h, t.localPosition.y, t.localPosition.z)).Ease(EaseType.EaseOutBack));

                        if (pos == Position.N) {
                            h++;
                        } else if (pos == Position.S) {
                            h++;
                        }
                    } else {
                        HOTween.To(t.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(t.localPosition.x, 0 + jump * h, t.localPosition.z)).Ease(EaseType.EaseOutSine));

                        if (pos == Position.W) {
                            h--;
                        } else if (pos == Position.E) {
                            h--;
                        }
                    }
				}

			}

		/// <summary>
		/// For E and W, each suit grid is briefly set to one column with a negative vertical
		/// spacing of 45% of the original cell height, so the cards overlap. Positions are read in
		/// that state, and every grid is then restored so the live layout is left unchanged.
		/// </summary>
		Dictionary<Suit, Vector3[]> GetShowCardsPositions(){
			var cardsPositions = new Dictionary<Suit, Vector3[]>();
#region compresion de las cartas reveladas
				var suitsConstraint = new Dictionary<Suit, int>();
				var suitsSpacing = new Dictionary<Suit, Vector2>();
				foreach (KeyValuePair<Suit, BiddingSuit> suit in Suits){
					if (playerPos == Position.E || playerPos == Position.W) {
						suitsConstraint.Add(suit.Key, suit.Value.suitGlg.constraintCount);
						suitsSpacing.Add(suit.Key, suit.Value.suitGlg.spacing);
						suit.Value.suitGlg.constraintCount = 1;
						suit.Value.suitGlg.spacing = new Vector2(0.0f, -(PlayManagerRefs.playManager.OriginalCellSize.y * 0.45f));
					}
				}
#endregion
				foreach (KeyValuePair<Suit, BiddingSuit> suit in Suits){
					cardsPositions.Add(suit.Key, suit.Value.GetPositions());
				}
#region resetea el talon a su valor original
				foreach (KeyValuePair<Suit, BiddingSuit> suit in Suits){
					if (playerPos == Position.E || playerPos == Position.W) {
						suit.Value.suitGlg.constraintCount = suitsConstraint[suit.Key];
						suit.Value.suitGlg.spacing = suitsSpacing[suit.Key];
					}
				}
#endregion

				return cardsPositions;
			}

			/// <summary>
			/// Moves card k of the suit to GetPositions()[k], so the positions array needs at least
			/// as many entries as the suit has cards. The whole move is started in a single frame.
			/// </summary>
			public IEnumerator PlaceSuitCards(Suit _suit){
				var iterator = 0;
				var cardsPositions = Suits[_suit].GetPositions();
				foreach (BiddingCard card in Suits[_suit].Cards){
					card.GetRealCard().GetComponent<PlayCardReal>().MoveToPosition(cardsPositions[iterator]);
					iterator++;
				}
				yield return null;
			}

		/// <summary>
		/// Only the card at sibling index 0 in each suit shows its suit symbol. There is a 0.1 s
		/// pause after each suit.
		/// </summary>
		public	IEnumerator PlaceCards(){
				foreach (KeyValuePair<Suit, BiddingSuit> suit in Suits){
					var iterator = 0;
					var cardsPositions = suit.Value.GetPositions();
					foreach (BiddingCard card in suit.Value.Cards){
						card.GetRealCard().GetComponent<PlayCardReal>().MoveToPosition(cardsPositions[iterator]);
						if (card.transform.GetSiblingIndex() == 0) {
							card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(true);
						} else {
							card.GetRealCard().GetComponent<PlayCardReal>().ShowSuit(false);
						}
						iterator++;
					}
					yield return new WaitForSeconds(0.1f);
				}
			}

			public Vector3 getPosition(){
				return playerGo.transform.localPosition;
			}
        }
