using System.Collections.Generic;
using ZentaRa.Model;

// The half of LearningLogic that builds the four hands and ends a waited task.
public partial class LearningLogic
{
    /// <summary>
    /// playersLayoutGo is in seat order: entry i holds the hand of (Position)i, dealt from the
    /// lesson deal.
    /// </summary>
    private void InitPlayers()
    {
        Players = new Dictionary<Position, LearnPlayer>();
        Dictionary<Position, List<Card>> hands = DealPlayed.getHand();

        for (int i = 0; i < playersLayoutGo.Length; i++)
        {
            LearnPlayer player = playersLayoutGo[i].GetComponent<LearnPlayer>();
            if (player == null)
                player = playersLayoutGo[i].AddComponent<LearnPlayer>();

            player.InitPlayer((Position)i, hands[(Position)i]);
            Players.Add((Position)i, player);
        }
    }

    /// <summary>
    /// Invoked by the state machine once a task that waits for completion has had its time; the
    /// queue then goes on. StopLesson cancels a pending call.
    /// </summary>
    private void EndExecuteTask()
    {
        StateMachine.ForceFreeTaskState();
    }
}
