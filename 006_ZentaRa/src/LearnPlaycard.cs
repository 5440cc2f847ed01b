/*
 * Plays one card for the state machine's current player in the current trick. It records the card
 * in playedTricks and animates it through the learning manager, and Undo reverses both. A trick is
 * created only when actualTrick equals the count of stored tricks, so tricks are filled in order.
 * The scene card returned by the first play is kept for later replays and for unplaying. Undo
 * checks StateMachine.hasUndoedEndTrick to decide whether actualPlayer must first be stepped back.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ZentaRa;
using ZentaRa.Utilities;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;

public class LearnPlaycard : LearnTask
{
	private Card card;
	/// <summary>
	/// Null until the first Execute; after that it is reused, so replays and Undo act on the same
	/// scene card.
	/// </summary>
	private LearnCard learnCard;

	public LearnPlaycard(Card _playcard)
	{
		action = LearnAction.PlayCard;
		overlap = false;
		waitForCompletion = true;
		timeForCompletion = 0.5f;
		timeForForwarding = 0.5f;

		card = _playcard;
		learnCard = null;
	}

	public override void Execute()
	{
		// Normal playback passes 0.5, matching timeForCompletion; ExecuteImmediately passes 0
		// instead.
		Execute(0.5f);
	}

	public override void ExecuteImmediately()
	{
		Execute(0);
	}

	private void Execute(float _timeForCompletion)
	{
		ZentaRa.Debug.Log("card ["+ card.getName() +"]"+ (_timeForCompletion == 0 ? " (immediately)" : string.Empty) +"\n\t- actualTrick ["+ StateMachine.actualTrick +"] actualPlayer ["+ StateMachine.actualPlayer +"]");

		// With 3 tricks stored and actualTrick 3, this is a trick's first card, so a new trick is
		// added with the contract's suit. actualTrick must never exceed the count, or the index
		// below is out of range.
		if (StateMachine.playedTricks.Count == StateMachine.actualTrick)
		{
		    StateMachine.playedTricks.Add(new Trick(LearningManagerRefs.learningManager.Contract.getSuit()));
		}
		// An occupied slot is accepted only if it holds the same card, compared by string form. A
		// different card throws rather than being overwritten.
		if (StateMachine.playedTricks[StateMachine.actualTrick].getCard(StateMachine.actualPlayer) != null)
		{
			if (StateMachine.playedTricks[StateMachine.actualTrick].getCard(StateMachine.actualPlayer).ToString() == card.ToString())
			{
				ZentaRa.Debug.Log("\tPlayer already has a card but it's the same. Keep going.");
			}
			else {
				ZentaRa.Debug.Log("\tPlayer already has a card and it's NOT the same. Big error incoming...");
				throw new Exception("Error while playin a card. The player already had played and cards are not the same.\n\t-oldCard ["+ StateMachine.playedTricks[StateMachine.actualTrick].getCard(StateMachine.actualPlayer).ToString() +"]"+"newCard["+ card.ToString() +"]");
			}
		}
		else {
			StateMachine.playedTricks[StateMachine.actualTrick].addCard(StateMachine.actualPlayer, card);
		}
		ZentaRa.Debug.Log("\t-Trick status " + StateMachine.playedTricks[StateMachine.actualTrick].ToString().Replace("strong", "b"));

		if (learnCard == null)
		{
			learnCard = LearningManagerRefs.learningManager.PlayCard(card, _timeForCompletion);
		}
		else {
			LearningManagerRefs.learningManager.PlayCard(learnCard, _timeForCompletion);
		}
	}

	public override void Undo()
	{
		ZentaRa.Debug.Log("\tUndoing card ["+ card.getName() +"]");
		ZentaRa.Debug.Log("\t-actualTrick ["+ StateMachine.actualTrick +"] actualPlayer ["+ StateMachine.actualPlayer +"]");
		ZentaRa.Debug.Log("\t-Trick status (before) " + StateMachine.playedTricks[StateMachine.actualTrick].ToString().Replace("strong", "b"));

		// If the previous step did not undo an end of trick, actualPlayer is moved back one player
		// before removal. The flag is then set, so a later Undo skips this step.
		if (!StateMachine.hasUndoedEndTrick)
		{
			StateMachine.hasUndoedEndTrick = true;
			StateMachine.actualPlayer = Utils.previousPlayer(StateMachine.actualPlayer);
			ZentaRa.Debug.Log("\t-Hack for !hasUndoedTrick. actualPlayer [" + StateMachine.actualPlayer + "]");
		}
		
		// A failed removal is only logged, so the scene card is still unplayed and the empty-trick
		// check still runs.
		try {
			StateMachine.playedTricks[StateMachine.actualTrick].remove(card, StateMachine.actualPlayer);
		}
		catch (Exception ex) {
			ZentaRa.Debug.Log("Error on Undo() for card "+ card.ToString() +" with actualPlayer "+ StateMachine.actualPlayer +" and actualTrick "+ StateMachine.actualTrick + "\nactual trick is : "+ StateMachine.playedTricks[StateMachine.actualTrick].ToString() + "\n" + ex.ToString());
		}
		LearningManagerRefs.learningManager.UnplayCard(learnCard, 0);
		ZentaRa.Debug.Log("\t-Trick status (after) " + StateMachine.playedTricks[StateMachine.actualTrick].ToString().Replace("strong", "b"));

		// Once its last card is gone, the trick is dropped from playedTricks, so the next Execute
		// at this index creates it again.
		if (StateMachine.playedTricks[StateMachine.actualTrick].isEmpty())
		{
			StateMachine.playedTricks.Remove(StateMachine.playedTricks[StateMachine.actualTrick]);
			ZentaRa.Debug.Log("\t-Actual trick left empty, deleting it");
		}
	}
}
