using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZentaRa.Model;
using Debug = ZentaRa.Debug;

/// <summary>
/// The lesson sequencer. A lesson is a list of sections, each a queue of LearnTask. While a
/// section executes, LearningLogic.Update asks for the next task whenever the task state is
/// Pending. A task that waits for completion holds the queue for its completion time (ended by
/// LearningLogic.EndExecuteTask), a quiz until it is answered (ForceFreeTaskState), any other task
/// not at all; tasks that overlap start together with the task before them. At the end of a
/// section its state is saved as "sectionState_n" (the state before the first section as
/// "sectionState_Initial"); previous, forward and rewind load those states.
/// </summary>
public class LearnStateMachine : MonoBehaviour
{
    private const string tracePrefix = "<b>[LEARN SM]</b> - ";

    private LearnTask[][] tasks;
    private List<LearnSectionState> savedStates;
    private int actualSection;
    // Index of the next task to run in the actual section
    private int actualTask;
    // The tasks started together by the last ExecuteTask
    private List<LearnTask> runningTasks;
    private bool runningTasksStopped;
    private LearnState sectionState;
    private LearnState taskState;
    private Coroutine forwardCoroutine;

    // Play status of the lesson, saved with each section state
    public Position actualPlayer;
    public int actualTrick;
    public List<Trick> playedTricks;
    public int numTricksNS, numTricksWE;
    public bool hasUndoedEndTrick;
    public bool mustHideBidding;

    public LearnState SectionState
    {
        get { return sectionState; }
        private set { sectionState = value; }
    }

    public LearnState TaskState
    {
        get { return taskState; }
        private set { taskState = value; }
    }

    /// <summary>
    /// Index of the section executing or last executed; -1 before the first one.
    /// </summary>
    public int ActualSection
    {
        get { return actualSection; }
    }

    public void Init(LearnTask[][] _tasks, List<LearnSectionState> _savedStates)
    {
        tasks = _tasks;
        savedStates = _savedStates ?? new List<LearnSectionState>();
        actualSection = 0;
        actualTask = 0;
        runningTasks = new List<LearnTask>();
        runningTasksStopped = false;
        SectionState = LearnState.Pending;
        TaskState = LearnState.Pending;

        playedTricks = new List<Trick>();
        actualTrick = 0;
        numTricksNS = 0;
        numTricksWE = 0;
        hasUndoedEndTrick = false;
        mustHideBidding = false;
    }

    /// <summary>
    /// The task run last; before the first task of a section has run, that first task.
    /// </summary>
    public LearnTask ActualTask()
    {
        return tasks[Mathf.Max(actualSection, 0)][Mathf.Max(actualTask - 1, 0)];
    }

    public void ExecuteSection()
    {
        Debug.Log(tracePrefix + "Executing section " + actualSection);
        if (actualSection == 0)
        {
            SaveState("sectionState_Initial");
        }

        actualTask = 0;
        runningTasks.Clear();
        SectionState = LearnState.Executing;
        TaskState = LearnState.Pending;

        // Lit off while the section runs
        LearningManagerRefs.learningManager.ActivateNextLessonSectionBtn(true, false);
    }

    public void ExecuteTask()
    {
        if (actualTask >= tasks[actualSection].Length)
        {
            EndSection();
            return;
        }

        TaskState = LearnState.Executing;
        runningTasks.Clear();
        runningTasksStopped = false;

        bool waitForCompletion = false;
        bool waitForAnswer = false;
        float completionTime = 0f;

        do
        {
            LearnTask task = tasks[actualSection][actualTask];
            actualTask++;
            runningTasks.Add(task);

            task.Execute();

            if (task.Action == LearnAction.Quiz)
            {
                waitForAnswer = true;
            }
            else if (task.WaitForCompletion)
            {
                waitForCompletion = true;
                completionTime = System.Math.Max(completionTime, task.GetCompletionTime());
            }
        }
        while (actualTask < tasks[actualSection].Length && tasks[actualSection][actualTask].Overlap);

        if (waitForAnswer)
        {
            // The quiz frees the task state once it is answered
            return;
        }

        if (waitForCompletion)
        {
            LearningManagerRefs.learningManager.Invoke("EndExecuteTask", completionTime);
        }
        else
        {
            TaskState = LearnState.Pending;
        }
    }

    public void ForceFreeTaskState()
    {
        TaskState = LearnState.Pending;
    }

    public void NextSection()
    {
        actualSection++;
    }

    public void PrevSection()
    {
        if (actualSection >= 0)
        {
            actualSection--;
        }
    }

    /// <summary>
    /// Stops the running tasks and the section, and any delayed end of a task.
    /// </summary>
    public void StopTask()
    {
        if (forwardCoroutine != null)
        {
            StopCoroutine(forwardCoroutine);
        }
        CancelInvoke("ForceFreeTaskState");
        LearningManagerRefs.learningManager.CancelInvoke("EndExecuteTask");

        if (TaskState == LearnState.Executing)
        {
            foreach (LearnTask task in runningTasks)
            {
                task.Stop();
            }
            runningTasksStopped = true;
        }

        SectionState = LearnState.Pending;
        TaskState = LearnState.Pending;
    }

    /// <summary>
    /// Called by a task, the state is restored and the section goes on. Called to move between
    /// sections (after StopTask), the lesson is left at the end of ActualSection: a saved state is
    /// restored, and the actual section not saved yet is forwarded to its end.
    /// </summary>
    public void LoadState(string _stateName)
    {
        LearnSectionState state = savedStates.Find(x => x.StateName == _stateName);
        bool calledByTask = SectionState == LearnState.Executing;

        // A state's collections stay null until it is saved
        if (state != null && state.savedPlayersHands != null)
        {
            Debug.Log(tracePrefix + "Loading state " + _stateName);
            RestoreState(state);

            if (!calledByTask)
            {
                actualTask = actualSection >= 0 ? tasks[actualSection].Length : 0;
                SectionDone();
            }
        }
        else if (!calledByTask && _stateName == "sectionState_" + actualSection)
        {
            forwardCoroutine = StartCoroutine(ForwardSection());
        }
        else
        {
            Debug.Log(tracePrefix + "State " + _stateName + " has not been saved");
        }
    }

    /// <summary>
    /// Tasks stopped while running are finished at once, the rest of the section is executed
    /// immediately, each given its forwarding time.
    /// </summary>
    private IEnumerator ForwardSection()
    {
        // Executing and not Pending, so LearningLogic does not run tasks meanwhile
        SectionState = LearnState.Executing;
        TaskState = LearnState.Executing;

        if (runningTasksStopped)
        {
            foreach (LearnTask task in runningTasks)
            {
                task.Forward();
            }
            runningTasksStopped = false;
        }

        while (actualTask < tasks[actualSection].Length)
        {
            LearnTask task = tasks[actualSection][actualTask];
            actualTask++;

            task.ExecuteImmediately();

            if (task.GetForwardingTime() > 0f)
            {
                yield return new WaitForSeconds(task.GetForwardingTime());
            }
        }

        EndSection();
    }

    private void EndSection()
    {
        Debug.Log(tracePrefix + "Section " + actualSection + " ended");
        SaveState("sectionState_" + actualSection);
        SectionDone();
    }

    private void SectionDone()
    {
        SectionState = LearnState.Pending;
        TaskState = LearnState.Pending;

        if (actualSection < tasks.Length - 1)
        {
            LearningManagerRefs.learningManager.ActivateNextLessonSectionBtn(true, true);
        }
        else
        {
            LearningManagerRefs.learningManager.EndLessonWrapper();
        }
    }

    /// <summary>
    /// A state is saved once: the first pass through a section keeps its snapshot.
    /// </summary>
    private void SaveState(string _stateName)
    {
        LearnSectionState state = savedStates.Find(x => x.StateName == _stateName);
        if (state == null)
        {
            state = new LearnSectionState(_stateName);
            savedStates.Add(state);
        }
        state.SaveState();
    }

    private void RestoreState(LearnSectionState _state)
    {
        LearningLogic learningManager = LearningManagerRefs.learningManager;

        playedTricks = _state.CopyTricks(_state.savedTricks);
        actualTrick = _state.actualTrick;
        actualPlayer = _state.actualPlayer;
        numTricksNS = _state.numWinNS;
        numTricksWE = _state.numWinWE;
        hasUndoedEndTrick = false;

        if (_state.savedContract != null)
        {
            learningManager.Contract = _state.savedContract;
            learningManager.DealPlayed.setContract(_state.savedContract);
        }

        // Cards of a later state leave the table; the hands then take back their cards
        learningManager.RemoveTrickHolderCards();
        foreach (KeyValuePair<Position, LearnPlayer> player in learningManager.Players)
        {
            player.Value.LoadState(_state.savedPlayersHands[player.Key], _state.savedPlayersVisibility[player.Key]);
        }

        // The cards of an unfinished trick go back to the table
        if (actualTrick < playedTricks.Count)
        {
            foreach (KeyValuePair<Position, LearnPlayer> player in learningManager.Players)
            {
                Card card = playedTricks[actualTrick].getCard(player.Key);
                if (card != null)
                {
                    LearnCard learnCard = player.Value.Suits[card.Suit].GetCard(card);
                    learnCard.associatedCard.SetActive(true);
                    learnCard.associatedCard.transform.SetParent(LearningManagerRefs.tableManager.trickHolder, true);
                    StartCoroutine(learnCard.ShowRealCard(true, true, false));
                    learnCard.associatedCard.GetComponent<LearnCardReal>().Scale(learningManager.cardSizeSmall, 0f);
                    learnCard.associatedCard.GetComponent<LearnCardReal>().MoveToPosition(LearningManagerRefs.tableManager.trickPositions[player.Key], 0f);
                }
            }
        }

        foreach (KeyValuePair<Position, bool> hp in _state.savedHpVisibility)
        {
            LearningManagerRefs.hpManager.LoadHP(hp.Key, _state.savedHp[hp.Key], hp.Value, true);
        }

        LearningManagerRefs.tableManager.LoadBidTable(_state.isBidTableActive, true);
        LearningManagerRefs.tableManager.LoadPlayTable(_state.isPlayTableActive, true);
        if (_state.isPlayTableActive && _state.savedContract != null && !LearningManagerRefs.tableManager.isContractPlaced)
        {
            LearningManagerRefs.tableManager.PlaceContract(_state.savedContract, learningManager.Declarer, 0f);
        }
        LearningManagerRefs.bidboxManager.ShowBidboxMini(_state.isBidboxActive, true);
        LearningManagerRefs.bidAbstractManager.ShowBidAbstract(_state.isBidAbstractActive, true);
        LearningManagerRefs.dataBarManager.ShowWinLose(_state.isWinLoseActive);
        if (_state.isWinLoseActive)
        {
            LearningManagerRefs.dataBarManager.RestoreTrickWinLose();
        }
        if (!_state.isTextActive && LearningManagerRefs.lessonTextManager.IsLessonTextVisible())
        {
            LearningManagerRefs.lessonTextManager.HideLessonText();
        }
    }
}
