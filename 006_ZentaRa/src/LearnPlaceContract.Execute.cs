// The half of LearnPlaceContract that places the contract: the reverse of Undo.
public partial class LearnPlaceContract
{
    /// <summary>
    /// The contract goes to the deal and the lesson before the card is placed, since placing it
    /// reads the lesson's contract. Bidding lessons put the bid table and the bid abstract away;
    /// the placed card then shows the bidding again when pressed.
    /// </summary>
    private void Execute(bool _immediately)
    {
        LearningManagerRefs.lessonTextManager.AlterPosition(true);

        LearningManagerRefs.learningManager.Contract = contract;
        LearningManagerRefs.learningManager.DealPlayed.setContract(contract);
        LearningManagerRefs.learningManager.DealPlayed.setDeclarer(playerPosition);

        StateMachine.mustHideBidding = true;

        if ((LearningManagerRefs.learningManager.LessonMode == LessonMode.Bid) ||
            (LearningManagerRefs.learningManager.LessonMode == LessonMode.BidPlay))
        {
            LearningManagerRefs.tableManager.LoadBidTable(false, _immediately);
            LearningManagerRefs.tableManager.HideBiddingImmediately();
        }

        LearningManagerRefs.tableManager.LoadPlayTable(true, _immediately);

        if (isMini)
            LearningManagerRefs.tableManager.PlaceContractMini(contract, playerPosition, _immediately ? 0f : 0.5f);
        else
            LearningManagerRefs.tableManager.PlaceContract(contract, playerPosition, _immediately ? 0f : 0.5f);
    }
}
