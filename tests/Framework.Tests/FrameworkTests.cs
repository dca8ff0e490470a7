namespace FrameworkTests
{
    using System;
    using System.Linq;
    using System.Threading;
    using Framework;
    using Xunit;

    public class FrameworkTests
    {
        /// <summary>
        /// Starts the worker loop and requires the machine to be in Red, so each test begins from
        /// the same state.
        /// </summary>
        private static Light Started()
        {
            var sm = new Light();
            sm.StartWorkLoop();
            // Snapshot entries are dot-joined paths from the top region down.
            Assert.Equal(new[] { "R", "R.Red" }, sm.GetSnapshot());
            return sm;
        }

        /// <summary>
        /// Returns the lines from the last occurrence of the given line on. If it is missing,
        /// LastIndexOf gives -1, and Skip(-1) returns every line.
        /// </summary>
        private static string[] After(Light sm, string line)
        {
            var lines = sm.Lines();
            return lines.Skip(Array.LastIndexOf(lines, line)).ToArray();
        }

        // --- one test per job ---

        [Fact]
        public void WorkLoop_EntersInitialTargetOnWorkerThread()
        {
            var sm = Started();
            Assert.True(sm.IsRunning());
            // The initial effect runs before Red's entry, and entry runs on the thread named
            // StateMachineWorker.
            Assert.Equal(new[] { "effect Init-Red", "entry Red@StateMachineWorker", "do Red" }, sm.Lines());
            sm.StopWorkLoop();
        }

        [Fact]
        public void PostAndSendEvent_ExitEffectEntryInOrder()
        {
            var sm = Started();
            // SendEvent returns only after its event is handled. The posted Next before it is
            // handled first, which is how the machine reaches Yellow.
            sm.PostEvent(Sig.Next, null);
            sm.SendEvent(Sig.Next, null);
            Assert.True(sm.IsCurrentState(typeof(Yellow)));
            // Skip(3) drops the start-up lines. The Green guard logs its event data, which is
            // empty for null.
            Assert.Equal(new[] { "exit Red", "effect Red-Green", "entry Green@StateMachineWorker", "do Green",
                "guard ", "exit Green", "effect Green-Yellow", "entry Yellow@StateMachineWorker", "do Yellow" },
                sm.Lines().Skip(3));
            sm.StopWorkLoop();
        }

        [Fact]
        public void ProcessEvent_RunsOnCallerThreadWithoutLoop()
        {
            var sm = new Light();
            // Activating a state runs no entry actions, and no loop is started.
            Assert.True(sm.ActivateState(typeof(Red)));
            Assert.Empty(sm.Lines());
            sm.ProcessEvent(new RTEvent(Sig.Next, null));
            Assert.True(sm.IsCurrentState(typeof(Green)));
            // Without a loop, ProcessEvent runs the actions on the calling thread.
            Assert.Contains("entry Green@" + Thread.CurrentThread.Name, sm.Lines());
        }

        [Fact]
        public void CompositeState_EntersNestedRegionAndCompletesToRed()
        {
            var sm = Started();
            sm.SendEvent(Sig.Service, null);
            // Both the composite and its nested state count as current.
            Assert.True(sm.IsCurrentState(typeof(Maint)) && sm.IsCurrentState(typeof(Check)));
            Assert.Equal(new[] { "R", "R.Maint", "R.Maint.M", "R.Maint.M.Check" }, sm.GetSnapshot());
            sm.SendEvent(Sig.Next, null);
            sm.SendEvent(Sig.Next, null);
            Assert.True(sm.IsCurrentState(typeof(Red)));
            Assert.False(sm.IsCurrentState(typeof(Maint)));
            var lines = sm.Lines().Where(l => !l.StartsWith("do")).ToList();
            // A composite is entered before its nested state.
            Assert.True(lines.IndexOf("entry Maint@StateMachineWorker") < lines.IndexOf("entry Check@StateMachineWorker"));
            Assert.Equal(new[] { "exit Repair", "effect Repair-MDone", "exit Maint", "effect Maint-Red", "entry Red@StateMachineWorker" },
                lines.Skip(lines.IndexOf("exit Repair")));
            sm.StopWorkLoop();
        }

        [Fact]
        public void ForkAndJoin_WaitForAllBranches()
        {
            var sm = Started();
            sm.SendEvent(Sig.Split, null);
            Assert.Equal(new[] { "R", "R.Left", "R.Right" }, sm.GetSnapshot());
            sm.SendEvent(Sig.LeftOff, null);
            sm.SendEvent(Sig.Next, null);   // the join has only one of its two arrivals: Next is not taken
            Assert.Equal(new[] { "R", "R.Right", "R.Join", "R.Join.Left-Join" }, sm.GetSnapshot());
            sm.SendEvent(Sig.RightOff, null);
            sm.SendEvent(Sig.Next, null);
            Assert.Equal(new[] { "R", "R.Red" }, sm.GetSnapshot());
            sm.StopWorkLoop();
        }

        [Fact]
        public void Observer_SeesStatesTransitionsAndQueue()
        {
            var sm = new Light();
            var rec = new Recorder();
            sm.RegisterObserver(rec);
            sm.StartWorkLoop();
            sm.SendEvent(Sig.Next, null);
            var lines = rec.All();
            // The guard is checked before the transition runs; exit comes before the effect, and
            // the effect before entry.
            Assert.Equal(new[] { "Red-Green Guard", "Red-Green Inactive", "executing Red-Green on Next",
                "Red Exiting", "Red Inactive", "Red-Green Effect", "Red-Green Inactive", "Green Entering", "Green Running" },
                lines.Skip(Array.IndexOf(lines, "Red-Green Guard")));
            Assert.Equal(new[] { "R Entering", "R Running", "Init Entering", "Init Running" }, lines.Take(4));
            // Both the queue-empty and queue-filled notifications must reach the observer.
            Assert.True(rec.QueueEmpty && rec.QueueFilled);
            sm.StopWorkLoop();
        }

        [Fact]
        public void IsCurrentState_MatchesExactTypeOnly()
        {
            var sm = new Light();
            sm.ActivateState(typeof(Check));
            Assert.True(sm.IsCurrentState(typeof(Check)));
            // An enclosing composite of the active state also counts as current.
            Assert.True(sm.IsCurrentState(typeof(Maint)));
            Assert.False(sm.IsCurrentState(typeof(Repair)));
            // A base type such as RTCommonState does not match; only the exact state types do.
            Assert.False(sm.IsCurrentState(typeof(RTCommonState)));
        }

        [Fact]
        public void Snapshot_RestoreReturnsWithoutEntryActions()
        {
            var sm = Started();
            sm.SendEvent(Sig.Next, null);
            var snap = sm.GetSnapshot();
            sm.SendEvent(Sig.Next, null);
            int entries = sm.Lines().Count(l => l.StartsWith("entry Green"));
            // Restoring returns to Green without running its entry action again.
            sm.RestoreSnapshot(snap);
            Assert.True(sm.IsCurrentState(typeof(Green)));
            Assert.False(sm.IsCurrentState(typeof(Yellow)));
            Assert.Equal(entries, sm.Lines().Count(l => l.StartsWith("entry Green")));
            sm.SendEvent(Sig.Next, null);
            Assert.True(sm.IsCurrentState(typeof(Yellow)));
            sm.StopWorkLoop();
        }

        [Fact]
        public void ActivateState_NestedStateWithoutEntryActions()
        {
            var sm = new Light();
            Assert.True(sm.ActivateState(typeof(Repair)));
            Assert.Empty(sm.Lines());
            sm.ProcessEvent(new RTEvent(Sig.Next, null));
            Assert.True(sm.IsCurrentState(typeof(Red)));
            // The entry line carries the caller's thread name, which varies, so only its prefix is
            // compared.
            Assert.Equal(new[] { "exit Repair", "effect Repair-MDone", "exit Maint", "effect Maint-Red", "entry Red@", "do Red" },
                sm.Lines().Select(l => l.StartsWith("entry Red@") ? "entry Red@" : l));
        }

        [Fact]
        public void FinalState_EndsTheMachine()
        {
            var sm = new Light();
            var rec = new Recorder();
            sm.RegisterObserver(rec);
            sm.StartWorkLoop();
            // Stop leads to the final state: the loop ends, no state stays active, and the
            // observer's last notice is SM Inactive.
            sm.SendEvent(Sig.Stop, null);
            Assert.False(sm.IsRunning());
            Assert.Empty(sm.Top.CurrentState);
            Assert.Equal("SM Inactive", rec.All().Last());
        }

        [Fact]
        public void StopWorkLoop_LeavesQueuedEventsForTheNextStart()
        {
            var sm = Started();
            sm.SendEvent(Sig.Next, null);
            sm.StopWorkLoop();
            Assert.False(sm.IsRunning());
            // The posted event waits in the queue and is not handled while the loop is stopped.
            sm.PostEvent(Sig.Next, null);
            Thread.Sleep(300);
            Assert.True(sm.IsCurrentState(typeof(Green)));
            sm.StartWorkLoop();   // starts over from the initial state, then takes the queued Next
            Assert.Equal(new[] { "R", "R.Green" }, sm.GetSnapshot());
            Assert.Equal(new[] { "effect Init-Red", "entry Red@StateMachineWorker", "do Red", "exit Red", "effect Red-Green",
                "entry Green@StateMachineWorker", "do Green" }, After(sm, "effect Init-Red"));
            sm.StopWorkLoop();
        }

        // --- rules and error paths ---

        [Fact]
        public void Guard_RefusalKeepsStateAndSeesEventData()
        {
            var sm = new Light();
            sm.ActivateState(typeof(Green));
            // The guard refuses when the event data is "hold", so Green stays active.
            sm.ProcessEvent(new RTEvent(Sig.Next, "hold"));
            Assert.True(sm.IsCurrentState(typeof(Green)));
            Assert.Equal(new[] { "guard hold" }, sm.Lines());
        }

        [Fact]
        public void EventWithoutTransition_IsIgnored()
        {
            var sm = new Light();
            sm.ActivateState(typeof(Yellow));
            // An event with no transition from the state changes nothing and runs no action.
            sm.ProcessEvent(new RTEvent(Sig.Service, null));
            Assert.True(sm.IsCurrentState(typeof(Yellow)));
            Assert.Empty(sm.Lines());
        }

        [Fact]
        public void Composite_OwnTransitionTakesEventsItsRegionDoesNotHandle()
        {
            var sm = new Light();
            sm.ActivateState(typeof(Check));
            // Maint's own transition takes Abort. The nested state exits first, then the
            // composite.
            sm.ProcessEvent(new RTEvent(Sig.Abort, null));
            Assert.True(sm.IsCurrentState(typeof(Red)));
            Assert.Equal(new[] { "exit Check", "exit Maint", "effect Maint-Red" }, sm.Lines().Take(3));
        }

        [Fact]
        public void FinalEvent_TerminatesWithExitActions()
        {
            var sm = Started();
            sm.SendEvent(Sig.Next, null);
            sm.PostEvent(RTTransition.BaseEventType.Final, null);
            // Polls for up to 50 × 20 ms = 1 s for the posted Final to end the loop.
            for (int i = 0; i < 50 && sm.IsRunning(); i++) { Thread.Sleep(20); }
            Assert.False(sm.IsRunning());
            Assert.Equal("exit Green", sm.Lines().Last());
            Assert.False(sm.IsCurrentState(typeof(Green)));
        }

        [Fact]
        public void Fork_RecordsEachBranchOnce()
        {
            var sm = new Light();
            var fork = (RTForkState)sm.Top.GetChildElements().Single(e => e is Fork);
            var branches = fork.GetAllOutgoingTransitions();
            // One branch alone cannot leave the fork.
            Assert.False(fork.CanBeLeft(null, branches[0]));
            // Asking again with the same branch is still refused, because each branch counts only
            // once.
            Assert.False(fork.CanBeLeft(null, branches[0]));
            Assert.True(fork.CanBeLeft(null, branches[1]));
            Assert.Equal(new[] { "Fork", "Fork.Fork-Left", "Fork.Fork-Right" }, fork.GetSnapshot());
        }

        [Fact]
        public void RestoreSnapshot_NestedAndNull()
        {
            var sm = new Light();
            sm.RestoreSnapshot(new[] { "R", "R.Maint", "R.Maint.M", "R.Maint.M.Repair" }.ToList());
            Assert.True(sm.IsCurrentState(typeof(Repair)));
            // A null snapshot leaves no state active.
            sm.RestoreSnapshot(null);
            Assert.Empty(sm.Top.CurrentState);
        }

        [Fact]
        public void ActivateState_UnknownTypeFails()
        {
            var sm = new Light();
            // A type that is not a state of this machine is refused, and nothing is activated.
            Assert.False(sm.ActivateState(typeof(string)));
            Assert.Empty(sm.Top.CurrentState);
        }

        [Fact]
        public void Transition_ToNonStateIsNotRegistered()
        {
            var sm = new Light();
            int before = sm.RedState.GetAllOutgoingTransitions().Count;
            // A transition whose target is not a state is not added to the source's outgoing
            // transitions.
            new RTTransition(sm.RedState, "bad", sm.Top, null).SetTransitionData(Sig.Abort, null, null);
            Assert.Equal(before, sm.RedState.GetAllOutgoingTransitions().Count);
        }
    }
}
