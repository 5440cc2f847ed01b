/*
 * Opens a quiz through the quiz manager and closes it on Stop; it does not overlap other tasks.
 * Each constructor stores one kind of options, each mapping an answer to a bool, and leaves the
 * other option fields null. The mode passed in must therefore match the constructor used, because
 * Execute picks the options by mode alone.
 */
using System.Collections.Generic;
using ZentaRa;
using ZentaRa.Utilities;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;

public class LearnQuiz : LearnTask
{
	private LearnQuizMode mode;
	private string question;
	private List<Card> cardOptions;
	private Dictionary<ZentaRa.Bidding.ExtendedModel.BidCard, bool> bidcardOptions;
	private Dictionary<Card, bool> playcardOptions;
	private Dictionary<int, bool> numberOptions;
	private Dictionary<string , bool> textOptions;

	public LearnQuiz(LearnQuizMode _mode, string _question, Dictionary<ZentaRa.Bidding.ExtendedModel.BidCard, bool> _bidcardOptions)
	{
		action = LearnAction.Quiz;
		overlap = false;
		mode = _mode;
		question = _question;
		// Questions with bidding options
		bidcardOptions = _bidcardOptions;
	}

	public LearnQuiz(LearnQuizMode _mode, string _question, Dictionary<Card, bool> _playcardOptions)
	{
		action = LearnAction.Quiz;
		overlap = false;
		mode = _mode;
		question = _question;
		playcardOptions = _playcardOptions;
	}

	public LearnQuiz(LearnQuizMode _mode, string _question, Dictionary<int, bool> _numberOptions)
	{
		action = LearnAction.Quiz;
		overlap = false;
		mode = _mode;
		question = _question;
		numberOptions = _numberOptions;
	}

	public LearnQuiz(LearnQuizMode _mode, string _question, Dictionary<string , bool> _textOptions)
	{
		action = LearnAction.Quiz;
		overlap = false;
		mode = _mode;
		question = _question;
		textOptions = _textOptions;
	}

	public override void Execute()
	{
		// Both bidding modes share the bid-card options and pass the mode on, while the other
		// modes drop it. A mode with no case does nothing. A mode that does not match the
		// constructor hands null options to the manager.
		switch (mode) {
			case LearnQuizMode.MiniBidding:
			case LearnQuizMode.Bidding:
				LearningManagerRefs.quizManager.InitQuiz(mode, question, bidcardOptions);
				break;
			case LearnQuizMode.Cardplay:
				LearningManagerRefs.quizManager.InitQuiz(question, playcardOptions);
				break;
			case LearnQuizMode.Number:
				LearningManagerRefs.quizManager.InitQuiz(question, numberOptions);
				break;
			case LearnQuizMode.Text:
				LearningManagerRefs.quizManager.InitQuiz(question, textOptions);
				break;
		}
	}

	public override void Stop()
	{
		LearningManagerRefs.quizManager.CloseQuiz();
	}
}
