using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PointsGame : MonoBehaviour {

   public MinigameManager minigameManager;

   public Transform cardsHolder;
   public Transform answersHolder;

   private GameObject cardRef;
   private GameObject numberBtnRef;

   /// <summary>
   /// High-card point values: A=4, K=3, Q=2, J=1, so a casted value is its points.
   /// </summary>
   private enum CardValues {A = 4, K = 3, Q = 2, J = 1}

   private CardValues[] cards;
   private Dictionary<CardValues, int> cardValuesCount;
   private int[] answers;
   private int totalPoints;

   public PointsGame() {
    }

   private void Start() 
   {
      // Load points card ref
      cardRef = Resources.Load<GameObject>(FenroTor.Paths.prefabsFolder+"Minigame/pointsCard");
      // Load number btn ref
      numberBtnRef = Resources.Load<GameObject>(FenroTor.Paths.prefabsFolder+"Minigame/pointsBtn");
   }

   public void SetLayout()
   {
      // Set horizontal layout groups spacing 
      cardsHolder.GetComponent<HorizontalLayoutGroup>().spacing = minigameManager.pointsCardSize.x * 0.1f;
      answersHolder.GetComponent<HorizontalLayoutGroup>().spacing = minigameManager.pointsButtonSize.x * 0.1f;
   }

   public void CreateGame(int _numCards, int _numAnswers)
   {
      // Reset cards values
      ResetGame();

      // Setup cards and answers
      cards = new CardValues[_numCards];
      answers = new int[_numAnswers];

      // Restart total points value
      totalPoints = 0;

      // Random values
      for (int c=0; c<_numCards; c++)
      {
         // Draw random value
         do
         {
            // Range(1,5) yields 1 to 4, matching the point values of J to A.
            cards[c] = (CardValues)Random.Range(1,5);
            // The count is raised before validation, so a rejected draw still counts.
            cardValuesCount[cards[c]] ++;
         }
         while (!IsValidCardValue(cards[c]));

         // Add value to total
         totalPoints += (int)cards[c];
      }

      // Random answer position
      int randomAnswerPosition = Random.Range(0,_numAnswers);

      // Random answers
      int a=0;
      while (a<_numAnswers)
      {
         if (a == randomAnswerPosition)
         {
            answers[a] = totalPoints;
         }
         else{
            int randomAnswer = 0;
            do
            {
               // Wrong answers are drawn from 6 to 20 and must differ from the total and from one
               // another.
               randomAnswer = Random.Range(6,21);
            }
            while (!IsValidAnswer(randomAnswer));
            // Set answer number
            answers[a] = randomAnswer;
         }

         // Next answer
         a ++;
      }

      // Draw cards
      DrawCards(_numCards);
      // Draw answers
      DrawAnswers(_numAnswers);
   }

   private bool IsValidCardValue(CardValues _cardValue)
   {
      // Value fully used?
      if (cardValuesCount[_cardValue] <= 4)
      {
         return true;
      }

      return false;
   }

   private bool IsValidAnswer(int _answer)
   {
      // Avoid the right answer
      if (_answer == totalPoints)
      {
         return false;
      }

      // Check all already selected answers
      for (int a=0; a<answers.Length; a++)
      {
         // Unfilled entries are still 0, which never matches a decoy of 6 or more.
         if (_answer == answers[a])
         {
            return false;
         }
      }

      return true;
   }

   public void ResetGame()
   {
      // Reset values count
      cardValuesCount = new Dictionary<CardValues, int>{{CardValues.A, 0 }, { CardValues.K, 0 }, {CardValues.Q, 0 }, { CardValues.J, 0 }};

      // Cards to remove
      GameObject[] cardsToRemove = new GameObject[cardsHolder.childCount]; 
      // Answers to remove
      GameObject[] answersToRemove = new GameObject[answersHolder.childCount];
      // Fill cards to remove array
      int cardCounter = 0;
      foreach (Transform card in cardsHolder)
      {
         cardsToRemove[cardCounter] = card.gameObject;
         cardCounter++;
      }
      // Fill answers to remove array
      cardCounter = 0;
      foreach (Transform answer in answersHolder)
      {
         answersToRemove[cardCounter] = answer.gameObject;
         cardCounter++;
      }
      // Destroy all cards
      cardCounter = 0;
      while (cardCounter < cardsToRemove.Length)
      {
         Object.Destroy(cardsToRemove[cardCounter]);
         cardCounter ++;
      }
      // Destroy all answers
      cardCounter = 0;
      while (cardCounter < answersToRemove.Length)
      {
         Object.Destroy(answersToRemove[cardCounter]);
         cardCounter ++;
      }

      // Clear parent
      cardsHolder.DetachChildren();
      answersHolder.DetachChildren();
   }

   private void DrawCards(int _numCards)
   {
      // Draw cards
      for (int c=0; c<_numCards; c++)
      {
         // Instantiate card
         GameObject newCard = Object.Instantiate<GameObject>(cardRef);
         // Parent card
         newCard.transform.SetParent(cardsHolder);
         newCard.GetComponent<RectTransform>().localPosition = Vector3.zero;
         newCard.GetComponent<RectTransform>().localScale = Vector3.one;
         // Set card size
         PointsGameCard pointsCard = newCard.GetComponent<PointsGameCard>();
         pointsCard.SetSize(minigameManager.pointsCardSize);
         // Set card value
         pointsCard.SetValue(cards[c].ToString());
         // Flip card
         pointsCard.ShowCard();
      }
   }

   private void DrawAnswers(int _numAnswers)
   {
      // Draw answers
      for (int a=0; a<_numAnswers; a++)
      {
         // Instantiate answer
         GameObject newAnswer = Object.Instantiate<GameObject>(numberBtnRef);
         // Parent answer
         newAnswer.transform.SetParent(answersHolder);
         newAnswer.GetComponent<RectTransform>().localPosition = Vector3.zero;
         newAnswer.GetComponent<RectTransform>().localScale = Vector3.one;
         // Set answer size
         PointsGameBtn pointsAnswerBtn = newAnswer.GetComponent<PointsGameBtn>();
         pointsAnswerBtn.SetSize(minigameManager.pointsButtonSize);
         // Set answer value
         pointsAnswerBtn.SetValue(this, answers[a]);
      }
   }

   public void SelectAnswer(int _answer)
   {
      PointsGameBtn rightBtn = null;
      // Foreach button
      for (int b=0; b<answersHolder.childCount; b++)
      {
         // Get btn
         PointsGameBtn selectBtn = answersHolder.GetChild(b).GetComponent<PointsGameBtn>();
         // Disable button
         selectBtn.EnableButton(false);

         // Find right answer
         if (selectBtn.Answer == totalPoints)
         {
            rightBtn = selectBtn;
         }
      }

      if (_answer == totalPoints)
      {
         // You are right!!
         minigameManager.SetGameResult(true);
      }
      else{
         // Mark as right answer
         rightBtn.MarkAsRight(true); 
         // You are wrong
         minigameManager.SetGameResult(false); 
      }

   }

}
