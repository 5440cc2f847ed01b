using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.UI;
using Xunit;
using ZentaRa.Model;

namespace ZentaRa.Tests
{
    /// <summary>
    /// The lesson sequencer (006 LearnStateMachine) run by LearningLogic in the Unity stand-in's
    /// frames, on a lesson screen without hands. In the collection that runs alone, as the stand-in's
    /// engine state is shared.
    /// </summary>
    [Collection("Game server")]
    public class LearnStateMachineTests : IDisposable
    {
        readonly LearningLogic logic;

        public LearnStateMachineTests()
        {
            // The lesson screen's managers, with the canvas groups and button the scene gives them.
            Host.Reset();
            logic = new GameObject("SceneManager").AddComponent<LearningLogic>();
            logic.Players = new Dictionary<Position, LearnPlayer>();
            LearningManagerRefs.learningManager = logic;

            LearningText text = new GameObject("text").AddComponent<LearningText>();
            text.lessonTextHolder.AddComponent<CanvasGroup>();
            LearningManagerRefs.lessonTextManager = text;
            LearningTable table = new GameObject("table").AddComponent<LearningTable>();
            table.bidTableHolder.AddComponent<CanvasGroup>();
            table.playTableHolder.AddComponent<CanvasGroup>();
            table.bidHolder.AddComponent<CanvasGroup>();
            table.bidAbstractShowBtn.AddComponent<Button>();
            LearningManagerRefs.tableManager = table;
            LearningManagerRefs.bidboxManager = new GameObject("bidbox").AddComponent<LearningBidbox>();
            LearningManagerRefs.bidAbstractManager = new GameObject("bidAbstract").AddComponent<LearningBidAbstract>();
            LearningManagerRefs.bidAbstractManager.gameObject.AddComponent<CanvasGroup>();
            LearningManagerRefs.dataBarManager = new GameObject("dataBar").AddComponent<LearningDataBar>();
            LearningManagerRefs.dataBarManager.handWinLoseHolder.AddComponent<CanvasGroup>().alpha = 0f;
        }

        public void Dispose()
        {
            Host.Reset();
        }

        LearnStateMachine start(params LearnTask[][] sections)
        {
            // The lesson file is not read here: the machine gets its sections once LearningLogic has
            // added it.
            logic.onConnectionSuccess("InitPlay");
            logic.StateMachine.Init(sections, null);
            logic.StateMachine.ExecuteSection();
            return logic.StateMachine;
        }

        // Tasks run one after the other, each holding the queue for its time, and the section
        // ends after the last one.
        [Fact]
        public void SectionRunsItsTasksInOrderAndWaitsForThem()
        {
            LearnTask one = new LearnText("one", true, 2f), wait = new LearnWait(1f), two = new LearnText("two", true, 2f);
            LearnStateMachine machine = start(new[] { one, wait, two });

            Host.Run(1.5f);
            Assert.Same(one, machine.ActualTask());
            Assert.Equal(LearnState.Executing, machine.TaskState);

            Host.Run(1f);
            Assert.Same(wait, machine.ActualTask());
            Host.Run(1f);
            Assert.Same(two, machine.ActualTask());
            Assert.Equal(LearnState.Executing, machine.SectionState);

            Host.Run(2.5f);
            Assert.Equal(LearnState.Pending, machine.SectionState);
        }

        // Going back from the second section loads the state saved at the end of the first.
        [Fact]
        public void PreviousSectionLoadsTheSavedState()
        {
            LearnStateMachine machine = start(new LearnTask[] { new LearnText("one", true, 0.5f) }, new LearnTask[] { new LearnWait(5f) });
            Host.Run(1f);
            Assert.Equal(LearnState.Pending, machine.SectionState);

            logic.NextLessonSection();
            machine.numTricksNS = 2;
            machine.actualTrick = 2;
            Host.Run(1f);
            Assert.Equal(1, machine.ActualSection);
            Assert.Equal(LearnState.Executing, machine.SectionState);

            logic.PrevLessonSection();
            Assert.Equal(0, machine.ActualSection);
            Assert.Equal(0, machine.numTricksNS);
            Assert.Equal(0, machine.actualTrick);
            Assert.Equal(LearnState.Pending, machine.SectionState);
            Host.Run(5f);
            Assert.Equal(LearnState.Pending, machine.SectionState);
        }
    }
}
