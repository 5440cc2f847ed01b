/*
 * Queues PlayTask items and runs them one at a time over a ZentaRa.Play.Play built from the deal.
 * AddAction appends a task under theAddLock and then re-derives ActualState from what is queued.
 * ExecuteAction takes a priority task or else the oldest, runs it to completion, removes it, and
 * sets ActualState from the kind of task it ran. PreviousState holds the state to return to once
 * the last trick is hidden.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using ZentaRa.Play;
using System;
using System.Linq;
using GameUtils;
using System.Threading;
using System.Diagnostics;
using FenroTor.Sound;
using FenroTor.Definitions;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using FenroTor.Values;
using ZentaRa;

public class PlayStateMachine {

    private const string tracePrefix = "[PLAY SM] - ";
    /// <summary>
    /// Guards changes to StoredActions; ExecuteAction also takes this lock when it removes a task.
    /// </summary>
    private object theAddLock = new object();
    private Thread addActionThread = null;
    private object theExecuteLock = new object();
    private Thread executeActionThread = null;
    public bool _initializated;
    private List<PlayTask> _storedActions;
    private PlayStates _actualState;
    private PlayStates PreviousState;
    private ZentaRa.Play.Play _play;
    private MonoBehaviour coroutineRuner = new MonoBehaviour();

    public bool Initializated { get { return _initializated; } }

    public List<PlayTask> StoredActions
    {
        get
        {
            return _storedActions;
        }

        set
        {
            _storedActions = value;
        }
    }

    public PlayStates ActualState
    {
        get
        {
            return _actualState;
        }
        private set
        {
            _actualState = value;
        }
    }

    public ZentaRa.Play.Play Play
    {
        get
        {
            return _play;
        }
        set
        {
            _play = value;
        }
    }

    /// <summary>
    /// Mini flag is set for the mini, practiseMini, learningMini and replayMini modes only.
    /// Initializated is true before Play is built.
    /// </summary>
    public PlayStateMachine(Dictionary<ZentaRa.Model.Position, List<ZentaRa.Model.Card>> hands, ZentaRa.Model.Position dealer, Vulnerability vul, Contract contract, Dictionary<ZentaRa.Model.Position, List<ZentaRa.Bidding.ExtendedModel.BidCard>> bid)
    {
        _initializated = true;
        // Loading is not a blocking state, so the first RefreshActualState replaces it.
        ActualState = PlayStates.Loading;
        PreviousState = PlayStates.Free;
        _storedActions = new List<PlayTask>();

        Play = new ZentaRa.Play.Play(hands, dealer, vul, contract, bid, new DDSSolver(), true);

        if (DataStorage.gameDataSession.getGameMode() == gamesMode.mini || DataStorage.gameDataSession.getGameMode() == gamesMode.practiseMini
            || DataStorage.gameDataSession.getGameMode() == gamesMode.learningMini || DataStorage.gameDataSession.getGameMode() == gamesMode.replayMini)
            Play.IsMini = true;

        Play.ActiveOpeningLeading = true;
    }

    /// <summary>
    /// Duplicates of unique actions are dropped here and again under the add lock. The add itself
    /// runs on a new thread, which is joined before this returns.
    /// </summary>
    public void AddAction(PlayTask task)
    {
        if (!checkAddedAction(task))
        {
            // Join makes AddAction synchronous: when it returns, the task has been queued or
            // dropped and the state refreshed.
            ThreadStart startTs = () => { AddActionThreaded(task); };
            addActionThread = new Thread(startTs);
            addActionThread.Start();
            addActionThread.Join();
        }
    }

    /// <summary>
    /// RefreshActualState runs in finally while theAddLock is still held, so the state comes from
    /// the queue as just changed, even when the add threw. Any exception is discarded.
    /// </summary>
    private void AddActionThreaded(PlayTask _task)
    {
        Monitor.Enter(theAddLock);
        try
        {
            var task = _task;
            if (!checkAddedAction(task))
                StoredActions.Add(task);
            
        }
        catch (Exception)
        {
        }
        finally
        {
            RefreshActualState();
            Monitor.Exit(theAddLock);
        }
    }

    /// <summary>
    /// Returns true to mean "already queued, drop it". Only unique actions are compared, by action
    /// type: a second Claim is dropped while one waits, but two PlayTurnRobot tasks are both kept.
    /// </summary>
    private bool checkAddedAction(PlayTask task)
    {
        if (ActionUnique(task.Action))
            return StoredActions.Any(x => x.Action == task.Action);
        else
            return false;
    }

    /// <summary>
    /// Lists the six action types that may appear at most once in the queue.
    /// </summary>
    private bool ActionUnique(PlayActions action)
    {
        switch (action)
        {
            case PlayActions.AutoClaim:
            case PlayActions.SurrenderClaim:
            case PlayActions.Surrender:
            case PlayActions.Claim:
            case PlayActions.AlertResult:
            case PlayActions.Resumming: return true;
            default: return false;
        }
    }

    /// <summary>
    /// TryEnter makes an overlapping call return at once without running a task. A priority task
    /// runs before the oldest ordinary one. PreviousState is updated when a priority task is taken
    /// outside the last-trick states, and by RefreshActualState on entering LastTrick.
    /// </summary>
    public void ExecuteAction()
    {
        PlayActions executedAction = PlayActions.None;

        if (Monitor.TryEnter(theExecuteLock))
        {
            var previousState = ActualState;
            PlayTask takenAction = null;
            try
            {
                var priorityActionPosition = CheckPriorityAction();
                if (priorityActionPosition >= 0)
                {
                    takenAction =  StoredActions.ElementAt(priorityActionPosition);
                    if (previousState != PlayStates.LastTrick && previousState != PlayStates.ShowingLastTrick)
                        PreviousState = previousState;
                }
                else if (StoredActions.Count > 0)
                {
                    takenAction = StoredActions.First();
                }
                else
                {
                    takenAction = null;
                }

                if (takenAction != null)
                {
                    executedAction = takenAction.Action;
                    // After DoTask starts the task, Update is polled with no pause until it
                    // returns true. The calling thread and the execute lock stay busy for the
                    // task's whole run.
                    takenAction.DoTask();

                    do
                    {
                    } while (!takenAction.Update());
                }
            }
            catch (Exception e)
            {
                ZentaRa.Debug.LogError(tracePrefix + "Error while executing " + executedAction + ". " + e);
            }
            finally
            {
                // The task taken leaves the queue, done or failed: a failed one left there would be
                // taken again on the next call and fail again.
                lock (theAddLock)
                {
                    StoredActions.Remove(takenAction);
                }
                // The state follows the kind of task run. PlayTurnRobot gives RobotDeciding, which
                // RefreshActualState leaves untouched. HideLastTrick restores PreviousState. When
                // no task was taken, executedAction stays None and the state becomes Free, and
                // Remove(null) simply returns false.
                if (executedAction == PlayActions.Resumming)
                    ActualState = PlayStates.WaitForResumming;
                else if (executedAction == PlayActions.PlayTurnRobot)
                    ActualState = PlayStates.RobotDeciding;
                else if (executedAction == PlayActions.PlayTurnHuman)
                    ActualState = PlayStates.HumanDeciding;
                else if (executedAction == PlayActions.AutoClaim)
                    ActualState = PlayStates.AutoClaiming;
                else if (executedAction == PlayActions.SurrenderClaim)
                    ActualState = PlayStates.AskSurrenderClaim;
                else if (executedAction == PlayActions.ShowLastTrick)
                    ActualState = PlayStates.ShowingLastTrick;
                else if (executedAction == PlayActions.HideLastTrick)
                    ActualState = PreviousState;
                else if (executedAction == PlayActions.AlertResult)
                    ActualState = PlayStates.ShowingResult;
                else
                    ActualState = PlayStates.Free;

                Monitor.Exit(theExecuteLock);
            }
        }
    }

    /// <summary>
    /// Returns the queue index of the first task of the highest-ranked type present, or -1. The
    /// ranking is AlertResult, AutoClaim, Claim, SurrenderClaim, ShowLastTrick, HideLastTrick. For
    /// example, the queue [PlayTurnHuman, ShowLastTrick, Claim] gives 2, because Claim outranks
    /// ShowLastTrick.
    /// </summary>
    private int CheckPriorityAction()
    {
        if (StoredActions.Any(x => x.Action == PlayActions.AlertResult))
            return StoredActions.IndexOf(StoredActions.Find(x => x.Action == PlayActions.AlertResult));

        if (StoredActions.Any(x => x.Action == PlayActions.AutoClaim))
            return StoredActions.IndexOf(StoredActions.Find(x => x.Action == PlayActions.AutoClaim));

        if (StoredActions.Any(x => x.Action == PlayActions.Claim))
            return StoredActions.IndexOf(StoredActions.Find(x => x.Action == PlayActions.Claim));

        if (StoredActions.Any(x => x.Action == PlayActions.SurrenderClaim))
            return StoredActions.IndexOf(StoredActions.Find(x => x.Action == PlayActions.SurrenderClaim));

        if (StoredActions.Any(x => x.Action == PlayActions.ShowLastTrick))
            return StoredActions.IndexOf(StoredActions.Find(x => x.Action == PlayActions.ShowLastTrick));

        if (StoredActions.Any(x => x.Action == PlayActions.HideLastTrick))
            return StoredActions.IndexOf(StoredActions.Find(x => x.Action == PlayActions.HideLastTrick));

        return -1;
    }

    /// <summary>
    /// From ShowingLastTrick, it moves to LastTrick only once HideLastTrick is queued, and it
    /// leaves blocking states unchanged. Otherwise the first match wins: Resumming, AlertResult,
    /// end of play, AutoClaim, last-trick tasks, any task (Pending), or none (Free). A queued Claim
    /// alone therefore yields Pending.
    /// </summary>
    public void RefreshActualState()
    {
        if (ActualState == PlayStates.ShowingLastTrick)
        {
            if (StoredActions.Any(x => x.Action == PlayActions.HideLastTrick))
            {
                ActualState = PlayStates.LastTrick;
            }
        }
        else if (!StateBlocks(ActualState))
        {
            if (StoredActions.Any(x => x.Action == PlayActions.Resumming))
            {
                ActualState = PlayStates.ResumePending;
            }
            else if (StoredActions.Any(x => x.Action == PlayActions.AlertResult))
            {
                ActualState = PlayStates.ShowResult;
            }
            else if (Play.isPlayEnd())
            {
                ActualState = PlayStates.PlayEnded;
            }
            else if (StoredActions.Any(x => x.Action == PlayActions.AutoClaim))
            {
                ActualState = PlayStates.AskAutoClaim;
            }
            else if (StoredActions.Any(x => x.Action == PlayActions.ShowLastTrick||x.Action == PlayActions.HideLastTrick))
            {
                // The guard stops LastTrick from being saved as its own previous state on a
                // repeated refresh, so HideLastTrick still restores the state from before.
                if (ActualState != PlayStates.LastTrick)
                    PreviousState = ActualState;
                ActualState = PlayStates.LastTrick;
            }
            else if (StoredActions.Count >= 1)
            {
                ActualState = PlayStates.Pending;
            }
            else
            {
                ActualState = PlayStates.Free;
            }
        }
    }

    /// <summary>
    /// Sets the state with no check. RefreshActualState never leaves Resumming or RobotDeciding, so
    /// those end only here or in ExecuteAction.
    /// </summary>
    public void ForceActualState(PlayStates state)
    {
        ActualState = state;
    }

    /// <summary>
    /// Marks the states RefreshActualState leaves unchanged; ShowingLastTrick is handled before
    /// this check.
    /// </summary>
    private bool StateBlocks(PlayStates state)
    {
        switch (state)
        {
            case PlayStates.Resumming:
            case PlayStates.ShowingLastTrick:
            case PlayStates.RobotDeciding: return true;
            default: return false;
        }
    }

    /// <summary>
    /// Reads PlayManagerRefs.playManager, so it needs that Awake to have run. The declarer is
    /// logged from both Play and the played deal.
    /// </summary>
    public void PrintGame()
    {
        ZentaRa.Debug.Log("--GAME--" +
            "\nDealer: " + PlayManagerRefs.playManager.DealPlayed.getDealer().ToString() +
            "\nDeclarer: " + Play.getDeclarer() + " (from Play) " + PlayManagerRefs.playManager.DealPlayed.getDeclarer().ToString() + " (from Deal)");
    }
}
