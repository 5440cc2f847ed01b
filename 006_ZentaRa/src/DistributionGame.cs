using UnityEngine;
using UnityEngine.UI;

public class DistributionGame : MonoBehaviour {

   public MinigameManager minigameManager;

   public Transform cardsHolder;
   public Transform[] suitsHolder;
   public Transform legendHolder;

   private GameObject cardRef;

   private System.Collections.Generic.Dictionary<ZentaRa.Model.Suit, int> suitsNumCards;
   private ZentaRa.Model.Suit selectedSuit;

   public DistributionGame() {
    }

   private void Start() 
   {
      // Load distribution card ref
      cardRef = Resources.Load<GameObject>(FenroTor.Paths.prefabsFolder+"Minigame/distributionCard");
   }

   public void SetLayout()
   {
      // Set vertical layout groups spacing 
      cardsHolder.GetComponent<VerticalLayoutGroup>().spacing = minigameManager.distributionCardSize.y * 0.1f;
      foreach (Transform suitHolder in suitsHolder)
      {
         // Horizontal layout group
         suitHolder.GetComponent<HorizontalLayoutGroup>().spacing = minigameManager.distributionCardSize.x * 0.1f;
      }

      // Set legend cards width
      foreach (Transform legendCard in legendHolder)
      {
         legendCard.GetComponent<LayoutElement>().preferredWidth = minigameManager.distributionCardSize.x;
      }

      // Legend horizontal layout group
      legendHolder.GetComponent<HorizontalLayoutGroup>().spacing = minigameManager.distributionCardSize.x * 0.1f;
   }

   public void CreateGame()
   {
      // Reset game
      ResetGame();

      // Deal a random hand of 13 cards out of the 52 and count its cards per suit
      suitsNumCards = new System.Collections.Generic.Dictionary<ZentaRa.Model.Suit, int>();
      int[] cardsLeft = {13, 13, 13, 13};
      for (int s=0; s<4; s++)
      {
         suitsNumCards.Add((ZentaRa.Model.Suit)s, 0);
      }
      for (int c=0; c<ZentaRa.Model.Resources.CARDSPERPLAYER; c++)
      {
         int card = Random.Range(0, ZentaRa.Model.BridgeConstants.NUMCARDS-c);
         int s = 0;
         while (card >= cardsLeft[s])
         {
            card -= cardsLeft[s];
            s ++;
         }
         cardsLeft[s] --;
         suitsNumCards[(ZentaRa.Model.Suit)s] ++;
      }

      // The suit to guess is one the hand holds, so its right card exists
      do
      {
         selectedSuit = (ZentaRa.Model.Suit)Random.Range(0, 4);
      }
      while (suitsNumCards[selectedSuit] == 0);

      // The suit to guess goes last and shows 13 numbered cards to pick its length from; the
      // other suits show their cards
      suitsHolder[(int)selectedSuit].SetAsLastSibling();
      for (int s=0; s<4; s++)
      {
         DrawCards((ZentaRa.Model.Suit)s, (ZentaRa.Model.Suit)s == selectedSuit ? 13 : suitsNumCards[(ZentaRa.Model.Suit)s]);
      }

      // Show minigame text
      minigameManager.SetMinigameText(FenroTor.Localization.LocalizationManager.instance.GetTextValue("lobby.Master.Minigame.Distribution").ToUpper());
      minigameManager.ShowMinigameText(true);
   }

   public void ResetGame()
   {
      // Set suits holder index and padding. Detach childs and destroy them
      for (int s=0; s<suitsHolder.Length; s++)
      {
         // Actual suit holder
         Transform actualHolder = suitsHolder[s];
         // Padding
         actualHolder.SetSiblingIndex(s);
         actualHolder.GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(0,0,0,0);
         // Cards to remove
         GameObject[] cardsToRemove = new GameObject[actualHolder.childCount];
         int cardCounter = 0;
         foreach (Transform card in actualHolder)
         {
            cardsToRemove[cardCounter] = card.gameObject;
            cardCounter++;
         }
         // Destroy all cards in this holder
         cardCounter = 0;
         while (cardCounter < cardsToRemove.Length)
         {
            Object.Destroy(cardsToRemove[cardCounter]);
            cardCounter ++;
         }
         // Destroy only takes effect at the end of the frame, so children are detached now; a new
         // game can then count and index fresh cards straight away.
         actualHolder.DetachChildren();
      }
   }

   private void DrawCards(ZentaRa.Model.Suit _suit, int _numCards)
   {
      // Get suit sprite
      Sprite suitSprite = Resources.Load<Sprite>("Sprites/Common/Suits/"+_suit.ToString()+"White");

      // Draw cards for each suit
      int numCardsCounter = 0; 
      while (numCardsCounter < _numCards)
      {
         // Instantiate card
         GameObject newCard = Object.Instantiate<GameObject>(cardRef);
         // Parent card
         newCard.transform.SetParent(suitsHolder[(int)_suit]);
         newCard.GetComponent<RectTransform>().localPosition = Vector3.zero;
         newCard.GetComponent<RectTransform>().localScale = Vector3.one;
         // Set card size
         DistributionGameCard distributionCard = newCard.GetComponent<DistributionGameCard>();
         distributionCard.SetSize(minigameManager.distributionCardSize);
         // Set card value and suit
         distributionCard.SetValue(this, suitSprite, _suit == selectedSuit ? numCardsCounter+1 : 0);
         // First time showing card
         distributionCard.ShowCard();
         // Increase cards counter
         numCardsCounter ++;
      }
   }

   public void SelectAnswer(int _answer)
   {
      // Right answer card
      DistributionGameCard rightCard = null;
      // Foreach card in actual suit
      for (int c=0; c<suitsHolder[(int)selectedSuit].childCount; c++)
      {
         // Get card
         DistributionGameCard card = suitsHolder[(int)selectedSuit].GetChild(c).GetComponent<DistributionGameCard>();
         // Disable buttons
         card.EnableButton(false);
         // Look for the right card
         if (card.CardValue == suitsNumCards[selectedSuit])
         {
            rightCard = card;
         }
      }

      if (_answer == suitsNumCards[selectedSuit])
      {
         // You are right!!
         minigameManager.SetGameResult(true);
      }
      else{
         // Mark as right card
         rightCard.MarkAsRight(true);
         // You are wrong
         minigameManager.SetGameResult(false); 
      }

   }
}
