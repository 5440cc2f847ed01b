using UnityEngine.UI;
using UnityEngine;
using ZentaRa.Bidding.ExtendedModel;
using System.Collections.Generic;
using ZentaRa;
using FenroTor;
using Debug = ZentaRa.Debug;

public class ConventionGame : MonoBehaviour
{
    //Convention Game Trace
    private const string tracePrefix = "[CONVENTION GAME] - ";
    //Spacing factor relative to the bidcard size
    private const float spacingFactor = 0.1f;
    //Convention button size factor relative to the bidcard size
    private const float conventionBtnFactor = 0.7f;
    #region Fields
    //Minigame Manager
    public MinigameManager minigameManager;
    //BidcardsHolder Transform
    public Transform bidcardsHolder;
    //AnswersHolder Transform
    public Transform answersHolder;
    //Prefab for convention bidcards
    private GameObject bidcardRef;
    //Prefab for convention buttons
    private GameObject conventionBtnRef;
    //Convention to be answered
    private string selectedConvention;
    //Convention
    public class Convention
    {
        //BidCard Sequence
        public List<BidCard> bidcardSequence;
        //Convention Name
        public string name;

        public Convention(List<BidCard> _bidcardSequence, string _name)
        {
            // The list is stored by reference, so the sequence given here is the one that is later
            // drawn.
            bidcardSequence = _bidcardSequence;
            name = _name;
        }
    }
    //Array of conventions each with a sequence and name
    private Convention[] conventions = {new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("PASS"), new BidCard("2C") }, "Stayman"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("2H")}, "Michaels"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("2S")}, "Michaels"),
                                        new Convention(new List<BidCard> { new BidCard("1D"), new BidCard("2D")}, "Michaels"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("2C")}, "Michaels"),
                                        new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("2NT")}, "Unusual No Trump"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("2NT")}, "Unusual No Trump"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("2NT")}, "Unusual No Trump"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("2NT")}, "Unusual No Trump"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("PASS"), new BidCard("2H"), new BidCard("PASS"), new BidCard("3C") }, "Trial Bid"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("PASS"), new BidCard("2H"), new BidCard("PASS"), new BidCard("3D") }, "Trial Bid"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("PASS"), new BidCard("2S"), new BidCard("PASS"), new BidCard("3C") }, "Trial Bid"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("PASS"), new BidCard("2S"), new BidCard("PASS"), new BidCard("3D") }, "Trial Bid"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("PASS"), new BidCard("4D") }, "Splinter"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("PASS"), new BidCard("4C") }, "Splinter"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("PASS"), new BidCard("3S") }, "Splinter"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("PASS"), new BidCard("4C") }, "Splinter"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("PASS"), new BidCard("4D") }, "Splinter"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("PASS"), new BidCard("4H") }, "Splinter"),
                                        new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("PASS"), new BidCard("4NT") }, "Quantitative"),
                                        new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("PASS"), new BidCard("5NT") }, "Quantitative"),
                                        new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("PASS"), new BidCard("2H") }, "Transfer"),
                                        new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("PASS"), new BidCard("2D") }, "Transfer"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("PASS"), new BidCard("2NT") }, "Jacoby"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("PASS"), new BidCard("2NT") }, "Jacoby"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("PASS"), new BidCard("2C"), new BidCard("PASS"), new BidCard("3H"), new BidCard("PASS"), new BidCard("4NT") }, "Blackwood"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("PASS"), new BidCard("2C"), new BidCard("PASS"), new BidCard("3S"), new BidCard("PASS"), new BidCard("4NT") }, "Blackwood"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("PASS"), new BidCard("1H"), new BidCard("PASS"), new BidCard("2H"), new BidCard("PASS"), new BidCard("4NT") }, "Blackwood"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("PASS"), new BidCard("1S"), new BidCard("PASS"), new BidCard("2S"), new BidCard("PASS"), new BidCard("4NT") }, "Blackwood"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("PASS"), new BidCard("2C"), new BidCard("PASS"), new BidCard("2H"), new BidCard("PASS"), new BidCard("4S") }, "Voidwood"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("PASS"), new BidCard("2C"), new BidCard("PASS"), new BidCard("2S"), new BidCard("PASS"), new BidCard("5H") }, "Voidwood"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("PASS"), new BidCard("2H"), new BidCard("PASS"), new BidCard("3H"), new BidCard("PASS"), new BidCard("5C") }, "Voidwood"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("PASS"), new BidCard("1H"), new BidCard("PASS"), new BidCard("2NT"), new BidCard("PASS"), new BidCard("4C") }, "Gerber"),
                                        new Convention(new List<BidCard> { new BidCard("1D"), new BidCard("PASS"), new BidCard("1S"), new BidCard("PASS"), new BidCard("2NT"), new BidCard("PASS"), new BidCard("4C") }, "Gerber"),
                                        new Convention(new List<BidCard> { new BidCard("3NT") }, "Gambling"),
                                        new Convention(new List<BidCard> { new BidCard("4C") }, "Namyats"),
                                        new Convention(new List<BidCard> { new BidCard("4D") }, "Namyats"),
                                        new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("2D"), new BidCard("3D") }, "Stayman"),
                                        new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("2C"), new BidCard("2NT") }, "Lebensohl"),
                                        new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("2H"), new BidCard("2NT") }, "Lebensohl"),
                                        new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("2S"), new BidCard("2NT") }, "Lebensohl"),
                                        new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("PASS"), new BidCard("4D") }, "Texas"),
                                        new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("PASS"), new BidCard("4H") }, "Texas"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("PASS"), new BidCard("3C") }, "Bergen"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("PASS"), new BidCard("3D") }, "Bergen"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("PASS"), new BidCard("3C") }, "Bergen"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("PASS"), new BidCard("3D") }, "Bergen"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("PASS"), new BidCard("1H"), new BidCard("PASS"), new BidCard("2S"), new BidCard("PASS"), new BidCard("2NT") }, "Lebensohl"),
                                        new Convention(new List<BidCard> { new BidCard("1D"), new BidCard("PASS"), new BidCard("2C"), new BidCard("PASS"), new BidCard("2H"), new BidCard("PASS"), new BidCard("2NT") }, "Lebensohl"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("X"), new BidCard("2NT") }, "Truscott"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("X"), new BidCard("2NT") }, "Truscott"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("X"), new BidCard("3D") }, "Take out"),
                                        new Convention(new List<BidCard> { new BidCard("1S"), new BidCard("X"), new BidCard("3D") }, "Take out"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("PASS"), new BidCard("1H"), new BidCard("2D"), new BidCard("X") }, "Support X"),
                                        new Convention(new List<BidCard> { new BidCard("1D"), new BidCard("PASS"), new BidCard("1S"), new BidCard("2C"), new BidCard("X") }, "Support X"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("1S"), new BidCard("3C") }, "Fit Showing Jump"),
                                        new Convention(new List<BidCard> { new BidCard("1H"), new BidCard("1S"), new BidCard("3D") }, "Fit Showing Jump"),
                                        new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("PASS"), new BidCard("2C"), new BidCard("PASS"), new BidCard("2D"), new BidCard("PASS"), new BidCard("3H") }, "Smolen"),
                                        new Convention(new List<BidCard> { new BidCard("1NT"), new BidCard("PASS"), new BidCard("2C"), new BidCard("PASS"), new BidCard("2D"), new BidCard("PASS"), new BidCard("3S") }, "Smolen"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("PASS"), new BidCard("1H"), new BidCard("PASS"), new BidCard("1NT"), new BidCard("PASS"), new BidCard("2C") }, "Roudi"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("PASS"), new BidCard("1S"), new BidCard("PASS"), new BidCard("1NT"), new BidCard("PASS"), new BidCard("2C") }, "Roudi"),
                                        new Convention(new List<BidCard> { new BidCard("1D"), new BidCard("PASS"), new BidCard("1H"), new BidCard("PASS"), new BidCard("1NT"), new BidCard("PASS"), new BidCard("2C") }, "Roudi"),
                                        new Convention(new List<BidCard> { new BidCard("1D"), new BidCard("PASS"), new BidCard("1S"), new BidCard("PASS"), new BidCard("1NT"), new BidCard("PASS"), new BidCard("2C") }, "Roudi"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("PASS"), new BidCard("1H"), new BidCard("PASS"), new BidCard("2NT"), new BidCard("PASS"), new BidCard("3C") }, "Checkback"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("PASS"), new BidCard("1S"), new BidCard("PASS"), new BidCard("2NT"), new BidCard("PASS"), new BidCard("3C") }, "Checkback"),
                                        new Convention(new List<BidCard> { new BidCard("1D"), new BidCard("PASS"), new BidCard("1H"), new BidCard("PASS"), new BidCard("2NT"), new BidCard("PASS"), new BidCard("3C") }, "Checkback"),
                                        new Convention(new List<BidCard> { new BidCard("1D"), new BidCard("PASS"), new BidCard("1S"), new BidCard("PASS"), new BidCard("2NT"), new BidCard("PASS"), new BidCard("3C") }, "Checkback"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("PASS"), new BidCard("3C") }, "Inverted Minors"),
                                        new Convention(new List<BidCard> { new BidCard("1D"), new BidCard("PASS"), new BidCard("3D") }, "Inverted Minors"),
                                        new Convention(new List<BidCard> { new BidCard("2D"), new BidCard("4D") }, "Leaping Michaels"),
                                        new Convention(new List<BidCard> { new BidCard("2H"), new BidCard("4C") }, "Leaping Michaels"),
                                        new Convention(new List<BidCard> { new BidCard("2H"), new BidCard("4D") }, "Leaping Michaels"),
                                        new Convention(new List<BidCard> { new BidCard("2S"), new BidCard("4C") }, "Leaping Michaels"),
                                        new Convention(new List<BidCard> { new BidCard("2S"), new BidCard("4D") }, "Leaping Michaels"),
                                        new Convention(new List<BidCard> { new BidCard("3H"), new BidCard("PASS"), new BidCard("5NT") }, "Grand Slam Forcing"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("PASS"), new BidCard("1H"), new BidCard("PASS"), new BidCard("2H"), new BidCard("PASS"), new BidCard("5NT") }, "Grand Slam Forcing"),
                                        new Convention(new List<BidCard> { new BidCard("1D"), new BidCard("PASS"), new BidCard("1H"), new BidCard("PASS"), new BidCard("2H"), new BidCard("PASS"), new BidCard("5NT") }, "Grand Slam Forcing"),
                                        new Convention(new List<BidCard> { new BidCard("1C"), new BidCard("PASS"), new BidCard("1S"), new BidCard("PASS"), new BidCard("2S"), new BidCard("PASS"), new BidCard("5NT") }, "Grand Slam Forcing"), };
    #endregion

    #region Private Methods
    //It sets the prefabs references
    private void Start()
    {
        // Both prefabs must be loaded here before CreateGame runs, because the drawing methods
        // instantiate them without checking.
        bidcardRef = Resources.Load<GameObject>(Paths.prefabsFolder + "Minigame/conventionBidcard");
        conventionBtnRef = Resources.Load<GameObject>(Paths.prefabsFolder + "Minigame/conventionBtn");
    }
    #endregion

    #region Public Methods
    //Set the layout of the game canvas
    public void SetLayout()
    {
        //Set grid layout cell size for bidcard holder
        bidcardsHolder.GetComponent<GridLayoutGroup>().cellSize = new Vector2(minigameManager.conventionBidcardSize.y, minigameManager.conventionBidcardSize.y);
        //Set grid layout spacing for bidcard holder
        bidcardsHolder.GetComponent<GridLayoutGroup>().spacing = new Vector2(minigameManager.conventionBidcardSize.y * spacingFactor, minigameManager.conventionBidcardSize.y * spacingFactor);
        //Set grid layout spacing for ansers holder
        answersHolder.GetComponent<VerticalLayoutGroup>().spacing = minigameManager.conventionBidcardSize.y * (spacingFactor / 2);
    }
    //It creates the game
    public void CreateGame()
    {
        //Reset game
        ResetGame();
        //Generate a random index to select the convention to guess
        var selectedConventionIndex = Random.Range(0, conventions.Length);
        //Set the convention to guess based on the random index
        selectedConvention = conventions[selectedConventionIndex].name;
        //Check if the game text should be display in tall mode (bigger space between title and body)
        minigameManager.AlterMinigameTextPosition(conventions[selectedConventionIndex].bidcardSequence.Count <= 4 ? true : false);
        //Show minigame text
        minigameManager.ShowMinigameText(true);
        //Draw the bidcard sequence for the selected convention
        DrawBidcards(conventions[selectedConventionIndex].bidcardSequence);
        //Generate the buttons with the three options (answers)
        DrawAnswers(selectedConvention);
    }
    //Reset the game
    public void ResetGame()
    {
        //Store the game objects in the bidcard holder to destroy
        GameObject[] bidcards = new GameObject[bidcardsHolder.childCount];
        //Store the game objects in the answers holder to destroy
        GameObject[] answers = new GameObject[answersHolder.childCount];
        // Children are first copied into arrays so that the holders are not changed while their
        // transforms are being enumerated.
        int index = 0;
        //Set as to destroy the bidcards in the bidcard holder
        foreach (Transform bidcard in bidcardsHolder)
        {
            bidcards[index] = bidcard.gameObject;
            index++;
        }
        index = 0;
        //Set as to destroy the answers in the answers holder
        foreach (Transform answer in answersHolder)
        {
            answers[index] = answer.gameObject;
            index++;
        }
        // The arrays were sized from childCount, so this pass reaches every child that was
        // collected.
        index = 0;
        //Destroy all the bidcards
        for (; index < bidcards.Length; index++)
        {

            Destroy(bidcards[index]);
        }
        index = 0;
        //Destroy all the answers
        for (; index < answers.Length; index++)
        {
            Destroy(answers[index]);
        }
        //Detach all the bidcards
        bidcardsHolder.DetachChildren();
        //Detach all the answers
        answersHolder.DetachChildren();
    }
    #endregion

    #region Private Methods
    //It draws the bidcard sequence
    private void DrawBidcards(List<BidCard> _bidcardSequence)
    {
        Debug.Log("DrawBidcards");
        //Iterate the convention bidcard sequence
        for (int i = 0; i < _bidcardSequence.Count; i++)
        {
            //Instantiate a bidcard prefab and set it as a child of the bidcard holder
            GameObject bidcardGO = Instantiate(bidcardRef);
            // SetParent keeps the world transform by default, so position and scale are reset in
            // local space below to let the layout group place the card.
            bidcardGO.transform.SetParent(bidcardsHolder);
            //Set bidcard position
            bidcardGO.GetComponent<RectTransform>().localPosition = Vector3.zero;
            //Set bidcard scale as it's a child of a layout group
            bidcardGO.GetComponent<RectTransform>().localScale = Vector3.one;
            //Store a conventionGameBidcard reference from the created bidcard
            ConventionGameBidcard conventionGameBidcard = bidcardGO.GetComponent<ConventionGameBidcard>();
            //Set the bidcard size
            conventionGameBidcard.SetSize(new Vector2(minigameManager.conventionBidcardSize.y, minigameManager.conventionBidcardSize.y));
            //Check if the bidcard is special and set the corresponding value
            if (_bidcardSequence[i].IsSpecial)
            {
                // Special cards are drawn from their Special value; the others are drawn from suit
                // and value.
                conventionGameBidcard.SetValue(this, _bidcardSequence[i].Special);
            }
            else
            {
                conventionGameBidcard.SetValue(this, _bidcardSequence[i].BidSuit, _bidcardSequence[i].Value);
            }
            // The card is shown only after its size and value are set.
            conventionGameBidcard.ShowCard();
        }
    }
    //It draws the buttons with the three answers
    private void DrawAnswers(string _rightAnswer)
    {
        Debug.Log("DrawAnswers");
        //Pick a random index from to store the right answer
        int rightAnswerIndex = Random.Range(0, 3);
        //Array wiith the three shuffle answers
        string[] shuffleAnswers = new string[3];
        //Iterate the array of shuffle answers
        for (int i = 0; i < 3; i++)
        {
            //Check if index is equal to the right answer index
            if (i == rightAnswerIndex)
            {
                //Insert the right answer
                shuffleAnswers[i] = _rightAnswer;
                // The index is logged so that the right button's position can be traced in the
                // log.
                Debug.Log(tracePrefix + "rightAnswer [" + _rightAnswer + "] with index [" + i + "]");
            }
            else
            {
                //Cached boolean to exit the following while loop
                var exit = false;

                //Pick a random convention index and insert to the three shuffle answers if it's not already there
                do
                {
                    // The flag is cleared on every try so that a rejection from an earlier attempt
                    // does not force another draw.
                    exit = false;

                    // The upper bound of the integer Random.Range is exclusive, so every entry
                    // from 0 to Length - 1 can be drawn. Names that appear in more entries come up
                    // more often as distractors.
                    var otherConventionIndex = Random.Range(0, conventions.Length);
                    shuffleAnswers[i] = conventions[otherConventionIndex].name;
                    //Repeat the loop if it's the real one
                    if (shuffleAnswers[i] == _rightAnswer)
                    {
                        exit = true;
                    }
                    for (int j = 0; j < i; j++)
                    {
                        //Check if the answer already exists or it's the real one. If this is the case, it repeat the loop
                        if (shuffleAnswers[i] == shuffleAnswers[j] || shuffleAnswers[i] == _rightAnswer)
                        {
                            exit = true;
                            Debug.Log(tracePrefix + shuffleAnswers[i] + " with index [" + i + "] already exists");
                        }
                    }
                    // This is logged on every attempt, including ones that were just rejected
                    // above.
                    Debug.Log(tracePrefix + shuffleAnswers[i] + " with index [" + i + "] doesn't exists");
                } 
                while (exit);
            }
        }
        //Iterate the three shuffle answers
        for (int i = 0; i < 3; i++)
        {
            //Instantiate and set prefab a parent
            GameObject conventionBtninstance = Instantiate(conventionBtnRef);
            // As with the bidcards, parenting keeps the world transform, so local position and
            // scale are reset after this call.
            conventionBtninstance.transform.SetParent(answersHolder);
            //Set the values as is a child of a layout group
            conventionBtninstance.GetComponent<RectTransform>().localPosition = Vector3.zero;
            // A scale other than one would show through inside the layout group.
            conventionBtninstance.GetComponent<RectTransform>().localScale = Vector3.one;
            //Store the conventionGameBtn from the instance to set then convention
            ConventionGameBtn conventionGameBtn = conventionBtninstance.GetComponent<ConventionGameBtn>();
            //Set button size
            conventionGameBtn.SetSize(minigameManager.conventionBidcardSize * conventionBtnFactor);
            // The button keeps this game instance along with its name.
            conventionGameBtn.SetValue(this, shuffleAnswers[i]);
        }
    }

    #endregion
    #region Public methods

    //Check if the received answer is the correct one
    public void SelectAnswer(string _answer)
    {
        // This stays null only if no button carries the selected name. DrawAnswers always places
        // the right name in one slot, so one button does.
        ConventionGameBtn realConventionGameBtn = null;
        //Iterate the answer buttons
        for(int i = 0; i < answersHolder.childCount; i++)
        {
            //Store the ConventionGameBtn component
            ConventionGameBtn conventionGameBtn = answersHolder.GetChild(i).GetComponent<ConventionGameBtn>();
            //Disable button interaction when an answer is selected by the user
            conventionGameBtn.EnableButton(false);
            //Looking for grabbing the correct answer
            if (conventionGameBtn.Convention == selectedConvention)
            {
                realConventionGameBtn = conventionGameBtn;
            }
        }
        //Check if the selected answer is equal to the draw convention
        if (_answer == selectedConvention)
        {
            // On a right answer nothing is highlighted and only the result is sent.
            minigameManager.SetGameResult(true);
        }
        else
        {
            //Mark correct button as the correct answer
            realConventionGameBtn.MarkAsRight(true);
            // On a wrong answer the right button is highlighted before the result is reported.
            minigameManager.SetGameResult(false);
        }
    }

    #endregion
}
