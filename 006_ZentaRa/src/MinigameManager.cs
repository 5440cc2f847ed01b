/*
 * Runs an endless series of quick quiz rounds, each one of three games (points, distribution,
 * convention) picked at random, and keeps a won/played score. StartMiniGames zeroes the score and
 * flips the panel in. When that flip ends, the score is shown and CreateMinigame flips the chosen
 * game's panel in and calls its CreateGame. The game reports back through SetGameResult, which
 * updates the score and schedules HideActualGame and the next CreateMinigame by time. Every panel
 * shows and hides by rotating on Y between 90° (edge-on) and 0°.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using ZentaRa;
using FenroTor.Localization;
using FenroTor.Functions;
using DG.Tweening;
using System;

public class MinigameManager : MonoBehaviour {

   private const string tracePrefix = "[MINIGAME] - ";

   public PointsGame pointsGameManager;
   public CanvasGroup pointsGameCv;
   public RectTransform pointsGameRt;
   public RectTransform pointsCardRef;
   public RectTransform pointsButtonRef;
   /// <summary>
   /// Filled at runtime from the reference rects in GetGamesSizes rather than set in the Inspector.
   /// </summary>
   [HideInInspector]
   public Vector2 pointsCardSize;
   [HideInInspector]
   public Vector2 pointsButtonSize;

   public DistributionGame distributionGameManager;
   public CanvasGroup distributionGameCv;
   public RectTransform distributionGameRt;
   public RectTransform distributionCardRef;
   [HideInInspector]
   public Vector2 distributionCardSize;

   public ConventionGame conventionGameManager;
   public CanvasGroup conventionGameCv;
   public RectTransform conventionsGameRt;
   public RectTransform conventionBidcardRef;
   [HideInInspector]
   public Vector2 conventionBidcardSize;

   public TextMeshProUGUI scoreText;
   public TextMeshProUGUI minigameText;

   /// <summary>
   /// Shared between CreateMinigame and HideActualGame. The hide runs before the next
   /// CreateMinigame overwrites this value, so it still hides the finished game.
   /// </summary>
   private MinigameType actualGameType;
   private enum MinigameType {Points, Distribution, Convention}

   private int playedMinigames;
   private int wonMinigames;

   /// <summary>
   /// Flip time of each game panel, and the base of SetGameResult's delays.
   /// </summary>
   private float gameResetTime = 0.5f;


   /// <summary>
   /// All panels start edge-on, so nothing shows until ShowMinigames and the per-game flips turn
   /// them to 0°.
   /// </summary>
   private void Awake() 
   {
      // Set minigame angle
      GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0,90,0));
      // Set game angles
      pointsGameRt.localRotation = Quaternion.Euler(new Vector3(0,90,0));
      distributionGameRt.localRotation = Quaternion.Euler(new Vector3(0,90,0));
      conventionsGameRt.localRotation = Quaternion.Euler(new Vector3(0,90,0));
   }
   
   // Use this for initialization
   private IEnumerator Start () 
   {
      // Wait a frame
      yield return null;

      // Get games sizes
      GetGamesSizes();
      // Set games layout
      SetGamesLayout();
   }

   public void StartMiniGames()
   {
      // Restart counters
      playedMinigames = 0;
      wonMinigames = 0;
      // Show game
      ShowMinigames(true);
   }

   /// <summary>
   /// Called from Start after one frame has passed, so UI layout has run before the reference rects
   /// are read. SetGamesLayout must come after it, because each game's SetLayout reads these sizes.
   /// </summary>
   private void GetGamesSizes()
   {
      // Points game
      pointsCardSize = new Vector2(pointsCardRef.rect.width, pointsCardRef.rect.height);
      pointsButtonSize = new Vector2(pointsButtonRef.rect.width, pointsButtonRef.rect.height);
      // Distribution game
      distributionCardSize = new Vector2(distributionCardRef.rect.width, distributionCardRef.rect.height);
      // Convention game
      conventionBidcardSize = new Vector2(conventionBidcardRef.rect.width, conventionBidcardRef.rect.height);
   }

   private void SetGamesLayout()
   {
      pointsGameManager.SetLayout();
      distributionGameManager.SetLayout();
      conventionGameManager.SetLayout();
   }

   public void ShowMinigames(bool _show)
   {
      GetComponent<RectTransform>().DOLocalRotate(new Vector3(0,_show ? 0 : 90,0), 1.0f).SetEase(Ease.OutBack).OnComplete(() => 
      {
         if (_show)
         {
            // Set score
            SetScore();
            // Create minigame
            CreateMinigame();
         }
      });
   }

   public void CreateMinigame()
   {
      // Random.Range with ints excludes the upper bound, so this yields 0, 1 or 2, one value per
      // enum member.
      actualGameType = (MinigameType)UnityEngine.Random.Range(0,Enum.GetValues(typeof(MinigameType)).Length);
      ZentaRa.Debug.Log(tracePrefix+"Creating "+actualGameType.ToString()+" game");

      // Load minigame text
      LoadMinigameText();

      // Only Points shows its text here; DistributionGame.CreateGame sets and shows its own.
      switch (actualGameType)
      {
         // Points
         case MinigameType.Points:
            // Show game
            ShowPointsGame(true);
            // Show minigame text
            ShowMinigameText(true);
            break;
         // Distribution
         case MinigameType.Distribution:
            // Show game
            ShowDistributionGame(true);
            break;
         // Conventions
         case MinigameType.Convention:
            // Show game
            ShowConventionGame(true);
            break;
      }
   }

   /// <summary>
   /// Sets the text and its offset for the game about to start; the Distribution case leaves the
   /// text itself untouched.
   /// </summary>
   private void LoadMinigameText()
   {
      // Show the correct value
      switch (actualGameType)
      {
         // Points
         case MinigameType.Points:
            // Set text
            minigameText.text = LocalizationManager.instance.GetTextValue("profile.Me.BanditPoints").ToUpper()+"?";
            // Alter position
            AlterMinigameTextPosition(true);
            break;
         // Distribution
         case MinigameType.Distribution:
            // Alter position
            AlterMinigameTextPosition(false);
            break;
         // Conventions
         case MinigameType.Convention:
            // Set text
            minigameText.text = LocalizationManager.instance.GetTextValue("lobby.Master.Minigame.Convention").ToUpper();
            break;
      }
   }

   public void SetMinigameText(string _text)
   {
      minigameText.text = _text;
   }

   public void ShowMinigameText(bool _show)
   {
      // The text is cleared only after the fade-out completes, so it never blanks while still
      // visible.
      minigameText.DOFade(_show ? 1 : 0, 0.5f).OnComplete(() => 
      {
         if (!_show)
         {
            minigameText.text = string.Empty;
         }
      });
   }

   public void AlterMinigameTextPosition(bool _alter)
   {
      // When altered, the text moves down by half its rendered height: a height of 40 gives y =
      // -20.
      minigameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,_alter ? -minigameText.bounds.size.y * 0.5f : 0);
   }

   private void ShowPointsGame(bool _show)
   {
      // Alpha and reset change only when the flip ends, so a leaving game stays visible through
      // its turn.
      pointsGameRt.DOLocalRotate(new Vector3(0,_show ? 0 : 90,0), gameResetTime).SetEase(Ease.OutBack).OnComplete(() => 
      {
         pointsGameCv.alpha = _show ? 1 : 0;

         if (_show)
         {
            // Five cards and four answer buttons.
            pointsGameManager.CreateGame(5, 4);
         }
         else
         {
            pointsGameManager.ResetGame();
         }
      });
   }

   private void ShowDistributionGame(bool _show)
   {
      distributionGameRt.DOLocalRotate(new Vector3(0,_show ? 0 : 90,0), gameResetTime).SetEase(Ease.OutBack).OnComplete(() => 
      {
         distributionGameCv.alpha = _show ? 1 : 0;

         if (_show)
         {
            distributionGameManager.CreateGame();
         }
         else
         {
            distributionGameManager.ResetGame();
         }
      });
   }

   private void ShowConventionGame(bool _show)
   {
      conventionsGameRt.DOLocalRotate(new Vector3(0,_show ? 0 : 90,0), gameResetTime).SetEase(Ease.OutBack).OnComplete(() => 
      {
         conventionGameCv.alpha = _show ? 1 : 0;

         if (_show)
         {
            conventionGameManager.CreateGame();
         }
         else
         {
            conventionGameManager.ResetGame();
         }
      });
   }

   private void HideActualGame()
   {
      // Hide minigame text
      ShowMinigameText(false);

      switch (actualGameType)
      {
         // Points
         case MinigameType.Points:
            // Hide game
            ShowPointsGame(false);
            break;
         // Distribution
         case MinigameType.Distribution:
            // Hide game
            ShowDistributionGame(false);
            break;
         // Conventions
         case MinigameType.Convention:
            // Hide game
            ShowConventionGame(false);
            break;
      }
   }

   /// <summary>
   /// The delays are 0.75 s to hide and 1.3 s for the next round, so the 0.5 s flip-out and the
   /// text fade finish at 1.25 s, just before the new game's text and panel are set. Invoke calls
   /// by method name, so renaming HideActualGame or CreateMinigame breaks these calls silently.
   /// </summary>
   public void SetGameResult(bool _won)
   {
      // Increment played minigames
      playedMinigames ++;

      // Right answer
      if (_won)
      {
         // Increment won minigames
         wonMinigames ++;
         // Play sound
         SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.PlusOne);
      }
      else{
         // Play sound
         SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.MinusOne);
      }

      // Update score
      SetScore();

      // Hide actual game
      Invoke("HideActualGame", gameResetTime*1.5f);

      // Show next game
      Invoke("CreateMinigame", gameResetTime*2.6f);
   }

   /// <summary>
   /// With 3 wins out of 5 played, this shows the localized label upper-cased, followed by a bold
   /// "3/5".
   /// </summary>
   private void SetScore()
   {
      // Update score text
      scoreText.text = LocalizationManager.instance.GetTextValue("play.Score").ToUpper()+" <b>"+wonMinigames.ToString()+"/"+playedMinigames.ToString()+"</b>";
   }

}
